using System;
using System.Drawing;
using System.Linq;

namespace VoxelModeling {
    public class TransformMatrix {  // a00 a01 a02
        //  a'ij = aikbkj      // a10 a11 a12

        public float[,] a = new float[3, 3];    // a20 a21 a22
        //  b'ij = bikaki
        // Transformation matrix definition
        //    RX     RY     RZ
        //  /cos p  -sin p  0  \ X
        //  | sin p  cos p  0  |
        //  \      0       1  /
        //
        //  /cosRZ  0  -sin RZ\ X
        //  | sinRZ 1  cos RZ  |
        //  \ 0     0     1    /
        //
        // / 1     0       0  \ X
        // | 0     cosRX - sinRX |
        // \ 0     sinRX   cosRX/
        //
        // WVR = WRX + WRZ + WRY == WRX * WRZ * WRY
        // WVW = WRZ * WRX * WRY
        //
        // sx, cx, sy, cy, sz, cz
        //
        //   /  cz*cy  -sz 			cz*sy		\            yaw  psi  
        // = |  sz*cy   cz				sz*sy		| => [X]	 pitch theta
        //   \	-sy     0				cy			/			roll  phi
        /*  0,0   0,1   0,2
            1,0   1,1   1,2
            2,0   2,1   2,2   */

        // Constructors
        public TransformMatrix() { a[0, 0] = a[1, 1] = a[2, 2] = 1.0f; }
        public TransformMatrix(TransformMatrix copy) {
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    this.a[i, j] = copy.a[i, j];
        }
        public TransformMatrix(float a00, float a01, float a02, float a10, float a11, float a12, float a20, float a21, float a22) {
            a[0, 0] = a00; a[0, 1] = a01; a[0, 2] = a02; a[1, 0] = a10; a[1, 1] = a11; a[1, 2] = a12; a[2, 0] = a20; a[2, 1] = a21; a[2, 2] = a22;
        }

        /// <summary>
        /// Transpose; for a pure rotation this is the inverse.
        /// </summary>
        public TransformMatrix Reverse() {
            return new TransformMatrix(a[0, 0], a[1, 0], a[2, 0], a[0, 1], a[1, 1], a[2, 1], a[0, 2], a[1, 2], a[2, 2]);
        }

        // from Euler angle: 
        //	phi:	XY plane rotation angle (-Pi, +Pi]; 0 = y aligned with z axis, the first rotation of the point coordinate vector
        //	theta:	deviation angle from z axis [0, +Pi]; 0 = all local coordinate system aligned with global ones, the second rotation
        //	psi:	Z axis rotation angle [-Pi, +Pi]; 0 = Y axis aligned with local y' axis, the third rotation, occurs in the local coordinate system

        // Multiplication of Transformation matrices
        public TransformMatrix Multiply(TransformMatrix m) {
            TransformMatrix r = new TransformMatrix();
            for (int i = 0; i < 3; ++i) {
                for (int j = 0; j < 3; ++j)
                    r.a[i, j] = a[i, 0] * m.a[0, j] + a[i, 1] * m.a[1, j] + a[i, 2] * m.a[2, j];
            }
            return r;
        }
        /// <summary>
        /// Computes transpose(this) * m without building the transpose.
        /// </summary>
        public TransformMatrix RevMultiply(TransformMatrix m) {
            TransformMatrix r = new TransformMatrix();
            for (int i = 0; i < 3; ++i) {
                for (int j = 0; j < 3; ++j)
                    r.a[i, j] = a[0, i] * m.a[0, j] + a[1, i] * m.a[1, j] + a[2, i] * m.a[2, j];
            }
            return r;
        }

        // Transformation of Point using this Transformation matrix
        public OriVectorF Transform(OriVectorF point) {
            return new OriVectorF {
                X = a[0, 0] * point.X + a[0, 1] * point.Y + a[0, 2] * point.Z,
                Y = a[1, 0] * point.X + a[1, 1] * point.Y + a[1, 2] * point.Z,
                Z = a[2, 0] * point.X + a[2, 1] * point.Y + a[2, 2] * point.Z
            };
        }

        // Transformation of Point using reversed Transformation matrix
        public OriVectorF ReverseTransform(OriVectorF point) {
            return new OriVectorF {
                X = a[0, 0] * point.X + a[1, 0] * point.Y + a[2, 0] * point.Z,
                Y = a[0, 1] * point.X + a[1, 1] * point.Y + a[2, 1] * point.Z,
                Z = a[0, 2] * point.X + a[1, 2] * point.Y + a[2, 2] * point.Z
            };
        }

        // Transformation of Point using this Transformation matrix
        public Point3DF Transform(Point3DF point) {
            return new Point3DF {
                X = a[0, 0] * point.X + a[0, 1] * point.Y + a[0, 2] * point.Z,
                Y = a[1, 0] * point.X + a[1, 1] * point.Y + a[1, 2] * point.Z,
                Z = a[2, 0] * point.X + a[2, 1] * point.Y + a[2, 2] * point.Z
            };
        }

