using System;

namespace VoxelModeling {
    /// <summary>
    /// Point or displacement in model space, single precision.
    /// </summary>
    [Serializable]
    public struct Point3DF {
        public float X, Y, Z;

        public Point3DF(float x, float y, float z) { X = x; Y = y; Z = z; }

        /// <summary>
        /// Linear interpolation: t = 0 gives p0, t = 1 gives p1.
        /// </summary>
        public static Point3DF Interpolate(ref Point3DF p0, ref Point3DF p1, float t) {
            return new Point3DF(p0.X + (p1.X - p0.X) * t, p0.Y + (p1.Y - p0.Y) * t, p0.Z + (p1.Z - p0.Z) * t);
        }

        /// <summary>
        /// True when turning from v to this point's direction goes clockwise in the given plane:
        /// 1 - XY, 2 - XZ, 3 - YZ (first axis to the right, second up).
        /// </summary>
        public bool IsClockwiseFrom(Point3DF v, int plane) {
            switch (plane) {
                case 1: return v.X * Y - v.Y * X < 0;
                case 2: return v.X * Z - v.Z * X < 0;
                default: return v.Y * Z - v.Z * Y < 0;
            }
        }

        public static Point3DF operator +(Point3DF a, Point3DF b) { return new Point3DF(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Point3DF operator -(Point3DF a, Point3DF b) { return new Point3DF(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Point3DF operator -(Point3DF a) { return new Point3DF(-a.X, -a.Y, -a.Z); }
        public static Point3DF operator *(Point3DF a, float k) { return new Point3DF(a.X * k, a.Y * k, a.Z * k); }
        public static Point3DF operator /(Point3DF a, float k) { return new Point3DF(a.X / k, a.Y / k, a.Z / k); }
        /// <summary>
        /// Scalar (dot) product.
        /// </summary>
        public static float operator *(Point3DF a, Point3DF b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
    }
}
