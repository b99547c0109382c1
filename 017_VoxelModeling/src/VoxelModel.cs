/*
 * Holds a solid workpiece as an octree of Voxel nodes in unmanaged memory, addressed by normalized
 * coordinates in [0,1) that map onto a grid of 2^scale cells per side. A node is present when its
 * bit is set in its parent's valid_mask, and a present node whose own valid_mask is 0 is a solid
 * leaf covering its whole cube, so empty space is a cleared bit and solid space is a leaf. Box and
 * cylinder construction start from a base of eight solid leaves and pass shaping to CuttingHelper.
 * GetOrCreateVoxel splits leaves down to a requested depth, DeleteVoxel removes nodes and prunes
 * emptied parents, and the GetVoxel and Is*Exists walks read occupancy. Normals live on flagged
 * nodes, set by callers or computed as a gradient over occupied neighbours. Serialize and
 * Deserialize write and read a pre-order dump of the tree, and Dispose releases the nodes.
 */
namespace VoxelModeling
{
    using System;
    using System.IO;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Each childs array holds eight nodes allocated together with AllocHGlobal; child index bit 0
    /// selects the upper half in x, bit 1 the upper half in y and bit 2 the upper half in z.
    /// </summary>
    public unsafe class VoxelModel
    {
        /// <summary>
        /// Written as the first header field; Deserialize skips three extra ints for version 1 and
        /// supplies a default cutter distance for versions up to 2.
        /// </summary>
        const int m_cVersion = 3;

        private Point3DF m_Size;
        public const int MAX_SCALE = 23;
        const int MAX_PARAMS = 4;

        /// <summary>
        /// Root node, allocated apart from every child block, so Dispose() frees it separately from
        /// the recursive release of childs arrays.
        /// </summary>
        private unsafe Voxel *m_Root = null;
        private float m_MaxSize;
        private float m_VoxelSize;
        /// <summary>
        /// Tree depth in levels below the root; the coordinate walks test one bit per level, from
        /// 2^(m_nScale-1) down to 1.
        /// </summary>
        private int m_nScale = 1;
        /// <summary>
        /// Grid cells per side, 2^m_nScale; normalized coordinates are multiplied by it, so scale 3
        /// gives 8 and x = 0.6 maps to cell 4.
        /// </summary>
        private int m_nSizeLength = 2;
        private float m_SizeFactor = 1.0f;
        /// <summary>
        /// Shape parameters kept and serialized with the model; CreateCylinder reads element 0 as
        /// the axis choice.
        /// </summary>
        private int[] m_Params = new int[MAX_PARAMS];

        public const int MAX_GRE_RADIUS = 15;
        /// <summary>
        /// Both kernels are indexed by neighbour offset plus MAX_GRE_RADIUS, giving 31 entries per
        /// axis for offsets -15..15; this table holds offset/d^3 and the plain table holds
        /// offset/d, the unit direction.
        /// </summary>
        private static Point3DF[,,] _gradCalcArrayW = new Point3DF[2 * MAX_GRE_RADIUS + 1, 2 * MAX_GRE_RADIUS + 1, 2 * MAX_GRE_RADIUS + 1];        
        private static Point3DF[,,] _gradCalcArray = new Point3DF[2 * MAX_GRE_RADIUS + 1, 2 * MAX_GRE_RADIUS + 1, 2 * MAX_GRE_RADIUS + 1];

        static VoxelModel()
        {
            for (int x = -MAX_GRE_RADIUS; x <= MAX_GRE_RADIUS; x++)
            {
                for (int y = -MAX_GRE_RADIUS; y <= MAX_GRE_RADIUS; y++) 
                {
                    for (int z = -MAX_GRE_RADIUS; z <= MAX_GRE_RADIUS; z++) 
                    {
                        // For the centre offset the squared distance stays 0, so both tables hold
                        // the zero vector there and the cell itself adds nothing to a gradient
                        // sum.
                        float sqr_dist = x * x + y * y + z * z;
 
                        if(sqr_dist != 0.0)
                            sqr_dist = (float)Math.Pow(sqr_dist, -.5 * 3);

                        _gradCalcArrayW[x + MAX_GRE_RADIUS, y + MAX_GRE_RADIUS, z + MAX_GRE_RADIUS].X = (float)(x * sqr_dist);
                        _gradCalcArrayW[x + MAX_GRE_RADIUS, y + MAX_GRE_RADIUS, z + MAX_GRE_RADIUS].Y = (float)(y * sqr_dist);
                        _gradCalcArrayW[x + MAX_GRE_RADIUS, y + MAX_GRE_RADIUS, z + MAX_GRE_RADIUS].Z = (float)(z * sqr_dist);

                        // Feeds on the already raised value: (d^-3)^(1/3) = d^-1, which is the
                        // value the plain table below uses.
                        if(sqr_dist != 0.0)
                            sqr_dist = (float)Math.Pow(sqr_dist, 1.0 / 3.0);

                        _gradCalcArray[x + MAX_GRE_RADIUS, y + MAX_GRE_RADIUS, z + MAX_GRE_RADIUS].X = (float)(x * sqr_dist);
                        _gradCalcArray[x + MAX_GRE_RADIUS, y + MAX_GRE_RADIUS, z + MAX_GRE_RADIUS].Y = (float)(y * sqr_dist);
                        _gradCalcArray[x + MAX_GRE_RADIUS, y + MAX_GRE_RADIUS, z + MAX_GRE_RADIUS].Z = (float)(z * sqr_dist);
                    }
                }
            }
        }

        /// <summary>
        /// Cosine of 54 degrees, about 0.588; a dot product of two unit normals below it means they
        /// differ by more than 54 degrees, which is the test the correction methods apply with
        /// their treshold argument.
        /// </summary>
        public static float GRADIENT_ERROR_TRESHOLD = (float)Math.Cos(54.0/180.0 * Math.PI);
        
