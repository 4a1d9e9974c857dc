// Stand-in for FastRandom (global namespace), a seedable random number generator, on System.Random.

/// <summary>A random number generator that can be re-seeded.</summary>
public class FastRandom
{
	System.Random m_random;

	/// <summary>Seeded from the clock.</summary>
	public FastRandom()
	{
		m_random = new System.Random();
	}

	/// <summary>Restarts the sequence from seed: the same seed gives the same numbers.</summary>
	public void Reinitialise(int seed)
	{
		m_random = new System.Random(seed);
	}

	/// <summary>A number from lowerBound up to but not including upperBound.</summary>
	public int Next(int lowerBound, int upperBound)
	{
		return m_random.Next(lowerBound, upperBound);
	}
}
