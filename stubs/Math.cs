// Stand-in for the game and its script host: the math type that src/ calls.
using System;

namespace GTA.Math
{
    public struct Vector3
    {
        private static readonly Random random = new Random();

        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// A point that distance away in a random direction on the ground plane.
        /// </summary>
        public Vector3 Around(float distance)
        {
            double angle = random.NextDouble() * 2 * System.Math.PI;
            return new Vector3(X + distance * (float)System.Math.Cos(angle), Y + distance * (float)System.Math.Sin(angle), Z);
        }
    }
}
