using System;

namespace VoxelModeling {
    /// <summary>
    /// Direction vector (tool axis, rotation axis, light direction), single precision.
    /// </summary>
    [Serializable]
    public struct OriVectorF {
        public float X, Y, Z;

        public OriVectorF(float x, float y, float z) { X = x; Y = y; Z = z; }

        /// <summary>
        /// Length of the vector.
        /// </summary>
        public float Module() { return (float)Math.Sqrt(X * X + Y * Y + Z * Z); }

        /// <summary>
        /// Scales to unit length in place; a zero vector stays zero.
        /// </summary>
        public void Normalize() {
            float l = Module();
            if (l != 0) { X /= l; Y /= l; Z /= l; }
        }

        public OriVectorF Multiply(float k) { return new OriVectorF(X * k, Y * k, Z * k); }

        /// <summary>
        /// Cross product this x v.
        /// </summary>
        public OriVectorF VectorMultiplication(OriVectorF v) {
            return new OriVectorF(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        }

        /// <summary>
        /// Angle in radians that turns v0 onto v1 about GetVectorRotationAxis(v0, v1).
        /// </summary>
        public static float GetVectorRotationAngle(OriVectorF v0, OriVectorF v1) {
            double l = v0.Module() * v1.Module();
            if (l == 0) return 0;
            double c = (v0.X * v1.X + v0.Y * v1.Y + v0.Z * v1.Z) / l;
            return (float)Math.Acos(c > 1 ? 1 : (c < -1 ? -1 : c));
        }

        /// <summary>
        /// Unit axis v0 x v1; zero when the vectors are parallel.
        /// </summary>
        public static OriVectorF GetVectorRotationAxis(OriVectorF v0, OriVectorF v1) {
            OriVectorF axis = v0.VectorMultiplication(v1);
            axis.Normalize();
            return axis;
        }
    }
}
