/*
 * Holds the settings of a cutting simulation screen as one serializable value type: timing
 * periods, simulation mode, workpiece placement, size and shape, view colours and lighting,
 * surface rebuild and correction radii, grid options and several processing switches. A struct
 * created with new starts with every number at zero, every flag false and every colour empty, so
 * callers must fill in real values themselves.
 */
using System;
using VoxelModeling;
using System.Drawing;

namespace PCNCUserScreens
{
    [Serializable]
    public struct CuttingSimulationScreenSettings
    {
        /// <summary>
        /// As a const, Version belongs to the type and is not written as an instance field when the
        /// struct is serialized.
        /// </summary>
        public const Int32   Version          = 1;
        public Int32         ThreadPeriod;
        public CuttingSimulationMode CuttingMode;
        public Point3DF      ZeroShift;
        public OriAnglesF    Orientation;
        public Point3DF      WorkpieceSize;
        public WorkpieceShape Shape;
        public Int32         ModelScale;
        public Int32         I1;
        public Int32         I2;
        public Int32         I3;
        public Int32         I4;
        public float         F1;
        public float         F2;
        public float         F3;
        public float         F4;
        public bool          DrawAxis;
        public bool          ComplexLighting;
        public Int32         ScalingSensitivity;
        public Int32         RotationSensitivity;
        public Color         BackgroundColor;
        public Color         AxisColor;
        public Color         ModelColor;
        public Color         ModelProcessedColor;
        public Color         ToolPosColor;
        public Int32         AmbientLightLevel;
        public Int32         DrawingPeriod;
        /// <summary>
        /// Each of the rebuild and correction radii is paired with a flag that switches off
        /// weighting for that step.
        /// </summary>
        public Int32         SurfaceRebuildRadius;
        public bool          SurfaceRebuildNoWeights;
        public Int32         SurfaceCorrectRadius;
        public bool          SurfaceCorrectNoWeights;
        public Int32         SurfaceCorrectTreshold;
        public bool          WatchProgrammedStart;
        public bool          StopOnErrors;
        public bool          DrawGrid;
        public Int32         GridIntervals;

        public bool          Optimization5D;
        public bool          CollisionDetectionMode;
        public bool          ShowStatistics;
        public bool          DataFiltration;
    };
}
