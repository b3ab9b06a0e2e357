/// <summary>
/// Seeded xorshift generator: the same seed always gives the same sequence.
/// </summary>
public class FastRandom
{
	private ulong state;

	public FastRandom(ulong seed)
	{
		Reinitialise(seed);
	}

	public void Reinitialise(ulong seed)
	{
		// One splitmix64 step spreads nearby seeds apart; the low bit keeps the state non-zero.
		ulong z = seed + 0x9E3779B97F4A7C15UL;
		z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL;
		z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
		state = (z ^ (z >> 31)) | 1UL;
	}

	/// <summary>
	/// A value in [0, 1) from the top 53 bits of the next xorshift64* output.
	/// </summary>
	public double NextDouble()
	{
		state ^= state >> 12;
		state ^= state << 25;
		state ^= state >> 27;
		return ((state * 0x2545F4914F6CDD1DUL) >> 11) * (1.0 / (1UL << 53));
	}
}
