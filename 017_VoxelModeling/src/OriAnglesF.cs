using System;
using System.Linq;

namespace VoxelModeling {
    [Serializable]
    public struct OriAnglesF { 
        public float Phi;    // Roll   along X
        public float Theta;  // Pitch  along Y
        public float Psi;    // Yaw    along Z

        public OriAnglesF(float phi, float theta, float psi) { Phi = phi; Theta = theta; Psi = psi; }
        /// <summary>
        /// Input angles are taken as degrees; 180 becomes PI.
        /// </summary>
        public OriAnglesF ConvertToRadians() { return new OriAnglesF((float)(Phi * Math.PI / 180), (float)(Theta * Math.PI / 180), (float)(Psi * Math.PI / 180)); }

        // YV: from Euler angle: theta - z axis rotation, phi - y'' axis rotation
        // [X] = cT*cF  sF    sT*cF  [X'']
        //     = cT*sF  cF    sT*sF  [Y'']
        //       -sT    0     cT    [Z'']

        // ZV: from Euler angle: theta - points vector position; phi - -z0'' axis deviation
        // [X] = cT*cF -sF    cF*sT  [X'']
        //     = cT*sF  cF    sF*sT  [Y'']
        //       -sT    0     cT    [Z'']

        static public OriAnglesF FromVector(OriVectorF v) {
            OriAnglesF angle = new OriAnglesF();
            angle.Psi = 0;
            // A vector along Z has no defined azimuth, so Phi is set to 0.
            if(v.X == 0 && v.Y == 0)
                angle.Phi = 0;
            else angle.Phi = (float)Math.Atan2(v.Y, v.X);
            // Clamps Z outside [-1, 1] so Acos never returns NaN; v is assumed unit length.
            if(v.Z > 1)
                angle.Theta = 0;
            else
                if(v.Z < -1)
                    angle.Theta = (float)Math.PI;
                else angle.Theta = (float)Math.Acos(v.Z);
            return angle;
        }

        /// <summary>
        /// Inverse of FromVector for Psi = 0; the result is a unit vector.
        /// </summary>
        public OriVectorF ToVector() {
            OriVectorF v = new OriVectorF();
            double s = Math.Sin(Theta);
            v.X = (float)(s * Math.Cos(Phi));
            v.Y = (float)(s * Math.Sin(Phi));
            v.Z = (float)(Math.Cos(Theta));
            return v;
        }
    }
}