        // Transformation of Point using reversed Transformation matrix
        public Point3DF ReverseTransform(Point3DF point) {
            return new Point3DF {
                X = a[0, 0] * point.X + a[1, 0] * point.Y + a[2, 0] * point.Z,
                Y = a[0, 1] * point.X + a[1, 1] * point.Y + a[2, 1] * point.Z,
                Z = a[0, 2] * point.X + a[1, 2] * point.Y + a[2, 2] * point.Z
            };
        }

        // Transformation matrix of rotation about X axis by angle clockwize
        public static TransformMatrix GetXRotationMatrix(float angle) {
            float s, c;
            s = (float)Math.Sin(angle);
            c = (float)Math.Cos(angle);
            return new TransformMatrix(1, 0, 0, 0, c, -s, 0, s, c);
        }

        // Transformation matrix of rotation about Y axis by angle clockwize
        public static TransformMatrix GetYRotationMatrix(float angle) {
            float s, c;
            s = (float)Math.Sin(angle);
            c = (float)Math.Cos(angle);
            return new TransformMatrix(c, 0, s, 0, 1, 0, -s, 0, c);
        }

        // Transformation matrix of rotation about Z axis by angle clockwize
        public static TransformMatrix GetZRotationMatrix(float angle) {
            float s, c;
            s = (float)Math.Sin(angle);
            c = (float)Math.Cos(angle);
            return new TransformMatrix(c, -s, 0, s, c, 0, 0, 0, 1);
        }

        // Transformation matrix of model rotation using Euler angles ZVW rotation system
        public static TransformMatrix GetEulerMatrixZVW(OriAnglesF angle) {
            // With Psi zero the third rotation is identity, so the cheaper two-angle matrix is
            // used.
            if (angle.Psi == 0)
                return GetEulerMatrixZV(angle);
            float sp, cp, st, ct, ss, cs;
            sp = (float)Math.Sin(angle.Phi); cp = (float)Math.Cos(angle.Phi);
            st = (float)Math.Sin(angle.Theta); ct = (float)Math.Cos(angle.Theta);
            ss = (float)Math.Sin(angle.Psi); cs = (float)Math.Cos(angle.Psi);
            // Equals GetEulerMatrixZV with an extra Psi rotation; with Psi = 0 it reduces to that
            // matrix.
            return new TransformMatrix(
            /*  X       Y       Z    */
                cp * ct * cs - sp * ss, -cp * ct * ss - sp * cs, cp * st,   // X'	Psi
                sp * ct * cs + cp * ss, -sp * ct * ss + cp * cs, sp * st,   // Y'   Theta
                -st * cs, st * ss, ct   // Z'	Phi
            );
        }

        // Transformation matrix of model rotation using Euler angles ZV rotation system
        public static TransformMatrix GetEulerMatrixZV(OriAnglesF angle) {
            float sp, cp, st, ct;
            sp = (float)Math.Sin(angle.Phi); cp = (float)Math.Cos(angle.Phi);
            st = (float)Math.Sin(angle.Theta); ct = (float)Math.Cos(angle.Theta);
            return new TransformMatrix(
            /*  X       Y       Z    */
                cp * ct, -sp, cp * st,  // X'
                sp * ct, cp, sp * st,
                -st, 0, ct   // Z'
            );
        }

        /// <summary>
        /// Rodrigues rotation about axis v by angle radians; v must be unit length.
        /// </summary>
        public static TransformMatrix GetVectorRotationMatrix(float angle, OriVectorF v) {
            float s, c;
            s = (float)Math.Sin(angle); c = (float)Math.Cos(angle);
            float w = 1.0f - c;
            return new TransformMatrix(
                v.X * v.X * w + c, v.X * v.Y * w - v.Z * s, v.X * v.Z * w + v.Y * s,
                v.X * v.Y * w + v.Z * s, v.Y * v.Y * w + c, v.Y * v.Z * w - v.X * s,
                v.X * v.Z * w - v.Y * s, v.Y * v.Z * w + v.X * s, v.Z * v.Z * w + c
            );
        }

        // Transformation matrix of model rotation using Quaternion angle rotation system
        public static TransformMatrix GetQMatrix(float w, float x, float y, float z) {
            return new TransformMatrix(
                1 - 2 * (y * y + z * z), 2 * (x * y - z * w), 2 * (x * z + y * w),  //  rotation matrix 
                2 * (x * y + z * w), 1 - 2 * (x * x + z * z), 2 * (y * z - x * w),  //  around arbitrary axis
                2 * (x * z - y * w), 2 * (y * z + x * w), 1 - 2 * (x * x + y * y)
            );
        }
    }
}