        /// <summary>
        /// Used by Deserialize: builds the base of eight solid leaves with no shaping and no memory
        /// check, so the loader can replace the tree.
        /// </summary>
        private VoxelModel
        (
            Point3DF size,
            int scale
        )
        { 
            m_Size = size;
            m_nScale = scale;
            // Out-of-range scales are clamped rather than rejected, so 0 becomes 1 and 30 becomes
            // 23.
            if(m_nScale < 1)
                m_nScale = 1;
            else if(m_nScale > MAX_SCALE)
                m_nScale = MAX_SCALE;

            //  create an empty model
            m_Root = (Voxel *)Marshal.AllocHGlobal(sizeof(Voxel));
            m_Root->valid_mask = 0;
			m_Root->flags = 0;
            m_Root->childs = null;
            m_Root->parent = null;
            m_Root->child_index = 0;

            // CreateBase also derives m_MaxSize, m_SizeFactor, m_VoxelSize and m_nSizeLength from
            // m_Size and m_nScale, so both must be set before it runs.
            CreateBase();
        }

        /// <summary>
        /// Solid box of the given size at the coarsest scale, the default model of the view.
        /// </summary>
        public VoxelModel(Point3DF size) : this(size, WorkpieceShape.Parallelepiped, 1, null) { }

        /// <summary>
        /// Shapes a new workpiece: m_Size and the clamped scale are set, the first MAX_PARAMS
        /// entries of param are copied, then the builder for the chosen shape fills the tree.
        /// </summary>
        public VoxelModel
        (
            Point3DF size, 
            WorkpieceShape shape, 
            int scale, 
            int[] param
        )
        {
            // The estimate uses the scale argument before clamping; a failed check throws before
            // any unmanaged memory is taken.
            if (!CheckFreeMemory(GetEstimatedModelSize(shape, scale)))
                throw new InsufficientMemoryException();

            try
            {
                m_Size = size;
                m_nScale = scale;
                if (m_nScale < 1)
                    m_nScale = 1;
                else if (m_nScale > MAX_SCALE)
                    m_nScale = MAX_SCALE;

                // Slots not supplied stay 0, so a null or short param array selects the X axis for
                // a cylinder.
                for (int i = 0; i < MAX_PARAMS; i++)
                    m_Params[i] = 0;

                if (param != null)
                {
                    int num = param.Length;
                    if (num > MAX_PARAMS)
                        num = MAX_PARAMS;

                    for (int i = 0; i < num; i++)
                        m_Params[i] = param[i];
                }

                //  create an empty model
                m_Root = (Voxel*)Marshal.AllocHGlobal(sizeof(Voxel));
                m_Root->valid_mask = 0;
				m_Root->flags = 0;
                m_Root->childs = null;
                m_Root->parent = null;
                m_Root->child_index = 0;

                switch (shape)
                {
                    case WorkpieceShape.Parallelepiped:
                        CreateParallelepiped();
                        break;
                    case WorkpieceShape.Cylinder:
                        CreateCylinder();
                        break;
                }
            }
            catch (Exception e)
            {
                // Frees whatever part of the tree was built before the failure, then rethrows to
                // the caller.
                Dispose();
                throw e;
            }
        }

        //  return true if application can allocate enought memory for new model
        public static bool CheckFreeMemory(long modelSize)
        {
            // An unknown pointer size leaves the limit at 0, so the check then fails for any
            // non-negative total.
            long maxMemorySz = 0;

            switch(IntPtr.Size)
            {
                case 4 :        //  32-bits
                    maxMemorySz = 1572864000;     //  1500 Mbytes 
                    break;
                case 8 :        //  64-bits 
                    maxMemorySz = 17179869184;    //  16 Gbytes 
                    break;
            }

            Process thisProcess = Process.GetCurrentProcess();
            thisProcess.Refresh();

            // Compares current private bytes plus the estimate against the fixed limit: 1,000 MB
            // in use plus a 600 MB estimate on a 32-bit process exceeds 1,500 MB and returns
            // false.
            if (thisProcess.PrivateMemorySize64 + modelSize > maxMemorySz)
                return false;

            return true;
        }

        //  get estimated size of model in bytes
        public static long GetEstimatedModelSize(WorkpieceShape shape, int scale)
        {
            // Bytes per surface cell depend on pointer size and shape; every shape other than the
            // box uses the cylinder figure.
            long size = 0;
            switch (IntPtr.Size)
            {
                case 4:         //  32-bits
                    switch (shape)
                    {
                        case WorkpieceShape.Parallelepiped:
                            size = 130;
                            break;
                        default:
                            size = 263;
                            break;
                    }
                    break;
                case 8:         //  64-bits 
                    switch (shape)
                    {
                        case WorkpieceShape.Parallelepiped:
                            size = 188;
                            break;
                        default:
                            size = 389;
                            break;
                    }
                    break;
                default:
                    size = 389;
                    break;
            }
            
            // 1L << (scale << 1) is 4^scale, so the estimate grows with the square of the side
            // resolution: a 64-bit box at scale 8 gives 188 * 65,536 = 12,320,768 bytes.
            return size * (1L << (scale << 1));
        }

        //  get estimated size of model in bytes
        public static long GetEstimatedModelSize(long fileLength)
        {
            // Estimates the loaded tree from the serialized length: a 10,000,000-byte stream on
            // 64-bit gives 63,740,000 bytes.
            double factor = 1.0;
            switch (IntPtr.Size)
            {
                case 4:         //  32-bits
                    factor = 4.479;
                    break;
                case 8:         //  64-bits 
                    factor = 6.374;
                    break;
                default:
                    factor = 6.374;
                    break;
            }

            return (long)(factor * fileLength);
        }

