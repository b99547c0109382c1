using System;
using System.Linq;
using System.Windows.Forms;
using PcNcTerminalCommon;
using EvvaVo;

namespace VoxelModeling
{
    /// <summary>
    /// Per-cycle counters and average times for one simulation channel, shown to the user for
    /// diagnostics.
    /// </summary>
    public class VoxelModelStatistics
    {
        public int BufferLen;//Длина буфера коммандного потока для данного КЛ
        public int DataCycleErrors;//Ошибок пересчета буфра в контур в данном КЛ
        public double DataCycleTime;//Среднее время пересчета буфра в контур в данном КЛ
        public double SimCycleTime;
        public double DrawCycleTime;
        public int TrajectoryErrors;//Ошибок расчета траектории в данном КЛ
        public int GetCuttingPointErrors;//Ошибок расчета текущей точки контура в данном КЛ
    }

    public enum CuttingSimulationMode { Turning, Milling }
    
    public enum WorkpieceShape { Parallelepiped, Cylinder }

    public struct Ray
    {
        public float px;
        public float py;
        public float pz;

        public float kx;
        public float ky;
        public float kz;
    }

    public struct Voxel
    {
        /// <summary>
        /// Each node carries its own child block pointer and a back pointer to its parent, so
        /// walking up and down the tree needs no separate index.
        /// </summary>
        public ushort valid_mask;
        public ushort flags;
        /// <summary>
        /// Raw pointers make this struct usable only in unsafe code; the tree is linked by address,
        /// so nodes must stay at fixed addresses while any child or parent pointer refers to them.
        /// </summary>
        public unsafe Voxel* childs;
        public float nx;
        public float ny;
        public float nz;
        public unsafe Voxel* parent;
        public UInt16 child_index;
        public float cutter_distance;
    }

    public struct VoxelNormalData
    {
        /// <summary>
        /// The normal together with the cutter distance, kept apart from the tree links.
        /// </summary>
        public Point3DF normal;
        public float cutter_distance;
    };

    public struct RayCastingData
    {
        /// <summary>
        /// XStart and YStart only matter when the area is a part of the screen; XCount and YCount
        /// bound the two nested ray loops.
        /// </summary>
        public int XStart;          //if area is subset of screen X-coordinate if top-left corner of area
        public int YStart;          //if area is subset of screen Y-coordinate if top-left corner of area

        public int XCount;          //Count of the first loop (ray number along X)
        public int YCount;          //Count of the second loop (ray number along Y)

        public float X0;
        public float Y0;
        public float Z0; //view point

        public float KX;
        public float KY;
        public float KZ; //pixel direction

        public float KXn;
        public float KYn;
        public float KZn; //pixel direction increment between pixels X coord (KXn = (KX at pixel+1) - (KX at pixel))

        public float LX1;
        public float LY1;
        public float LZ1;

        public float LX2;
        public float LY2;
        public float LZ2; //normals to direction planes

        public float LX3;
        public float LY3;
        public float LZ3;

        public float LX4;
        public float LY4;
        public float LZ4; //normals to direction planes

        /// <summary>
        /// These increments and the DX/DY/DZ offsets let the caster step from pixel to pixel by
        /// adding fixed amounts instead of recomputing each ray direction.
        /// </summary>
        public float KXna; //direction increment between A pixels where ray is parallel X axis and B pixels where ray is parallel Y axis
        public float KYna;
        public float KZna;

        public float DXx; //distance from A pixel to B pixel where ray is parallel Y axis along X axis
        public float DYx;
        public float DZx;

        public float DXy; //distance from A pixel to B pixel where ray is parallel X axis along Y axis
        public float DYy;
        public float DZy;

        public bool InvertX;
        public bool InvertY;
        public bool InvertZ;

        /// <summary>
        /// Rays are reflected into one octant before the tree walk, so a single traversal order
        /// serves every direction.
        /// </summary>
        public Int32 OctantMask; //octant mask - allow to determine the octant for fast culling algorithm
        public Int32 FlipMask; //flip mask - allow to invert ray direction for travelling voxel tree (it's easier to travel from +inf to -inf)
    };

    public struct CuttingPoint
    {
        public Point3DF pos;//Координаты вершины
        public OriVectorF ori;//Ориентация базового вектора
        public ToolDescriptor tool;//ОГП
        public bool tool_ready;//Признак готовности текущего ОГП
        public long timestamp;
    }

    public enum CuttingContourElementType { Vector, Arc }

    public struct CuttingContourElement
    {
        public CuttingContourElementType type;//Тип элемента: вектор, дуга
        public Point3DF vector;//Компоненты вектора перемещения
        public Point3DF startPoint;//Начальная точка элемента
        public Point3DF endPoint;//Конечная точка элемента
        public Point3DF centerPoint;//Координаты центра дуги
        public float radius;//Радиус дуги
        public float length;//Длина элемента
        public bool isMotion;//Признак ускоренного перемещения
    };

    /// <summary>
    /// The values are explicit and skip 7 to 9, so they must not be renumbered where they are
    /// stored or compared as integers.
    /// </summary>
    public enum CuttingSimulationError
    {
        OK = 0,
        WrongToolType = 1,
        SmallRadius = 2,
        ParamError = 3,
        ToolNotReady = 4,
        Collision = 5,
        TrajectoryError = 6,
        OutOfMemory = 10,
        InsufficientMemory = 11,
        GenericException = 12
    }
}
