// Stand-in for Unity's Random (UnityEngine): Range and value on System.Random.
namespace UnityEngine
{
	/// <summary>Random numbers.</summary>
	public static class Random
	{
		static System.Random s_random = new System.Random();

		/// <summary>Restarts the sequence from a seed.</summary>
		public static void InitState(int seed)
		{
			s_random = new System.Random(seed);
		}

		/// <summary>An int in [min, max) (min when max &lt;= min).</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : s_random.Next(min, max);
		}

		/// <summary>A float in [min, max] (both ends included).</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>A float in [0, 1].</summary>
		public static float value
		{
			get { return (float)(s_random.Next(0, int.MaxValue) / (double)(int.MaxValue - 1)); }
		}
	}
}