        /// <summary>
        /// Gives the root eight solid leaf children (root mask 0xFF, each child mask 0), so the
        /// model starts as the full cube, then derives the scale-dependent fields.
        /// </summary>
        private void CreateBase()
        {
            m_Root->childs = (Voxel *)Marshal.AllocHGlobal(sizeof(Voxel) * 8);
            // Fills the fresh block from CuttingHelper.ZeroFiller before the loop sets the fields
            // that the tree walks read.
            Marshal.Copy(CuttingHelper.ZeroFiller, 0, new IntPtr(m_Root->childs), sizeof(Voxel) * 8);

            for (int i = 0; i < 8; ++i)
            {
                m_Root->childs[i].valid_mask = 0;
                m_Root->childs[i].flags = 0;
                m_Root->childs[i].childs = null;
                m_Root->childs[i].parent = m_Root;
                m_Root->childs[i].child_index = (ushort)i;
            }
            m_Root->valid_mask = 0xFF;

            m_MaxSize = m_Size.X;
            if (m_MaxSize < m_Size.Y)
                m_MaxSize = m_Size.Y;
            if (m_MaxSize < m_Size.Z)
                m_MaxSize = m_Size.Z;

            // Maps world units to the unit cube by the largest side: size 200 x 100 x 50 gives
            // MaxSize 200 and factor 0.005. A zero largest side falls back to 1.
            m_SizeFactor = m_MaxSize != 0 ? 1.0f / m_MaxSize : 1.0f;
            // Edge of one finest cell in normalized units: scale 3 gives 0.125, with a side length
            // of 8 cells.
            m_VoxelSize = (float)Math.Pow(2, -m_nScale);
            m_nSizeLength = (int)(Math.Pow(2, m_nScale) + 0.5);
        }

        private void CreateParallelepiped()
        {
            CreateBase();

            CuttingHelper ch = new CuttingHelper();
            ch.ShapeParallelepiped(this);
        }

        private void CreateCylinder()
        {
            // Length comes from Size.Y and diameter from Size.X, both read before m_Size is
            // rewritten, and the incoming Size.Z is dropped; size (40, 100, z) with axis 0 becomes
            // 100 x 40 x 40.
            float l = m_Size.Y, d = m_Size.X;
            switch (m_Params[0])
            {
                case 0:         //  axis - X
                    m_Size.X = l;
                    m_Size.Y = d;
                    m_Size.Z = d;
                    break;
                case 1:         //  axis - Y
                    m_Size.Y = l;
                    m_Size.X = d;
                    m_Size.Z = d;
                    break;
                default:        //  axis - Z
                    m_Size.Z = l;
                    m_Size.X = d;
                    m_Size.Y = d;
                    break;
            }

            // CreateBase must run after the sizes are rearranged, because it derives m_MaxSize and
            // m_SizeFactor from them.
            CreateBase();

            CuttingHelper ch = new CuttingHelper();
            ch.ShapeCylinder(this, m_Params[0]);
        }

        /// <summary>
        /// Post-order release of every childs block below v; v itself is not freed because it sits
        /// inside its parent's block, or is m_Root, which Dispose() frees.
        /// </summary>
        private void Dispose(Voxel *v)
        {
            if (v->childs != null)
            {
                // All eight slots are visited regardless of valid_mask; slots with no subtree have
                // childs set to null, so the call returns at once for them.
                Dispose(&v->childs[0]);
                Dispose(&v->childs[1]);
                Dispose(&v->childs[2]);
                Dispose(&v->childs[3]);
                Dispose(&v->childs[4]);
                Dispose(&v->childs[5]);
                Dispose(&v->childs[6]);
                Dispose(&v->childs[7]);

                Marshal.FreeHGlobal((IntPtr)v->childs);
                // Nulling the pointer makes a repeated call on v return at once instead of freeing
                // the block again.
                v->childs = null;
            }
        }

        /// <summary>
        /// A second call does nothing because m_Root is set to null after freeing.
        /// </summary>
        public void Dispose()
        {
            if (m_Root != null)
            {
                Dispose(m_Root);
                Marshal.FreeHGlobal((IntPtr)m_Root);
                m_Root = null;
            }
        }

        //  stream save
        public bool Serialize(Stream stream)
        {
            if (stream == null || m_Root == null)
                return false;

            // Header of 36 bytes in platform byte order: version, scale, size X, Y and Z, then the
            // MAX_PARAMS ints; the node dump follows.
            stream.Write(BitConverter.GetBytes(m_cVersion), 0, 4);

            stream.Write(BitConverter.GetBytes(m_nScale), 0, 4);

            stream.Write(BitConverter.GetBytes(m_Size.X), 0, 4);
            stream.Write(BitConverter.GetBytes(m_Size.Y), 0, 4);
            stream.Write(BitConverter.GetBytes(m_Size.Z), 0, 4);

            for (int i = 0; i < MAX_PARAMS; i++)
                stream.Write(BitConverter.GetBytes(m_Params[i]), 0, 4);

            SerializeVoxel(stream, m_Root);

            return true;
        }

        private void SerializeVoxel(Stream stream, Voxel *vx)
        {
            // Each node takes 2 bytes (low byte of valid_mask, low byte of flags), plus 16 when
            // flags is non-zero (normal and cutter distance), followed by its present children in
            // index order; a flagged leaf costs 18 bytes.
            stream.WriteByte((byte)(vx->valid_mask & 0xFF));

			stream.WriteByte((byte)(vx->flags & 0xFF));
			if(vx->flags != 0)
			{
				stream.Write(BitConverter.GetBytes(vx->nx), 0, 4);
				stream.Write(BitConverter.GetBytes(vx->ny), 0, 4);
				stream.Write(BitConverter.GetBytes(vx->nz), 0, 4);
                stream.Write(BitConverter.GetBytes(vx->cutter_distance), 0, 4);
			}

			// Children whose bit is clear are skipped, so the reader rebuilds the same shape from
			// the masks alone.
			for (int i = 0; i < 8; ++i)
            {
                if ((vx->valid_mask & (1 << i)) != 0)
                    SerializeVoxel(stream, &vx->childs[i]);
            }
        }

