using System;
using System.IO;
using System.Reflection;
using EvvaVo;
using VoxelModeling;
using Xunit;

namespace Tests
{
    public class VoxelModelingTests
    {
        /// <summary>
        /// cell is voxels per unit of length: 2^Scale divided by MaxSize. IsVoxelExists is reached
        /// by name through reflection, so renaming it breaks this helper.
        /// </summary>
        static bool Material(VoxelModel m, float x, float y, float z)
        {
            float cell = (1 << m.Scale) / m.MaxSize;
            return (bool)typeof(VoxelModel).GetMethod("IsVoxelExists", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(m, new object[] { (int)(x * cell), (int)(y * cell), (int)(z * cell) });
        }

        /// <summary>
        /// Material at a point of a view's model, read under the model's lock.
        /// </summary>
        internal static bool Material(VoxelModelView view, float x, float y, float z)
        {
            // The lock is released in finally, so a failed lookup does not leave the model locked.
            view.LockModel();
            try
            {
                return Material(view.Model, x, y, z);
            }
            finally
            {
                view.UnlockModel();
            }
        }

        [Fact]
        public void MillingStepRemovesMaterialAlongThePathAndExportsStl()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".stl");
            var m = new VoxelModel(new Point3DF(100, 100, 50), WorkpieceShape.Parallelepiped, 7, null);
            try
            {
                var edge = new ToolCuttingEdge_t { radius = 5 };
                // A cutter of radius 5 along +Z moves at z = 40 from x = 20 to x = 80 on y = 50.
                var p0 = new CuttingPoint { pos = new Point3DF(20, 50, 40), ori = new OriVectorF(0, 0, 1), tool = new ToolDescriptor() };
                p0.tool_ready = p0.tool.Prepare(ref edge, ToolGroupType.MillingCutters);
                Assert.True(p0.tool_ready);
                var p1 = p0;
                p1.pos = new Point3DF(80, 50, 40);

                Assert.Equal(CuttingSimulationError.OK, new CuttingHelper().MakeMillingStep(m, p0, p1, new Point3DF(0, 0, 0), new OriAnglesF(0, 0, 0), false, false));
                // Above the path the material is gone. Below it (z 35), 30 to the side (y 20) and
                // 10 past the end (x 90, beyond radius 5) it stays.
                Assert.False(Material(m, 50, 50, 45));
                Assert.False(Material(m, 21, 50, 45));
                Assert.True(Material(m, 50, 50, 35));
                Assert.True(Material(m, 50, 20, 45));
                Assert.True(Material(m, 90, 50, 45));

                Assert.True(new STLConverter().SaveToFile(file, m));
                var bytes = File.ReadAllBytes(file);
                // Binary STL has an 80-byte header, then a uint32 triangle count at offset 80,
                // then 50 bytes per triangle: 84 + 50n.
                uint triangles = BitConverter.ToUInt32(bytes, 80);
                Assert.True(triangles > 0);
                Assert.Equal(84 + 50 * triangles, (uint)bytes.Length);
            }
            finally
            {
                m.Dispose();
                File.Delete(file);
            }
        }

        [Fact]
        public void ToolWithoutRadiusIsNotReady()
        {
            var m = new VoxelModel(new Point3DF(100, 100, 50), WorkpieceShape.Parallelepiped, 5, null);
            // With radius 0 the step must fail and leave the workpiece untouched.
            var edge = new ToolCuttingEdge_t { radius = 0 };
            var p0 = new CuttingPoint { pos = new Point3DF(20, 50, 40), ori = new OriVectorF(0, 0, 1), tool = new ToolDescriptor() };
            p0.tool_ready = p0.tool.Prepare(ref edge, ToolGroupType.MillingCutters);
            var p1 = p0;
            p1.pos = new Point3DF(80, 50, 40);
            Assert.NotEqual(CuttingSimulationError.OK, new CuttingHelper().MakeMillingStep(m, p0, p1, new Point3DF(0, 0, 0), new OriAnglesF(0, 0, 0), false, false));
            Assert.True(Material(m, 50, 50, 45));
            m.Dispose();
        }
    }
}
