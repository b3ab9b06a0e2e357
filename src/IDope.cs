using System;

/// <summary>
/// A dope taken during a run: ApplyDope changes the attributes, ComeDown starts the fading
/// effect that raises CameDownEvent when it is over, GetTimeDope is the effect's length in seconds.
/// </summary>
public interface IDope
{
	event EventHandler CameDownEvent;

	void ApplyDope(ref Attributes attributes, ref Attributes longtimeAttributes);

	void ComeDown();

	float GetTimeDope();
}
