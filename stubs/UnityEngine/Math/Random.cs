// Stand-in for Unity's Random: seedable static random numbers (InitState sets the seed).
// Range(int, int) excludes max; Range(float, float) and value include both ends.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static readonly object gate = new object();
        static System.Random generator = new System.Random();

        // Restarts the sequence from the given seed, so runs with the same seed repeat.
        public static void InitState(int seed)
        {
            lock (gate)
            {
                generator = new System.Random(seed);
            }
        }

        // A float in [0, 1], both ends included.
        public static float value
        {
            get
            {
                lock (gate)
                {
                    return (float)(generator.Next() / (double)(int.MaxValue - 1));
                }
            }
        }

        // An int from min up to but not including max; min when the two are equal.
        // With max below min the range runs the other way: above max up to min.
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            lock (gate)
            {
                if (min < max)
                {
                    return generator.Next(min, max);
                }
                return (int)generator.NextInt64((long)max + 1, (long)min + 1);
            }
        }

        // A float between min and max, both included.
        public static float Range(float min, float max)
        {
            float t = value;
            return min + (max - min) * t;
        }
    }
}