        //  stream load
        public static VoxelModel Deserialize(Stream stream)
        {
            if (stream == null)
                return null;

            // Reading stream.Length requires a seekable stream; the memory check happens before
            // any header byte is read.
            if (!CheckFreeMemory(GetEstimatedModelSize(stream.Length)))
                throw new InsufficientMemoryException();

            int version, scale;
            Point3DF size = new Point3DF(0, 0, 0);

            byte[] val = new byte[4];

            if (stream.Read(val, 0, 4) != 4)
                return null;
            version = BitConverter.ToInt32(val, 0);

            if (stream.Read(val, 0, 4) != 4)
                return null;
            scale = BitConverter.ToInt32(val, 0);
            // Rejects files whose scale or any size component lies outside the ranges the
            // constructors produce.
            if (scale < 1 || scale > MAX_SCALE)
                return null;

            if (stream.Read(val, 0, 4) != 4)
                return null;
            size.X = BitConverter.ToSingle(val, 0);

            if (stream.Read(val, 0, 4) != 4)
                return null;
            size.Y = BitConverter.ToSingle(val, 0);

            if (stream.Read(val, 0, 4) != 4)
                return null;
            size.Z = BitConverter.ToSingle(val, 0);

            if (size.X <= 0 || size.Y <= 0 || size.Z <= 0)
                return null;

            // Version 1 files carry three more ints between the size and the params; they are read
            // and dropped.
            if (version == 1)
            {   //  check data
                if (stream.Read(val, 0, 4) != 4)
                    return null;

                if (stream.Read(val, 0, 4) != 4)
                    return null;

                if (stream.Read(val, 0, 4) != 4)
                    return null;
            }

            // The private constructor builds a provisional base so the model fields exist; its
            // eight leaves are released before the stored tree is read into the root.
            VoxelModel model = new VoxelModel(size, scale);

            for (int i = 0; i < MAX_PARAMS; i++)
            {
                if (stream.Read(val, 0, 4) != 4)
                {
                    model.Dispose();
                    return null;
                }
                model.m_Params[i] = BitConverter.ToInt32(val, 0);
            }

            try 
            {
                // Frees the base children and nulls root->childs, leaving the root ready for
                // DeserializeVoxel to refill.
                model.Dispose(model.m_Root);

                model.m_Root->parent = null;
                model.m_Root->child_index = 0;

                // Passing m_nScale as the level budget rejects any stored tree deeper than the
                // grid resolution, the depth the coordinate walks expect.
                if (!DeserializeVoxel(stream, model.m_Root, version, model.m_nScale))
                {
                    model.Dispose();
                    return null;
                }
            }
            catch
            {
                // Any exception, such as a failed allocation, also yields null after the partial
                // tree is freed.
                model.Dispose();
                return null;
            }

            return model;
        }

        /// <summary>
        /// Same as the four-argument form with a budget of MAX_SCALE levels below vx.
        /// </summary>
        private static bool DeserializeVoxel(Stream stream, Voxel *vx, int version)
        {
            return DeserializeVoxel(stream, vx, version, MAX_SCALE);
        }

        /// <summary>
        /// Rebuilds vx and its subtree from the pre-order dump; it returns false on a short stream
        /// or on a subtree deeper than levels, leaving the partial tree for the caller to dispose.
        /// </summary>
        private static bool DeserializeVoxel(Stream stream, Voxel *vx, int version, int levels)
        {
            byte[] val = new byte[4];

            int valid_mask = stream.ReadByte();
            if (valid_mask < 0)
                return false;
            // The byte becomes the node's whole mask, so only child bits 0 to 7 can be restored.
            vx->valid_mask = (ushort)valid_mask;

			int flags = stream.ReadByte();
			if(flags < 0)
				return false;
			vx->flags = (ushort)flags;
			
			if(flags != 0)
			{
				if(stream.Read(val, 0, 4) != 4)
					return false;
				vx->nx = BitConverter.ToSingle(val, 0);

				if(stream.Read(val, 0, 4) != 4)
					return false;
				vx->ny = BitConverter.ToSingle(val, 0);

				if(stream.Read(val, 0, 4) != 4)
					return false;
                vx->nz = BitConverter.ToSingle(val, 0);

                // Files before version 3 have no cutter distance; 1,000,000 is the same value
                // SetVoxelNormal stores for a normal without a distance.
                if(version > 2)
                {
					if(stream.Read(val, 0, 4) != 4)
						return false;

					vx->cutter_distance = BitConverter.ToSingle(val, 0);
				}
				else
					vx->cutter_distance = 1000000.0f;
			}

			if (vx->valid_mask != 0)
            {
                // A node that still has children when the budget is used up is made a leaf and the
                // read fails; with scale 2 the root gets 2 levels, its children 1, and
                // grandchildren must be leaves.
                if (levels <= 0)
                {
                    vx->valid_mask = 0;
                    vx->childs = null;
                    return false;
                }

                vx->childs = (Voxel *)Marshal.AllocHGlobal(sizeof(Voxel) * 8);
                // The block is filled from CuttingHelper.ZeroFiller, and only present slots get
                // parent and child_index set; slots with a clear bit keep the filler's values for
                // those fields.
                Marshal.Copy(CuttingHelper.ZeroFiller, 0, new IntPtr(vx->childs), sizeof(Voxel) * 8);

                for (int i = 0; i < 8; ++i)
                {
                    vx->childs[i].valid_mask = 0;
                    vx->childs[i].flags = 0;
                    vx->childs[i].childs = null;

                    // Present children are read in index order, matching the order SerializeVoxel
                    // wrote them.
                    if ((vx->valid_mask & (1 << i)) != 0)
                    {
                        vx->childs[i].parent = vx;
                        vx->childs[i].child_index = (ushort)i;

                        if (!DeserializeVoxel(stream, &vx->childs[i], version, levels - 1))
                            return false;
                    }
                }
            }
            else
                vx->childs = null;

            return true;
        }

