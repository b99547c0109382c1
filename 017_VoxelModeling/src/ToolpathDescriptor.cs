/*
 * Holds the mutable state for one tool move. This includes the tool geometry, position,
 * orientation, step and error tolerance, and the workpiece, tool and correction matrices. It also
 * holds two cutter-location callbacks that are given the descriptor itself.
 */
using System;

namespace VoxelModeling {
    public class ToolpathDescriptor {
        public ToolDescriptor tool;
        public Point3DF pos;
        public OriVectorF ori;
        public Point3DF dpos;
        public float approx_err;
        public double critical_cos;
        public Func<ToolpathDescriptor, Point3DF, float, VoxelNormalData> CutterLocationFunc;
        public Func<ToolpathDescriptor, Point3DF, float, VoxelNormalData> InnerCutterLocationFunc;

        public Point3DF workpieceZeroShift;
        public TransformMatrix workpieceOrientationMatrix;  // workpiece orientation matrix
        public bool workpieceInclined; // workpiece inclination flag

        public TransformMatrix toolOrientationMatrix;  // cutter axis matrix
        public bool toolInclined; // cutter axis inclination flag

        public TransformMatrix normalCorrectionMatrix;
        public float oriItpOriAngle;
        public Point3DF[] oriItpToolPositions = new Point3DF[4];
        /// <summary>
        /// Both four-slot matrix arrays start with null entries, because TransformMatrix is a
        /// class; they must be filled before use.
        /// </summary>
        public TransformMatrix[] oriItpToolMatrixes = new TransformMatrix[4];
        public TransformMatrix[] oriItpCorrMatrixes = new TransformMatrix[4];
        public OriVectorF oriItpRotationAxis = new OriVectorF();

        public CuttingContourElement[] contour;
    }
}
