/*
 * Builds rotation quaternions from an axis and an angle, combines them by addition or by the
 * non-commutative Hamilton product, and scales them to unit length. Add and Multiply return new
 * instances, while Normalize changes the components in place.
 */
using System;

namespace VoxelModeling {
    public class Quaternion {
        public float W, X, Y, Z;
        /// <summary>
        /// Uses the half angle, so an angle of π about the unit axis (0,0,1) gives W = 0 and Z = 1.
        /// </summary>
        public Quaternion(OriVectorF v, float angle) {
            angle /= 2;
            W = (float)Math.Cos(angle);
            float sinA = (float)Math.Sin(angle);
            X = sinA * v.X;
            Y = sinA * v.Y;
            Z = sinA * v.Z;
        }
        public Quaternion(float w, float x, float y, float z) { W = w; X = x; Y = y; Z = z; }
        public Quaternion() { }
        public Quaternion Add(Quaternion q) {
            return new Quaternion(W + q.W, X + q.X, Y + q.Y, Z + q.Z);
        }
        public Quaternion Multiply(Quaternion q) {
            return new Quaternion {
                W = W * q.W - (X * q.X + Y * q.Y + Z * q.Z),
                X = W * q.X + X * q.W + Y * q.Z - Z * q.Y,
                Y = W * q.Y + Y * q.W + Z * q.X - X * q.Z,
                Z = W * q.Z + Z * q.W + X * q.Y - Y * q.X
            };
        }
        public void Normalize() {
            // This is the squared norm; a zero quaternion is left as it is, so there is no
            // division by zero.
            float length = X * X + Y * Y + Z * Z + W * W;
            if(length != 1.0f && length != 0) {
                length = (float)(1.0f / Math.Sqrt(length));
                X *= length;
                Y *= length;
                Z *= length;
                W *= length;
            }
        }
    }
}