        internal Voxel *Root
        {
            get { return m_Root; }
        }

        public Point3DF Size
        {
            get { return m_Size; }
        }

        public float MaxSize
        {
            get { return m_MaxSize; }
        }

        public float VoxelSize
        {
            get { return m_VoxelSize; }
        }

        public float SizeFactor
        {
            get
            {
                return m_SizeFactor;
            }
        }

        public int Scale
        {
            get { return m_nScale; }
            set { m_nScale = value; }
        }

        //  delete all voxel in the given area
        internal bool DeleteVoxel(float x, float y, float z, int scale)
        {
            // Gets the node at the given depth, splitting solid leaves above it, then removes it
            // with its subtree; returns false when the point is outside the grid or its region is
            // already empty.
            Voxel   *vx = GetOrCreateVoxel(x, y, z, scale);
            if (vx != null)
            {
                DeleteVoxel(vx);
                return true;
            }
            return false;
        }

        //  delete voxel from array and make empty parents
        internal void DeleteVoxel(Voxel *vx)
        {
            // Unlinks vx by clearing its bit in the parent, then climbs while a parent's mask
            // becomes 0, freeing that parent's child block and clearing the parent's own bit one
            // level up. When vx is its parent's only child, the parent's block goes and the
            // parent's bit in the grandparent is cleared next.
            Dispose(vx);
            vx->valid_mask = 0;

            // vx->child_index is read before p->childs is freed, and vx then moves to p, so the
            // freed block is not read again; if the root empties, its block is freed too and the
            // model holds no material.
            for (Voxel *p = vx->parent; p != null; p = p->parent)
            {
                p->valid_mask &= (ushort)~(1 << vx->child_index);
                if (p->valid_mask != 0)
                    break;

                Marshal.FreeHGlobal((IntPtr)p->childs);
                p->childs = null;
                vx = p;
            }
        }

        internal Voxel *GetVoxel(float x, float y, float z)
        {
            // The cast truncates toward zero, so small negative inputs above -1/m_nSizeLength land
            // in cell 0 instead of being rejected.
            return GetVoxel((int)(x * m_nSizeLength), (int)(y * m_nSizeLength), (int)(z * m_nSizeLength));
        }

        internal Voxel *GetVoxel(int ix, int iy, int iz)
        {
            Voxel   *vx = m_Root;

            if (ix < 0 || ix >= m_nSizeLength)
                return null;
            if (iy < 0 || iy >= m_nSizeLength)
                return null;
            if (iz < 0 || iz >= m_nSizeLength)
                return null;

            // Walks one coordinate bit per level, top bit first: with scale 3 and cell (5,2,0),
            // bit 4 gives index 1, bit 2 gives index 2 and bit 1 gives index 1. Returns the first
            // leaf met, which can be a coarse block containing the cell, or null once a bit is
            // clear.
            int     index, scale_bit = 1 << (m_nScale - 1);

            for (;;)
            {
                index = 0;
                if ((scale_bit & ix) != 0)
                {
                    index |= 1;
                }
                if ((scale_bit & iy) != 0)
                {
                    index |= 2;
                }
                if ((scale_bit & iz) != 0)
                {
                    index |= 4;
                }

                if ((vx->valid_mask & (1 << index)) == 0)
                    return null;

                vx = &vx->childs[index];
                if (vx->valid_mask == 0)
                    return vx;

                scale_bit >>= 1;
            }
        }

        //  get data about nodes on given level
        //  0 - no valid voxel, -1 - a huge block contain several materials
        internal int GetVolumeMask(float x, float y, float z, int scale)
        {
            // Depth counts from the root's children as 1: with scale 2, a leaf at depth 1 on the
            // path gives -1, while a split node at depth 2 gives its own child mask.
            if(x < 0.0 || y < 0.0 || z < 0.0 || x > 1.0 || y > 1.0 || z > 1.0)
                return 0;

            if (scale == 0)
                return m_Root->valid_mask;

            Voxel *vx = m_Root;

            int ix = (int)(x * m_nSizeLength);
            int iy = (int)(y * m_nSizeLength);
            int iz = (int)(z * m_nSizeLength);

            int index;
            int scale_level = 1;
            int     scale_bit = 1 << (m_nScale - 1);

            for (;;)
            {
                index = 0;
                if ((scale_bit & ix) != 0)
                {
                    index |= 1;
                }
                if ((scale_bit & iy) != 0)
                {
                    index |= 2;
                }
                if ((scale_bit & iz) != 0)
                {
                    index |= 4;
                }

                if ((vx->valid_mask & (1 << index)) == 0)
                    return 0;

                vx = &vx->childs[index];
                // Meeting a leaf before or at the target depth means the whole region is solid, so
                // no finer mask exists to return.
                if (vx->valid_mask == 0)
                    return -1;

                if (scale_level == scale)
                    return vx->valid_mask;

                scale_bit >>= 1;
                ++scale_level;
            }
        }

