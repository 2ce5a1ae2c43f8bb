/// <summary>
/// Small math helpers of the camera actions.
/// </summary>
public static class Util
{
    /// <summary>
    /// Smooth gradient noise in three dimensions (Perlin's improved noise), for camera shakes that
    /// wander instead of jumping.
    /// </summary>
    public static class Noise
    {
        /// <summary>
        /// The table is built once, when Noise is first used, and is only read after that, so
        /// GetNoise keeps no other state between calls.
        /// </summary>
        static readonly int[] s_perm = MakePermutation();

        static int[] MakePermutation()
        {
            // Perlin's reference permutation of 0..255, repeated once so that lookups of index+1
            // need no wrap.
            int[] p = {
                151,160,137,91,90,15,131,13,201,95,96,53,194,233,7,225,140,36,103,30,69,142,8,99,37,240,21,10,23,
                190,6,148,247,120,234,75,0,26,197,62,94,252,219,203,117,35,11,32,57,177,33,88,237,149,56,87,174,20,
                125,136,171,168,68,175,74,165,71,134,139,48,27,166,77,146,158,231,83,111,229,122,60,211,133,230,220,
                105,92,41,55,46,245,40,244,102,143,54,65,25,63,161,1,216,80,73,209,76,132,187,208,89,18,169,200,196,
                135,130,116,188,159,86,164,100,109,198,173,186,3,64,52,217,226,250,124,123,5,202,38,147,118,126,255,
                82,85,212,207,206,59,227,47,16,58,17,182,189,28,42,223,183,170,213,119,248,152,2,44,154,163,70,221,
                153,101,155,167,43,172,9,129,22,39,253,19,98,108,110,79,113,224,232,178,185,112,104,218,246,97,228,
                251,34,242,193,238,210,144,12,191,179,162,241,81,51,145,235,249,14,239,107,49,192,214,31,181,199,
                106,157,184,84,204,176,115,121,50,45,127,4,150,254,138,236,205,93,222,114,67,29,24,72,243,141,128,
                195,78,66,215,61,156,180
            };
            // Twice 256 entries let GetNoise index past 255 without wrapping: s_perm[X] + Y can
            // reach 255 + 255 = 510, and A + 1 can then reach 511.
            int[] perm = new int[512];
            for (int i = 0; i < 512; i++)
                perm[i] = p[i & 255];
            return perm;
        }

        /// <summary>
        /// Quintic ease 6t^5 - 15t^4 + 10t^3 maps 0 to 0 and 1 to 1 with flat first and second
        /// derivatives at both ends, so neighbouring cells join without creases.
        /// </summary>
        static double Fade(double t) { return t * t * t * (t * (t * 6 - 15) + 10); }

        static double Lerp(double t, double a, double b) { return a + t * (b - a); }

        /// <summary>
        /// The low four bits of hash choose one of twelve edge gradients (four repeat among the
        /// sixteen cases) and return its dot product with the offset; for h = 5: u = x, v = z,
        /// giving -x + z.
        /// </summary>
        static double Grad(int hash, double x, double y, double z)
        {
            int h = hash & 15;
            double u = h < 8 ? x : y;
            double v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
            return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
        }

        /// <summary>Noise at (x, y, z), from 0 to 1 (0.5 at every whole-number point).</summary>
        public static float GetNoise(double x, double y, double z)
        {
            // Floor rather than a cast keeps negative inputs in the right cell: x = -0.3 gives
            // cell -1 and fraction 0.7.
            double fx = System.Math.Floor(x), fy = System.Math.Floor(y), fz = System.Math.Floor(z);
            // The mask wraps each cell index into the table, so the noise repeats every 256 units
            // along each axis.
            int X = (int)fx & 255, Y = (int)fy & 255, Z = (int)fz & 255;
            x -= fx; y -= fy; z -= fz;
            double u = Fade(x), v = Fade(y), w = Fade(z);

            // Chained lookups hash all eight cell corners; each pair such as AA and AA + 1 differs
            // only in z.
            int A = s_perm[X] + Y, AA = s_perm[A] + Z, AB = s_perm[A + 1] + Z;
            int B = s_perm[X + 1] + Y, BA = s_perm[B] + Z, BB = s_perm[B + 1] + Z;

            // The corner gradients are blended along x, then y, then z, each weighted by the faded
            // fraction.
            double n = Lerp(w, Lerp(v, Lerp(u, Grad(s_perm[AA], x, y, z), Grad(s_perm[BA], x - 1, y, z)),
                                       Lerp(u, Grad(s_perm[AB], x, y - 1, z), Grad(s_perm[BB], x - 1, y - 1, z))),
                               Lerp(v, Lerp(u, Grad(s_perm[AA + 1], x, y, z - 1), Grad(s_perm[BA + 1], x - 1, y, z - 1)),
                                       Lerp(u, Grad(s_perm[AB + 1], x, y - 1, z - 1), Grad(s_perm[BB + 1], x - 1, y - 1, z - 1))));

            // The gradient sum stays within -1..1; it is moved into 0..1.
            return (float)((n + 1.0) * 0.5);
        }
    }
}
