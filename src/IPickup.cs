/// <summary>
/// A collectible on the track: Reset shows it again, Disable hides it once collected.
/// </summary>
public interface IPickup
{
	void Reset();

	void Disable();
}