        //  tests if given voxel exists
        internal bool IsVoxelExists(int ix, int iy, int iz)
        {
            // Same walk as GetVoxel, returning whether the cell lies in a present leaf; cells
            // outside the grid count as empty.
            Voxel   *vx = m_Root;

            if (ix < 0 || ix >= m_nSizeLength)
                return false;
            if (iy < 0 || iy >= m_nSizeLength)
                return false;
            if (iz < 0 || iz >= m_nSizeLength)
                return false;

            int     index, scale_bit = 1 << (m_nScale - 1);

            for (;;)
            {
                index = 0;
                if ((scale_bit & ix) != 0)
                {
                    index |= 1;
                }
                if ((scale_bit & iy) != 0)
                {
                    index |= 2;
                }
                if ((scale_bit & iz) != 0)
                {
                    index |= 4;
                }

                if ((vx->valid_mask & (1 << index)) == 0)
                    return false;

                vx = &vx->childs[index];
                if (vx->valid_mask == 0)
                    return true;

                scale_bit >>= 1;
            }
        }

        //  tests if given voxel exists
        internal bool IsVoxelExists_NoBoundsCheck(int ix, int iy, int iz)
        {
            // The caller must keep every coordinate in [0, m_nSizeLength), as
            // GetGradientVoxelNormal does when its whole window lies inside the grid.
            Voxel   *vx = m_Root;

            int     index, scale_bit = 1 << (m_nScale - 1);

            for (;;)
            {
                index = 0;
                if ((scale_bit & ix) != 0)
                {
                    index |= 1;
                }
                if ((scale_bit & iy) != 0)
                {
                    index |= 2;
                }
                if ((scale_bit & iz) != 0)
                {
                    index |= 4;
                }

                if ((vx->valid_mask & (1 << index)) == 0)
                    return false;

                vx = &vx->childs[index];
                if (vx->valid_mask == 0)
                    return true;

                scale_bit >>= 1;
            }
        }

        //  tests if given voxel's neighbour exists
        internal bool IsNeighbourExists(Voxel *parent, int ix, int iy, int iz, int ixn, int iyn, int izn)
        {
            // parent is the parent of the cell (ix,iy,iz), so the test climbs only as far as
            // needed instead of starting at the root; out-of-grid neighbours count as empty.
            if (ixn < 0 || ixn >= m_nSizeLength)
                return false;
            if (iyn < 0 || iyn >= m_nSizeLength)
                return false;
            if (izn < 0 || izn >= m_nSizeLength)
                return false;

            // The highest differing coordinate bit gives the number of levels to climb to the
            // common ancestor, starting with scale_bit 1, so parent is taken as the node whose
            // children split on the lowest bit. For ix 5 (101) and ixn 6 (110), xor is 011 and ord
            // is 1: one climb, scale_bit 2, then 6 sets the x index bit at 2 but not at 1.
            int     ord_xor = (ix ^ ixn) | (iy ^ iyn) | (iz ^ izn);
            int     ord = ord_xor >> 1;

            int     index, scale_bit = 1;
            while (ord != 0)
            {
                parent = parent->parent;
                ord >>= 1;
                scale_bit <<= 1;
            }

            for (;;)
            {
                index = 0;
                if ((scale_bit & ixn) != 0)
                {
                    index |= 1;
                }
                if ((scale_bit & iyn) != 0)
                {
                    index |= 2;
                }
                if ((scale_bit & izn) != 0)
                {
                    index |= 4;
                }

                // From the common ancestor the walk matches GetVoxel: a clear bit means empty, a
                // leaf means occupied.
                if ((parent->valid_mask & (1 << index)) == 0)
                    return false;

                parent = &parent->childs[index];
                if (parent->valid_mask == 0)
                    return true;

                scale_bit >>= 1;
            }
        }

        //  tests if given voxel's neighbour exists
        internal bool IsNeighbourExists_NoBoundsCheck(Voxel* parent, int ix, int iy, int iz, int ixn, int iyn, int izn)
        {
            // Same climb and descent as IsNeighbourExists without the range tests; the neighbour
            // must lie inside the grid.
            int ord_xor = (ix ^ ixn) | (iy ^ iyn) | (iz ^ izn);
            int ord = ord_xor >> 1;

            int index, scale_bit = 1;
            while (ord != 0)
            {
                parent = parent->parent;
                ord >>= 1;
                scale_bit <<= 1;
            }

            for (;;)
            {
                index = 0;
                if ((scale_bit & ixn) != 0)
                {
                    index |= 1;
                }
                if ((scale_bit & iyn) != 0)
                {
                    index |= 2;
                }
                if ((scale_bit & izn) != 0)
                {
                    index |= 4;
                }

                if ((parent->valid_mask & (1 << index)) == 0)
                    return false;

                parent = &parent->childs[index];
                if (parent->valid_mask == 0)
                    return true;

                scale_bit >>= 1;
            }
        }

        //  create voxel, if required
        internal Voxel *GetOrCreateVoxel(float x, float y, float z, int scale)
        {
            // Descends to the node at depth scale, splitting every solid leaf on the way into
            // eight solid leaves, so the solid region is unchanged but finer nodes become
            // addressable; returns null outside the grid or when the path meets a clear bit.
            Voxel   *vx = m_Root;

            int ix = (int)(x * m_nSizeLength);
            int iy = (int)(y * m_nSizeLength);
            int iz = (int)(z * m_nSizeLength);

            if (ix < 0 || ix >= m_nSizeLength)
                return null;
            if (iy < 0 || iy >= m_nSizeLength)
                return null;
            if (iz < 0 || iz >= m_nSizeLength)
                return null;

            int     index;
            int     scale_level = 1;
            int     scale_bit = 1 << (m_nScale - 1);

            for (;;)
            {
                index = 0;
                if ((scale_bit & ix) != 0)
                {
                    index |= 1;
                }
                if ((scale_bit & iy) != 0)
                {
                    index |= 2;
                }
                if ((scale_bit & iz) != 0)
                {
                    index |= 4;
                }

                if ((vx->valid_mask & (1 << index)) == 0)
                    return null;

                // The node at the target depth is returned as it is, whether a leaf or a subtree.
                if (scale_level == scale)
                    return &vx->childs[index];

                vx = &vx->childs[index];

                // A split leaf keeps its own flags and normal, while its new children start with
                // flags 0.
                if (vx->valid_mask == 0)
                {
                    vx->childs = (Voxel*)Marshal.AllocHGlobal(sizeof(Voxel) * 8);
                    Marshal.Copy(CuttingHelper.ZeroFiller, 0, new IntPtr(vx->childs), sizeof(Voxel) * 8);

                    for (int i = 0; i < 8; ++i)
                    {
                        vx->childs[i].valid_mask = 0;
                        vx->childs[i].flags = 0;
                        vx->childs[i].childs = null;
                        vx->childs[i].parent = vx;
                        vx->childs[i].child_index = (ushort)i;
                    }

                    vx->valid_mask = 0xFF;
                }

                scale_bit >>= 1;
                ++scale_level;
            }
        }

