/*
 * Tests the DravoTra measuring and setup code, first offline and then against the running kernel.
 * DravoTraTests builds diagnostic points by hand. It saves and reads measurement files, including
 * the older headerless layout and broken files, exports XYZ and shows the points in the viewer. It
 * also edits zero offsets in their grids and round-trips them through binary and XML files. It
 * turns a Heidenhain circular test file and a synthetic trace into circle diagrams, and it reads a
 * measurement in blocks from a fake controller. DravoTraKernelTests uses the shared kernel to send
 * zero offsets and machine parameters, to check how home positions are shown, to edit and save an
 * NC program, and to choose the recorded data types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DravoTra;
using EvvaVo;
using PcNcCommClient;
using PcNcTerminalCommon;
using Xunit;

namespace Tests
{
    public class DravoTraTests
    {
        /// <summary>
        /// Builds an axis point at a tick. Its time is tick × 1000 µs and its actual position is
        /// the drive position + 1. Positions count in steps of 0.001, so a drPos of 100 is shown as
        /// 0.1.
        /// </summary>
        static DiagPointData_t Axis(uint tick, byte axIndex, int drPos)
        {
            var p = new DiagPointData_t();
            p.header.tick_count = tick;
            p.header.rel_time_mks = tick * 1000;
            p.header.data_type = DiagDataType.AxisPoint;
            p.ax_data.axIndex = axIndex;
            p.ax_data.axDrPos = drPos;
            p.ax_data.axActPos = drPos + 1;
            p.ax_data.pos_discr = 0.001;
            p.ax_data.vel_discr = 0.01;
            p.ax_data.acc_discr = 0.1;
            return p;
        }

        /// <summary>
        /// Builds a user point on a channel that carries one double as 8 bytes, timed the same way
        /// as the axis points.
        /// </summary>
        static DiagPointData_t User(uint tick, byte chan, double value)
        {
            var p = new DiagPointData_t();
            p.header.tick_count = tick;
            p.header.rel_time_mks = tick * 1000;
            p.header.data_type = DiagDataType.User;
            p.user_data.chanNum = chan;
            p.user_data.type = DiagUserDataType.Double;
            p.user_data.data = BitConverter.GetBytes(value);
            p.user_data.size_in_bytes = 8;
            return p;
        }

        /// <summary>
        /// Returns seven points in this order: ticks 1 and 2 each give axis 0, axis 1 and a user
        /// value, then a file-position point for channel 1 follows at tick 3. Index 4 is therefore
        /// axis 1 at tick 2 (-250), and index 6 is the file position 4242.
        /// </summary>
        static List<DiagPointData_t> Points()
        {
            var list = new List<DiagPointData_t> { Axis(1, 0, 100), Axis(1, 1, -200), User(1, 0, 1.5), Axis(2, 0, 150), Axis(2, 1, -250), User(2, 0, 2.5) };
            var fp = new DiagPointData_t();
            fp.header.tick_count = 3;
            fp.header.rel_time_mks = 3000;
            fp.header.data_type = DiagDataType.FilePos;
            fp.fp_data.chanNum = 1;
            fp.fp_data.filepos = 4242;
            list.Add(fp);
            return list;
        }

        static string TempFile(string ext)
        {
            // Each call gives a new name in the temp folder, so runs never share files. Only the
            // name is made; the file is not created.
            return Path.Combine(Path.GetTempPath(), "dravotra-" + Guid.NewGuid().ToString("N") + ext);
        }

        [Fact]
        public void MeasurementFileIsSavedAndReadBackIntoSignals()
        {
            string file = TempFile(".ncmeas");
            try
            {
                // The points are saved and then read into a new instance, so the values checked
                // below come from the file and not from memory.
                Assert.Equal(ErrorCodes.NoError, new KgNcMeasure().SaveRawData(Points(), file));
                var read = new KgNcMeasure();
                Assert.Equal(ErrorCodes.NoError, read.ReadRawData(file, null));
                Assert.Equal(7, read.PointsList.Count);
                Assert.Equal(-250, read.PointsList[4].ax_data.axDrPos);
                Assert.Equal(0.001, read.PointsList[4].ax_data.pos_discr);
                Assert.Equal(4242u, read.PointsList[6].fp_data.filepos);

                // The XYZ points are saved to a new file, as the save dialog names it.
                Assert.Equal(ErrorCodes.NoError, read.SaveXyzData(read.PointsList, file + ".xyz"));
                // The first and fifth lines of the file hold the positions of ticks 1 and 2 times
                // the 0.001 step: 100 gives 0.1000 and -200 gives -0.2000, then 150 and -250 give
                // 0.1500 and -0.2500. Z is 0 because the points have no third axis.
                Assert.Equal(new[] { "0.1000 -0.2000 0.0000", "0.1500 -0.2500 0.0000" }, File.ReadAllLines(file + ".xyz").Where((l, i) => i == 0 || i == 4));

                // The viewer window shows what was read, as the measuring screen opens it.
                using (var form = new MeasViewForm(new AbstractServer(null)))
                {
                    form.PointsList = read.PointsList;
                    form.Show();
                    Application.DoEvents();
                    AbstractMeasure m = form.Viewer.Measure;
                    // The two axes in the points give two axes in the measure. Axis 1's
                    // drive-position signal has one point per tick, -200 and then -250, and keeps
                    // the 0.001 step as its discrete value.
                    Assert.Equal(2, m.axesList.GetCount());
                    AbstractMeasureSignal pos = m.GetAxisSignal(1, SignalType.AxDrPos);
                    Assert.Equal(2, pos.pointList.GetCount());
                    Assert.Equal(-250, pos.pointList[1].GetNativeValue());
                    Assert.Equal(0.001, pos.discret_value);
                    Assert.Equal(2.5, m.GetMeasureSignal(SignalType.NcUserData).pointList[1].GetNativeValue());
                    Assert.Equal(4242, m.GetChannelSignal(1, SignalType.ChanFilePos).pointList[0].GetNativeValue());
                    form.Close();
                }

                // An axis switched off in the measuring filter is left out when reading.
                var filter = new FilterSettings();
                ((AxisMeasSettings)filter.Axes[1]).Enabled = false;
                // With axis 1 switched off, its two points are dropped while reading, leaving 7 -
                // 2 = 5.
                Assert.Equal(ErrorCodes.NoError, read.ReadRawData(file, filter));
                Assert.Equal(5, read.PointsList.Count);
                Assert.DoesNotContain(read.PointsList, p => p.header.data_type == DiagDataType.AxisPoint && p.ax_data.axIndex == 1);
            }
            finally
            {
                File.Delete(file);
                File.Delete(file + ".xyz");
            }
        }

        [Fact]
        public void MalformedMeasurementFilesAreRefused()
        {
            string file = TempFile(".ncmeas");
            try
            {
                var meas = new KgNcMeasure();
                // The file does not exist yet, because TempFile only makes the name, so the read
                // fails. Saving an empty list is refused as well.
                Assert.Equal(ErrorCodes.GenericError, meas.ReadRawData(file, null));
                Assert.Equal(ErrorCodes.GenericError, meas.SaveRawData(new List<DiagPointData_t>(), file));
                Assert.Equal(ErrorCodes.NoError, meas.SaveRawData(Points(), file));
                byte[] data = File.ReadAllBytes(file);
                // Cutting 3 bytes off the end leaves a partial last record, and keeping only the
                // first 16 bytes leaves almost nothing after the start. Both reads must be
                // refused.
                File.WriteAllBytes(file, data.Take(data.Length - 3).ToArray());
                Assert.Equal(ErrorCodes.GenericError, meas.ReadRawData(file, null));
                File.WriteAllBytes(file, data.Take(16).ToArray());
                Assert.Equal(ErrorCodes.GenericError, meas.ReadRawData(file, null));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void OldMeasurementFileWithoutHeaderIsReadInTheOldLayout()
        {
            string file = TempFile(".ncmeas");
            try
            {
                // Writes one axis record field by field, with no file header in front. The reader
                // must recognise this layout, take the axis index and the sixth position word as
                // axDrPos, and take the first of the three doubles as pos_discr.
                using (var w = new BinaryWriter(File.Create(file)))
                {
                    w.Write(7u);                        // tick
                    w.Write(7000u);                     // time, mks
                    w.Write((byte)0);
                    w.Write((byte)DiagDataType.AxisPoint);
                    w.Write(new byte[] { 2, 0, 0, 0 }); // axis index, flags, modes
                    for (int i = 0; i < 11; i++)
                        w.Write(i == 5 ? 1234 : 0);     // positions ... axDrPos is the 6th
                    w.Write((short)0);                  // state flags
                    w.Write((short)0);                  // torque
                    w.Write(0);                         // programmed velocity
                    w.Write(0.0001);
                    w.Write(0.01);
                    w.Write(0.1);
                }
                var meas = new KgNcMeasure();
                Assert.Equal(ErrorCodes.NoError, meas.ReadRawData(file, null));
                DiagPointData_t p = Assert.Single(meas.PointsList);
                Assert.Equal(2, p.ax_data.axIndex);
                Assert.Equal(1234, p.ax_data.axDrPos);
                Assert.Equal(0.0001, p.ax_data.pos_discr);
            }
            finally
            {
                File.Delete(file);
            }
        }

        internal static DataGridView Grid(Control owner, string name)
        {
            // Looks only among the owner's direct children. A missing name gives null, and a
            // control of another type throws on the cast.
            return (DataGridView)owner.Controls[name];
        }

        // Types a value into a cell as the operator does: the cell's own validating and end-edit
        // handlers run.
        internal static void Type(DataGridView grid, int col, int row, string text)
        {
            // BeginEdit(true) opens the cell's editor with its text selected. EndEdit returns
            // false when the cell's validation refuses the value, and the assertion turns that
            // into a failure.
            grid.CurrentCell = grid[col, row];
            Assert.True(grid.BeginEdit(true));
            grid.EditingControl.Text = text;
            Assert.True(grid.EndEdit());
        }

        [Fact]
        public void ZeroOffsetsEditedInTheTableAreWrittenToFilesAndReadBack()
        {
            string bin = TempFile(".zshft_bin"), xml = TempFile(".zshft_xml");
            using (var form = new Form())
            {
                var screen = new BaseUserScreen { Dock = DockStyle.Fill };
                var zero = new ZeroPointsOffsetControl { Dock = DockStyle.Fill };
                screen.Controls.Add(zero);
                form.Controls.Add(screen);
                form.Show();
                zero.ActiveChannel = new AbstractChannel(null, 1);
                zero.PageIndex = 2;
                // Page 32 is refused and page 2 stays selected, so the edits below land on page 2.
                zero.PageIndex = 32;
                Assert.Equal(2, zero.PageIndex);
                DataGridView offsets = Grid(zero, "dataGridViewOffset"), wcs = Grid(zero, "dataGridViewWCS");
                Assert.Equal(new[] { "X", "Y", "Z" }, new[] { offsets.Columns[0].HeaderText, offsets.Columns[1].HeaderText, offsets.Columns[2].HeaderText });
                Type(offsets, 1, 3, "21");      // G57, Y
                Type(wcs, 3, 0, "45");          // G154, phi
                Assert.True(zero.IsModified);
                // ApplyTable moves the grids' values into the table and clears the modified flag.
                zero.ApplyTable();
                Assert.False(zero.IsModified);
                ZeroShiftTable_t table = zero.ZeroShiftData.ZeroShiftTable;
                // The tables are indexed as row × 32 + page. G57 is row 3 on page 2, so its entry
                // is 3 × 32 + 2 = 98. The phi column of the WCS grid lands on the A axis.
                Assert.Equal(21.0, table.wcs_zs_tables[3 * 32 + 2].axe_values[(int)HardwareAxisLabels.Y_AXIS].value);
                Assert.Equal(45.0, table.wcs_tables[0 * 32 + 2].axe_values[(int)HardwareAxisLabels.A_AXIS].value);

                try
                {
                    Assert.True(zero.ZeroShiftData.SaveAs(bin));
                    var back = new ZeroShiftData(null);
                    // The binary file is loaded into a separate ZeroShiftData, so the 21 read back
                    // comes from the file.
                    Assert.True(back.Load(bin));
                    Assert.Equal(21.0, back.ZeroShiftTable.wcs_zs_tables[3 * 32 + 2].axe_values[(int)HardwareAxisLabels.Y_AXIS].value);
                    // A file of 100 zero bytes is not a valid table, and Load returns false for
                    // it.
                    File.WriteAllBytes(xml, new byte[100]);
                    Assert.False(back.Load(xml));

                    // The XML file as the zero-offset screen writes and loads it.
                    Assert.True(PcNcSaveLoad.SaveXml(table, xml, true));
                    // A new channel object resets the control's table, so Y reads 0 before the XML
                    // is loaded. The 21 and 45 shown afterwards can only come from the file.
                    zero.ActiveChannel = new AbstractChannel(null, 1);
                    Assert.Equal(0.0, zero.ZeroShiftData.ZeroShiftTable.wcs_zs_tables[3 * 32 + 2].axe_values[(int)HardwareAxisLabels.Y_AXIS].value);
                    ZeroShiftTable_t loaded = zero.ZeroShiftData.ZeroShiftTable;
                    Assert.True(PcNcSaveLoad.LoadXml(loaded, xml));
                    // The loaded table is handed back to ZeroShiftData and the grids are refreshed
                    // from it. The offsets cell at column 1, row 3 and the WCS cell at column 3,
                    // row 0 must show the saved values again.
                    zero.ZeroShiftData.SetTable(loaded);
                    zero.UpdateTable();
                    Assert.Equal(21.0, offsets[1, 3].Value);
                    Assert.Equal(45.0, wcs[3, 0].Value);
                }
                finally
                {
                    File.Delete(bin);
                    File.Delete(xml);
                }
            }
        }

        // A Heidenhain circular test file (format 7): 100 header lines, then one line per point
        // "d1 <tab> d2 <tab> delta time".
        static string KgFile(int version, int points, double radius)
        {
            // Builds 100 header lines, one line per point and a final empty line, joined with CR
            // LF. Only the header lines set below get a value; the rest stay empty.
            var lines = new string[100 + points + 1];
            for (int i = 0; i < lines.Length; i++)
                lines[i] = "";
            lines[0] = version.ToString();
            lines[2] = "0";
            lines[3] = points.ToString();
            lines[32] = "2020-01-02 03:04:05";
            lines[33] = "1000";
            lines[34] = "0";
            lines[37] = "1";
            lines[38] = points.ToString();
            lines[39] = radius.ToString(System.Globalization.CultureInfo.InvariantCulture);
            lines[40] = "0";
            lines[54] = "1";
            lines[55] = "0";
            lines[56] = "360";
            for (int i = 0; i < points; i++)
            {
                // Negative angles make the points run clockwise. With 72 points and radius 50,
                // point 0 starts with 50.00000. The invariant culture makes the decimal separator
                // a dot, which the tests below rely on when they remove it.
                double a = -2 * Math.PI * i / points;
                lines[100 + i] = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F5}\t{1:F5}\t1000", radius * Math.Cos(a), radius * Math.Sin(a));
            }
            return string.Join("\r\n", lines);
        }

        class CircleView : LabCircleDiagControl
        {
            /// <summary>
            /// Exposes the control's protected point list and radius so the test can check what the
            /// control read.
            /// </summary>
            public List<KgNcMeasure.CircleXyPoint> Points { get { return _xyPointsList; } }
            public double Radius { get { return _radius_mm; } }
        }

        [Fact]
        public void HeidenhainFileGivesTheCircleDiagramWhichIsSavedAndReadBack()
        {
            string kg = TempFile(".kgk"), circle = TempFile(".circle");
            try
            {
                File.WriteAllText(kg, KgFile(7, 72, 50));
                var meas = new KgNcMeasure();
                Assert.Equal(ErrorCodes.NoError, meas.ReadKgFile(kg));
                // 72 point lines with two axes each give 144 points.
                Assert.Equal(144, meas.PointsList.Count);
                // Each point line gives drive positions of axes 0 and 1 in steps of 0.00001.
                string[] lines = File.ReadAllLines(kg);
                for (int i = 0; i < 72; i++)
                {
                    string[] f = lines[100 + i].Split('\t');
                    // Removing the dot turns the five-decimal text into the drive count, so
                    // 50.00000 becomes 5000000 and each count is 0.00001.
                    Assert.Equal(int.Parse(f[0].Replace(".", "")), meas.PointsList[2 * i].ax_data.axDrPos);
                    Assert.Equal(int.Parse(f[1].Replace(".", "")), meas.PointsList[2 * i + 1].ax_data.axDrPos);
                }
                // The decreasing angles in the file give the clockwise direction.
                Assert.Equal(SpindelMotionDirection.CW, meas.KgData.Direction);

                List<KgNcMeasure.CircleXyPoint> list;
                double radius;
                // Axes 0 and 1 form the X/Y pair. The radius comes out as 50, and every point
                // keeps the clockwise direction.
                var res = KgNcMeasure.PreparePointsForCircDiag(meas.PointsList, meas.KgData, 0, 1, false, 20, out list, out radius);
                Assert.Equal(ErrorCodes.NoError, res.Item1);
                Assert.Equal(50.0, radius);
                Assert.All(list, p => Assert.Equal(KgNcMeasure.CircleXyPoint.Direction.CW, p.dir));
                Assert.All(list, p => Assert.Equal(50.0, Math.Sqrt(p.x_cmd * p.x_cmd + p.y_cmd * p.y_cmd), 6));

                using (var form = new Form())
                {
                    var view = new CircleView();
                    form.Controls.Add(view);
                    view.ShowPoints(kg, list, radius);
                    // The diagram is written to a file and read into a second view, which must
                    // give the same radius, point count and point values.
                    Assert.Equal(ErrorCodes.NoError, view.WriteCircleDiagData(circle));
                    var back = new CircleView();
                    form.Controls.Add(back);
                    Assert.Equal(ErrorCodes.NoError, back.ReadCircleDiagData(circle));
                    Assert.Equal(50.0, back.Radius);
                    Assert.Equal(list.Count, back.Points.Count);
                    Assert.Equal(list[5].x_cur, back.Points[5].x_cur, 9);
                    Assert.Equal(list[5].time_mks, back.Points[5].time_mks);
                }
            }
            finally
            {
                File.Delete(kg);
                File.Delete(circle);
            }
        }

        [Theory]
        [InlineData(1, KgNcMeasure.CircleXyPoint.Direction.CCW)]
        [InlineData(-1, KgNcMeasure.CircleXyPoint.Direction.CW)]
        public void CircleDiagramOfAMeasuredTraceIsCentredAndGetsItsDirection(int turn, KgNcMeasure.CircleXyPoint.Direction dir)
        {
            // Axes 0 and 1 run twice round a circle of radius 20 around (5, -3), in steps of 0.001;
            // the drive position lags the command by 0.004 along X.
            var raw = new List<DiagPointData_t>();
            for (uint i = 0; i < 200; i++)
            {
                // A turn of 1 gives rising angles (counter-clockwise) and -1 gives falling angles
                // (clockwise). There are 100 samples per turn, so 200 samples make two turns.
                double a = turn * 2 * Math.PI * i / 100;
                // At i = 0 the X drive position is round(25 × 1000) - 4 = 24996 with a command of
                // 25000, and Y is round(-3 × 1000) = -3000.
                DiagPointData_t x = Axis(i, 0, (int)Math.Round((5 + 20 * Math.Cos(a)) * 1000) - 4);
                x.ax_data.cmd_dr_pos = x.ax_data.axDrPos + 4;
                DiagPointData_t y = Axis(i, 1, (int)Math.Round((-3 + 20 * Math.Sin(a)) * 1000));
                y.ax_data.cmd_dr_pos = y.ax_data.axDrPos;
                raw.Add(x);
                raw.Add(y);
            }
            List<int> axes;
            Assert.Equal(ErrorCodes.NoError, KgNcMeasure.GetAxesIndexesList(raw, out axes));
            Assert.Equal(new[] { 0, 1 }, axes);

            List<KgNcMeasure.CircleXyPoint> list;
            double radius;
            var res = KgNcMeasure.PreparePointsForCircDiag(raw, null, 0, 1, false, 0, out list, out radius);
            Assert.Equal(ErrorCodes.NoError, res.Item1);
            // The centre (5, -3) is taken out, so the radius comes out as 20 and every commanded
            // point lies 20 from the origin to two decimals.
            Assert.Equal(20.0, radius);
            Assert.All(list, p => Assert.Equal(20.0, Math.Sqrt(p.x_cmd * p.x_cmd + p.y_cmd * p.y_cmd), 2));
            // A lag of 4 counts times the 0.001 step gives x_cmd - x_cur = 0.004 at every point.
            Assert.All(list, p => Assert.Equal(0.004, p.x_cmd - p.x_cur, 9));
            Assert.All(list, p => Assert.Equal(dir, p.dir));

            // Split by the diagonals, each side of the centred trace holds a quarter of it.
            List<KgNcMeasure.CircleXyPoint> left, top, right, bottom;
            Assert.Equal(ErrorCodes.NoError, KgNcMeasure.GetXySegments(list, true, out left, out top, out right, out bottom));
            // Split by the diagonals, each side must hold a quarter of the list's points or one
            // more.
            Assert.All(new[] { left.Count, top.Count, right.Count, bottom.Count }, n => Assert.InRange(n, list.Count / 4, list.Count / 4 + 1));
        }

        [Fact]
        public void MalformedHeidenhainFilesAreRefused()
        {
            var meas = new KgNcMeasure();
            // A name that was never created gives Error_file_absent.
            Assert.Equal(ErrorCodes.Error_file_absent, meas.ReadKgFile(TempFile(".kgk")));
            // The same text is refused as format 6, while as format 7 it is read successfully at
            // the end of this test.
            Assert.NotEqual(ErrorCodes.NoError, meas.ReadKgMeasure(KgFile(6, 8, 50)));
            string text = KgFile(7, 8, 50);
            // Cuts the text at the line break before the last point line, so only 7 points remain
            // while the header lines still give 8.
            Assert.NotEqual(ErrorCodes.NoError, meas.ReadKgMeasure(text.Substring(0, text.LastIndexOf("\r\n", text.Length - 3))));
            // A letter O in place of the digit 0 makes the first field of the first point
            // unreadable as a number.
            Assert.NotEqual(ErrorCodes.NoError, meas.ReadKgMeasure(text.Replace("50.00000\t", "5O.00000\t")));
            // The first point line keeps only its first field.
            Assert.NotEqual(ErrorCodes.NoError, meas.ReadKgMeasure(text.Replace("50.00000\t0.00000\t1000", "50.00000")));
            Assert.Equal(ErrorCodes.NoError, meas.ReadKgMeasure(text));
            // The intact text gives 8 lines × 2 axes = 16 points.
            Assert.Equal(16, meas.PointsList.Count);
        }

        /// <summary>
        /// A controller with a two-block measurement that gives each block once and fails a repeated read.
        /// </summary>
        class MeasClient : AbstractCommClient
        {
            /// <summary>
            /// Holds the start positions already served. A second read at the same position returns
            /// TransferError, so any re-read makes the measurement read fail.
            /// </summary>
            readonly HashSet<int> read = new HashSet<int>();

            public MeasClient() : base(new AbstractCommTcpClient()) { }

            public override ErrorCodes GetMeasInfo(out DiagMeasInfo_t measInfo)
            {
                // Reports a finished measurement of exactly two file buffers, so the reader has to
                // fetch more than one block.
                measInfo = new DiagMeasInfo_t { meas_state = DiagMeasureState.End, cur_meas_size = (uint)PcNcConstants.FileBufferSize * 2 };
                return ErrorCodes.NoError;
            }

            public override ErrorCodes ReadMeasData(int startPos, int count, int data_offset, ref byte[] data, out int received_count)
            {
                // Reports the full count as received and leaves the buffer untouched; only sizes
                // and start positions matter here.
                received_count = count;
                return read.Add(startPos) ? ErrorCodes.NoError : ErrorCodes.TransferError;
            }
        }

        class MeasRead : KgNcMeasure
        {
            public byte[] Data;

            public override ErrorCodes ReadMeasureFromNc(byte[] data, FilterSettings filter)
            {
                // Keeps the bytes it is handed instead of parsing them, so the test can check how
                // much was gathered.
                Data = data;
                return ErrorCodes.NoError;
            }
        }

        [Fact]
        public void MeasurementIsReadFromTheControllerWhole()
        {
            var meas = new MeasRead();
            Assert.Equal(ErrorCodes.NoError, meas.Init(new MeasClient()));
            Assert.Equal(ErrorCodes.NoError, meas.ReadMeasure(null));
            // Every block arrived, none was read twice, and the buffer holds exactly 2 ×
            // FileBufferSize bytes.
            Assert.Equal(PcNcConstants.FileBufferSize * 2, meas.Data.Length);
        }
    }

    /// <summary>
    /// Shares the kernel fixture with the other tests in the Kernel collection, which xunit runs
    /// one at a time.
    /// </summary>
    [Collection("Kernel")]
    public class DravoTraKernelTests
    {
        readonly KernelFixture kernel;

        public DravoTraKernelTests(KernelFixture kernel)
        {
            this.kernel = kernel;
        }

        static void WaitFor(Func<bool> done)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();
            // Fails the test after 10 s. Until then it pumps messages and checks again every 50
            // ms.
            while (!done())
            {
                Assert.True(sw.ElapsedMilliseconds < 10000, "timed out");
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        [Fact]
        public void ZeroOffsetsAreSentToTheKernelAndReadBack()
        {
            AbstractCommClient client = kernel.Connect();
            try
            {
                using (var form = new Form())
                {
                    var screen = new BaseUserScreen { Dock = DockStyle.Fill };
                    var zero = new ZeroPointsOffsetControl { Dock = DockStyle.Fill };
                    screen.Controls.Add(zero);
                    form.Controls.Add(screen);
                    form.Show();
                    zero.InitControl(client, true);
                    AbstractChannel chan = client.ChanList.Find(1);
                    zero.ActiveChannel = chan;
                    DataGridView offsets = DravoTraTests.Grid(zero, "dataGridViewOffset");
                    // Column 2 is Z and row 1 is G55 on the default page 0, so the table entry is
                    // 1 × 32 + 0 = 32.
                    DravoTraTests.Type(offsets, 2, 1, "-7.25");     // G55, Z
                    zero.ApplyTable();
                    // SendToKernel writes the table to the kernel. A separate ZeroShiftData then
                    // loads it back, so the -7.25 has to come from the kernel.
                    Assert.Equal(ErrorCodes.NoError, zero.ZeroShiftData.SendToKernel());

                    var read = new ZeroShiftData(client);
                    Assert.Equal(ErrorCodes.NoError, read.LoadFromKernel());
                    Assert.Equal(-7.25, read.ZeroShiftTable.wcs_zs_tables[1 * 32].axe_values[(int)HardwareAxisLabels.Z_AXIS].value);

                    // Showing the screen again reloads the table from the kernel.
                    zero.ActiveChannel = chan;
                    // Setting the active channel again reloads the grid from the kernel, so the
                    // cell still shows -7.25.
                    Assert.Equal(-7.25, offsets[2, 1].Value);
                }
            }
            finally
            {
                KernelFixture.Disconnect(client);
            }
        }

        [Fact]
        public void MachineParameterEditedInTheControlIsWrittenToTheKernel()
        {
            AbstractCommClient client = kernel.Connect();
            try
            {
                // Waits until the client's machine parameters have arrived and are valid before
                // any of them is edited.
                WaitFor(() => client.MachParams != null && client.MachParams.AreDataValid);
                using (var form = new Form())
                {
                    var control = new MachParamControl { Dock = DockStyle.Fill };
                    form.Controls.Add(control);
                    form.Show();
                    control.Link(client);
                    // Flips the current value, so the write shows up whatever the kernel held
                    // before.
                    bool value = !client.MachParams.DataHolder.Global.JogAfterStopOnly;
                    client.MachParams.DataHolder.Global.JogAfterStopOnly = value;
                    control.InvalidateParams();
                    // After InvalidateParams the control must report itself modified, and Write
                    // must send the change and clear that flag.
                    Assert.True(control.IsModified);
                    control.Write();
                    Assert.False(control.IsModified);

                    var read = new MachParamData(client);
                    Assert.Equal(ErrorCodes.NoError, read.Update());
                    // A fresh MachParamData reads from the kernel, so the flag must have been
                    // written there.
                    Assert.Equal(value, read.DataHolder.Global.JogAfterStopOnly);
                }
            }
            finally
            {
                KernelFixture.Disconnect(client);
            }
        }

        [Fact]
        public void HomePositionsShownToAFinerStepAreNotWrittenBackRounded()
        {
            AbstractCommClient client = kernel.Connect();
            try
            {
                WaitFor(() => client.MachParams != null && client.MachParams.AreDataValid);
                // Drive 1 counts 0.0001 mm, and its first home position is 1.2345 mm.
                DriveMachParam_t[] drives = client.MachParams._NcMachParam_t.DriveMachParam;
                DriveMachParam_t was = drives[0];
                int wasPos = drives[0].HomePositions[0]._pos;
                // 10000 counts per turn at 1 mm per turn makes a count 0.0001 mm, so 12345 counts
                // are 1.2345 mm. ApplyChanges sends the changed drive to the kernel before the
                // control opens.
                drives[0].hedgehogs_per_turn = 10000;
                drives[0].mm_per_turn = 1;
                drives[0].HomePositions[0]._pos = 12345;
                Assert.Equal(ErrorCodes.NoError, client.MachParams.ApplyChanges());
                try
                {
                    using (var form = new Form())
                    {
                        var control = new HomePositionsControl { Dock = DockStyle.Fill };
                        form.Controls.Add(control);
                        form.Show();
                        control.InitControl(client, true);
                        control.ActiveChannel = client.ChanList.Find(1);
                        Application.DoEvents();
                        // The grid shows it to 0.001, and the count stays as it was.
                        Assert.Equal("1.235", DravoTraTests.Grid(control, "dataGridViewHomePositions")[0, 3].Value);
                        var read = new MachParamData(client);
                        Assert.Equal(ErrorCodes.NoError, read.Update());
                        // Opening the control must leave the kernel's count at 12345. Writing back
                        // the shown 1.235 mm would make it 12350.
                        Assert.Equal(12345, read.Data.DriveMachParam[0].HomePositions[0]._pos);
                        control.DestroyControl();
                    }
                }
                finally
                {
                    // Puts the drive's previous settings back in the kernel even when an assertion
                    // above failed.
                    drives = client.MachParams._NcMachParam_t.DriveMachParam;
                    drives[0].hedgehogs_per_turn = was.hedgehogs_per_turn;
                    drives[0].mm_per_turn = was.mm_per_turn;
                    drives[0].HomePositions[0]._pos = wasPos;
                    client.MachParams.ApplyChanges();
                }
            }
            finally
            {
                KernelFixture.Disconnect(client);
            }
        }

        static T Find<T>(Control c) where T : Control
        {
            // Searches depth-first: each child is checked, then its own children, before the next
            // child. The first match wins, and null means there is none.
            foreach (Control child in c.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        class Owner : IEditorOwner
        {
            public int Changes, Locks;
            public bool OffThread;
            /// <summary>
            /// Holds the id of the thread that creates the Owner, which is the test's thread. A
            /// change notice arriving on any other thread sets OffThread.
            /// </summary>
            readonly int ui = Thread.CurrentThread.ManagedThreadId;
            public void SetTextChanged(object sender) { Changes++; OffThread |= Thread.CurrentThread.ManagedThreadId != ui; }
            public void SetCaretPos(System.Drawing.Point pos, int offset) { }
            public void SetCaretPos(System.Drawing.Point pos, int offset, string find, string replace) { }
            /// <summary>
            /// Locks goes up on each lock and down on each unlock, so 0 after a save means every
            /// lock was released.
            /// </summary>
            public void LockUIButtons() { Locks++; }
            public void UnlockUIButtons() { Locks--; }
        }

        [Fact]
        public void NcCodeEditorOpensAProgramAndSavesTheEditedText()
        {
            AbstractCommClient client = kernel.Connect();
            try
            {
                string name = PcNcConstants.RootDirName_C + "/EditorTest.mpf";
                // The program is written with a trailing CR LF; the file saved later has none
                // after M30.
                Assert.Equal(ErrorCodes.NoError, client.FileManager.WriteNcFile(name, "G0 X0\r\nM30\r\n"));
                FileData fd = null;
                // Waits until the file manager lists the new file, because SetFileForEdit takes
                // its FileData.
                WaitFor(() => client.FileManager.FindNcFile(name, out fd) == ErrorCodes.NoError);
                using (var form = new Form())
                {
                    var editor = new NcCodeEditor { Dock = DockStyle.Fill };
                    form.Controls.Add(editor);
                    form.Show();
                    editor.InitControl(client, true);
                    var owner = new Owner();
                    editor.Owner = owner;
                    Assert.Equal(ErrorCodes.NoError, editor.SetFileForEdit(fd));
                    // While this thread is busy the read may not report itself done before the
                    // editor holds the text, and the owner hears of the end on this thread.
                    var sw = System.Diagnostics.Stopwatch.StartNew();
                    // Sleeps without pumping messages. For up to 2 s the background read may still
                    // report itself busy, but once it reports done the editor must already hold
                    // the text.
                    while (editor.BkGrndWork && sw.ElapsedMilliseconds < 2000)
                        Thread.Sleep(50);
                    Assert.True(editor.BkGrndWork || editor.EditText.Contains("M30"));
                    // Pumping messages now lets the end of the read reach the owner, on this
                    // thread.
                    WaitFor(() => !editor.BkGrndWork && editor.EditText.Contains("M30") && owner.Changes > 0);
                    Assert.False(owner.OffThread);
                    Assert.False(editor.Dirty);

                    // The operator types over the X value.
                    RichTextBox area = Find<RichTextBox>(editor);
                    // Selects the 0 after X and replaces it, so G0 X0 becomes G0 X15.
                    area.Select(area.Text.IndexOf("X0") + 1, 1);
                    area.SelectedText = "15";
                    Assert.True(editor.Dirty);
                    Assert.True(owner.Changes > 0);
                    // The save must return OK, clear Dirty and leave no UI lock held.
                    Assert.Equal(DialogResult.OK, editor.SaveDialogRequest(false, false));
                    Assert.False(editor.Dirty);
                    Assert.Equal(0, owner.Locks);
                    string file = Path.Combine(kernel.NcRoot, "EditorTest.mpf");
                    Assert.Equal("G0 X15\r\nM30", File.ReadAllText(file));

                    // A save whose write the controller refuses keeps the text marked as edited.
                    area.SelectedText = "2";
                    // A directory in the file's place makes the write fail. Save must then return
                    // an error and the text must stay marked as edited. The directory is removed
                    // afterwards.
                    File.Delete(file);
                    Directory.CreateDirectory(file);
                    Assert.NotEqual(ErrorCodes.NoError, editor.Save(true, null));
                    Assert.True(editor.Dirty);
                    Directory.Delete(file);
                    editor.DestroyControl();
                }
            }
            finally
            {
                KernelFixture.Disconnect(client);
            }
        }

        [Fact]
        public void MeasuringControlChoosesWhatTheKernelRecords()
        {
            AbstractCommClient client = kernel.Connect();
            try
            {
                using (var form = new Form())
                {
                    var meas = new MeasControl { Dock = DockStyle.Fill };
                    form.Controls.Add(meas);
                    form.Show();
                    Assert.Equal(ErrorCodes.NoError, meas.InitControl(client, true));
                    // Each call switches one data type on or off in NcMeasInfo.meas_data_type.
                    // Switching on User and AxisPoint combines them with OR, and switching User
                    // off again leaves AxisPoint alone.
                    meas.HandleConfigItem(DiagDataType.User, true);
                    meas.HandleConfigItem(DiagDataType.AxisPoint, true);
                    Assert.Equal(DiagDataType.User | DiagDataType.AxisPoint, meas.NcMeasInfo.meas_data_type);
                    meas.HandleConfigItem(DiagDataType.User, false);
                    Assert.Equal(DiagDataType.AxisPoint, meas.NcMeasInfo.meas_data_type);
                }
            }
            finally
            {
                KernelFixture.Disconnect(client);
            }
        }
    }
}
