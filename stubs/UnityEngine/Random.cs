// Stand-in for Unity's Random (not Unity): a seeded generator with Unity's ranges.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Rng = new System.Random(0);

		internal static void Reset() { seed = 0; }

		public static int seed
		{
			set { s_Rng = new System.Random(value); }
		}

		/// <summary>A float in [0, 1], both ends included.</summary>
		public static float value { get { return (float)(s_Rng.Next(0, 16777217) / 16777216.0); } }

		/// <summary>min and max included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// <summary>min included, max excluded (returns min when max &lt;= min).</summary>
		public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.x * v.x + v.y * v.y + v.z * v.z <= 1f) return v;
				}
			}
		}
	}
}