        /// <summary>
        /// Stores a normal at the finest depth (m_nScale), splitting leaves as needed, with flags 1
        /// and a cutter distance of 1,000,000; returns false when the cell is outside or empty.
        /// </summary>
        internal bool SetVoxelNormal(float x, float y, float z, float nx, float ny, float nz)
        {
            Voxel   *vx = GetOrCreateVoxel(x, y, z, m_nScale);

            if (vx != null)
            {
                vx->nx = nx;
                vx->ny = ny;
                vx->nz = nz;
                vx->cutter_distance = 1000000.0f;
                vx->flags = 1;

                return true;
            }

            return false;
        }

        internal bool SetVoxelNormalDataWithDistance(Voxel *vx, ref VoxelNormalData data)
        {
            if (vx != null)
            {
                // Keeps the nearest source: a node with no normal, or with a larger stored
                // distance, takes the new data with flags 2. Stored 3.0 and new 2.5 replaces,
                // while new 3.5 is ignored and still returns true; any distance under 1,000,000
                // overrides a SetVoxelNormal value.
                if(vx->flags == 0 || data.cutter_distance < vx->cutter_distance)
                {
					vx->nx = data.normal.X;
					vx->ny = data.normal.Y;
					vx->nz = data.normal.Z;
					vx->cutter_distance = data.cutter_distance;
					vx->flags = 2;

				}
				return true;
            }

            return false;
        }

        internal bool CorrectVoxelNormal(float x, float y, float z, float treshold)
        {
            Voxel* vx = GetOrCreateVoxel(x, y, z, m_nScale);

            if (vx != null)
            {
                // Weighted gradient over a radius of 1; if it comes out as the zero vector, gp is
                // 0 and a positive treshold replaces the stored normal with that zero vector.
                Point3DF na = GetGradientVoxelNormal(x, y, z, 1, false);
                float gp = na.X * vx->nx + na.Y * vx->ny + na.Z * vx->nz;
                // With treshold 0.588, a stored normal at 60 degrees to the gradient gives 0.5 and
                // is replaced; unlike CorrectNormals, this also resets the distance and sets flags
                // 2.
                if (gp < treshold)
                {
					vx->nx = na.X;
					vx->ny = na.Y;
					vx->nz = na.Z;
					vx->cutter_distance = 1000000.0f;
					vx->flags = 2;
				}

                return true;
            }

            return false;
        }

        /// <summary>
        /// Overwrites flags at the finest cell and leaves the normal unchanged; flags 0 there makes
        /// serialization and rebuilding ignore the normal.
        /// </summary>
        internal bool SetVoxelFlags(float x, float y, float z, ushort flags)
        {
            Voxel   *vx = GetOrCreateVoxel(x, y, z, m_nScale);
            if (vx != null)
            {
                vx->flags = flags;
                return true;
            }
            return false;
        }

		/// <summary>
		/// Clears flags on every node; the normal values stay in memory, but SerializeVoxel no
		/// longer writes them, rebuilding skips them, and any new distance replaces them.
		/// </summary>
		public void EraseNormals()
		{
			if (m_Root != null)
				EraseNormals(m_Root);
		}

        private void EraseNormals(Voxel *parent)
        {
            for (int i = 0; i < 8; i++)
            {
                if ((parent->valid_mask & (1 << i)) != 0)
                    EraseNormals(&parent->childs[i]);
            }

            if(parent->flags != 0)
            {
                parent->flags = 0;
            }
        }

        /// <summary>
        /// Recomputes the normal of each flagged node from the occupancy gradient;
        /// GetGradientVoxelNormal clamps radii above 15, and radii of 0 or less give zero normals.
        /// </summary>
        public void RebuildNormals(int filter_radius, bool no_weights)
		{
            if (m_Root != null)
                RebuildNormals(m_Root, 0, 0, 0, 1 << (m_nScale - 1), filter_radius, no_weights);
        }

        private void RebuildNormals
        (
            Voxel *parent, 
            int ix, 
            int iy, 
            int iz, 
            int scale_bit,
            int filter_radius,
			bool no_weights
        )
        {
			// A flagged node's normal is taken at the minimum corner of its cube, and the walk
			// goes no lower, so flags on a split node hide any flagged descendants.
			if(parent->flags != 0)
			{
				Point3DF na = GetGradientVoxelNormal(ix, iy, iz, filter_radius, no_weights);

				parent->nx = na.X;
				parent->ny = na.Y;
				parent->nz = na.Z;
                return;
			}

			// Child i adds scale_bit on each axis whose index bit is set: with scale 3 the root
			// passes 4, so child 5 starts at (4,0,4) and hands 2 to its own children.
			for (int i = 0; i < 8; i++)
            {
                if ((parent->valid_mask & (1 << i)) != 0)
                    RebuildNormals
                    (
                        &parent->childs[i],
                        (i & 1) == 0 ? ix : ix + scale_bit,
                        (i & 2) == 0 ? iy : iy + scale_bit,
                        (i & 4) == 0 ? iz : iz + scale_bit,
                        scale_bit >> 1,
                        filter_radius,
                        no_weights
                    );
            }
        }

