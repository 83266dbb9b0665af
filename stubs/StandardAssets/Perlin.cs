// Stand-in for Perlin from Unity's Standard Assets (not available here): smooth gradient noise in
// [-1, 1] from a permutation table shuffled by the seed.
public class Perlin
{
	const int Size = 256;
	readonly int[] permutation = new int[Size * 2];
	readonly float[] gradients = new float[Size];

	public Perlin() : this(0)
	{
	}

	public Perlin(int seed)
	{
		System.Random random = new System.Random(seed);
		for (int i = 0; i < Size; i++)
		{
			permutation[i] = i;
			gradients[i] = (float)(random.NextDouble() * 2.0 - 1.0);
		}
		for (int i = Size - 1; i > 0; i--)
		{
			int j = random.Next(i + 1);
			int t = permutation[i];
			permutation[i] = permutation[j];
			permutation[j] = t;
		}
		for (int i = 0; i < Size; i++)
			permutation[Size + i] = permutation[i];
	}

	public float Noise(float x)
	{
		int cell = (int)System.MathF.Floor(x);
		float t = x - cell;
		int i0 = cell & (Size - 1), i1 = (i0 + 1) & (Size - 1);
		float g0 = gradients[permutation[i0]] * t;
		float g1 = gradients[permutation[i1]] * (t - 1f);
		float s = t * t * (3f - 2f * t);
		return (g0 + s * (g1 - g0)) * 2f;
	}
}