        /// <summary>
        /// Same walk as RebuildNormals, but a stored normal is replaced only when its dot product
        /// with the gradient normal is below treshold; flags and cutter distance stay as they were.
        /// </summary>
        public void CorrectNormals(int filter_radius, bool no_weights, float treshold)
        {
            if (m_Root != null)
                CorrectNormals(m_Root, 0, 0, 0, 1 << (m_nScale - 1), filter_radius, no_weights, treshold);
        }

        private void CorrectNormals
		(
			Voxel* parent,
			int ix,
			int iy,
			int iz,
			int scale_bit,
            int filter_radius,
			bool no_weights,
            float treshold
		)
        {
            if (parent->flags != 0)
            {
                Point3DF na = GetGradientVoxelNormal(ix, iy, iz, filter_radius, no_weights);
                float gp = na.X * parent->nx + na.Y * parent->ny + na.Z * parent->nz;
                if (gp < treshold)
                {
					parent->nx = na.X;
					parent->ny = na.Y;
					parent->nz = na.Z;
				}
                return;
            }

            for (int i = 0; i < 8; i++)
            {
                if ((parent->valid_mask & (1 << i)) != 0)
                    CorrectNormals
                    (
                        &parent->childs[i],
                        (i & 1) == 0 ? ix : ix + scale_bit,
                        (i & 2) == 0 ? iy : iy + scale_bit,
                        (i & 4) == 0 ? iz : iz + scale_bit,
                        scale_bit >> 1,
                        filter_radius,
                        no_weights,
                        treshold
                    );
            }
        }

        /// <summary>
        /// Converts normalized coordinates to cells by truncation, as GetVoxel does.
        /// </summary>
        internal Point3DF GetGradientVoxelNormal(float x, float y, float z, int r, bool no_weights)
		{
			return GetGradientVoxelNormal((int)(x * m_nSizeLength), (int)(y * m_nSizeLength), (int)(z * m_nSizeLength), r, no_weights);
		}

		/// <summary>
		/// Sums kernel vectors toward each occupied neighbour in the (2r+1)^3 window, then returns
		/// the negated, normalized sum. With r = 1 on a flat top face, where material fills offsets
		/// z &lt;= 0, the x and y terms cancel and the z terms are negative, giving (0,0,1).
		/// </summary>
		internal Point3DF GetGradientVoxelNormal(int ixc, int iyc, int izc, int r, bool no_weights)
		{
			Point3DF  na;
            na.X = na.Y = na.Z = 0;

            // A non-positive radius, an empty cell or a cancelled sum all return the zero vector,
            // which callers store as it is.
            if (r <= 0)
                return na;

            if (r > MAX_GRE_RADIUS)
                r = MAX_GRE_RADIUS;

            // The neighbour tests start from the parent of the leaf containing the cell, which
            // matches their climb only when that leaf lies at the finest depth.
            Voxel* parent = GetVoxel(ixc, iyc, izc);
            if (parent != null)
            {
				parent = parent->parent;

				// When the whole window fits in the grid the unchecked test is used; otherwise
				// neighbours are range-checked and out-of-grid cells count as empty.
				if (ixc >= r && ixc < m_nSizeLength - r &&
					iyc >= r && iyc < m_nSizeLength - r &&
					izc >= r && izc < m_nSizeLength - r)
				{
					Point3DF  gr;

                    for (int x = -r; x <= r; x++)
                    {
                        for (int y = -r; y <= r; y++)
                        {
                            for (int z = -r; z <= r; z++)
                            {
                                if (IsNeighbourExists_NoBoundsCheck(parent, ixc, iyc, izc, ixc + x, iyc + y, izc + z))
                                {
                                    // no_weights picks the unit-direction kernel, giving every
                                    // neighbour equal pull; otherwise the offset/d^3 kernel, of
                                    // length 1/d^2, favours near neighbours.
                                    gr = no_weights ? _gradCalcArray[MAX_GRE_RADIUS + x, MAX_GRE_RADIUS + y, MAX_GRE_RADIUS + z] : _gradCalcArrayW[MAX_GRE_RADIUS + x, MAX_GRE_RADIUS + y, MAX_GRE_RADIUS + z];

									na.X += gr.X;
									na.Y += gr.Y;
									na.Z += gr.Z;
								}
                            }
                        }
                    }
				}
				else
				{
					Point3DF  gr;

					for (int x = -r; x <= r; x++)
					{
						for (int y = -r; y <= r; y++)
						{
							for (int z = -r; z <= r; z++)
							{
								if (IsNeighbourExists(parent, ixc, iyc, izc, ixc + x, iyc + y, izc + z))
								{
									gr = no_weights ? _gradCalcArray[MAX_GRE_RADIUS + x, MAX_GRE_RADIUS + y, MAX_GRE_RADIUS + z] : _gradCalcArrayW[MAX_GRE_RADIUS + x, MAX_GRE_RADIUS + y, MAX_GRE_RADIUS + z];

									na.X += gr.X;
									na.Y += gr.Y;
									na.Z += gr.Z;
								}
							}
						}
					}
				}

				float l = na.X * na.X + na.Y * na.Y + na.Z * na.Z;
				if(l == 0.0)
					return na;

				// The minus sign flips the sum, which points toward occupied cells, so the unit
				// normal faces empty space.
				l = -1.0f / (float)Math.Sqrt(l);
				na.X *= l;
				na.Y *= l;
				na.Z *= l;
			}

            return na;
        }
    }
}
