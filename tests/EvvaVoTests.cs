/*
 * These xUnit tests check parts of the EvvaVo library: request packet round trips and size checks,
 * file-tree cloning, the channel sync-variable event, saving and loading machine parameters,
 * rejection of bad IO config files, Sercos value scaling, NC info counter layout, PLC warning
 * texts, Sercos MDT list writing, program-file links held by the channel stack, and Velretor
 * write-access lines. Nested classes stand in for the driver, file manager, server and stack, so
 * no kernel or hardware is needed. The PLC message test is the only one that touches shared state:
 * it changes the singleton loader's tables and restores them in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvvaVo;
using Xunit;

namespace Tests
{
    public class EvvaVoTests
    {
        [Fact]
        public void ChannelRequestPacketIsWrittenAndReadBack()
        {
            var request = new NcRequest();
            request.SetObjectType_Channel(2, NcChannelRequestType.ChanMode);
            request.Kind = NcRequestKind.SetData;
            request.MainType.channelRequest.transferredToNcData = new byte[] { 1, 2, 3 };
            request.MainType.channelRequest.transferredToNcDataSize = 3;

            Assert.True(request.Serialize(out byte[] packet));
            // The expected length is a fixed 18 bytes plus the 3 payload bytes, 21 in all, and the
            // first four bytes must hold that same total as an Int32.
            Assert.Equal(8 + 2 + 4 + 4 + 3, packet.Length);
            Assert.Equal(packet.Length, BitConverter.ToInt32(packet, 0));

            var back = new NcRequest();
            // A fresh request is filled only from the packet, so each assertion below shows that a
            // field set above survived the round trip, including channel 2 read back as unsigned.
            Assert.True(back.Deserialize(packet));
            Assert.Equal(NcObjectType.Channel, back.ObjectType);
            Assert.Equal(NcRequestKind.SetData, back.Kind);
            Assert.Equal(NcChannelRequestType.ChanMode, back.MainType.channelRequest.requestType);
            Assert.Equal(2u, back.MainType.channelRequest.channelNum);
            Assert.Equal(new byte[] { 1, 2, 3 }, back.MainType.channelRequest.transferredToNcData);
        }

        [Fact]
        public void TruncatedPacketIsRefused()
        {
            // A 4-byte buffer is refused as too short to be a packet.
            Assert.False(new NcRequest().Deserialize(new byte[4]));

            // A packet shorter than its own size field is refused; one with bytes after it is read.
            var request = new NcRequest();
            request.SetObjectType_Channel(1, NcChannelRequestType.ChanMode);
            Assert.True(request.Serialize(out byte[] packet));
            Assert.False(new NcRequest().Deserialize(packet.Take(packet.Length - 1).ToArray()));
            Assert.True(new NcRequest().Deserialize(packet.Concat(new byte[8]).ToArray()));
        }

        [Fact]
        public void DirectoryWithAccessFlagsIsCopiedWithItsFiles()
        {
            // Directory is combined with ReadWrite, so Clone must still treat the entry as a
            // directory and copy its child, whose short name "a.mpf" is taken from the end of
            // "/NC/d/a.mpf".
            var dir = new FileData("/NC/d", FileTypes.Directory | FileTypes.ReadWrite, 0, DateTime.Now, DateTime.Now, DateTime.Now, 0);
            dir.ChildFileDataList.Add(new FileData("/NC/d/a.mpf", FileTypes.ReadWrite, 1, DateTime.Now, DateTime.Now, DateTime.Now, 0));
            Assert.Equal("a.mpf", dir.Clone(null).ChildFileDataList[0].ShortFileName);
        }

        [Fact]
        public void ChannelSyncVariableKeepsTheReportedValue()
        {
            var channel = new AbstractChannel(null, 1);
            int changes = 0;
            channel.ChanDblSyncVarChanged += (s, e) => changes++;
            // The same value is reported twice for index 3; the single counted change shows that a
            // repeat with an unchanged value raises no event, while the value stays readable.
            channel.OnChangeChanDblSyncVar(3, 1.5);
            channel.OnChangeChanDblSyncVar(3, 1.5);
            double value = 0;
            Assert.Equal(ErrorCodes.NoError, channel.GetChanDblSyncVar(3, ref value));
            Assert.Equal(1.5, value);
            Assert.Equal(1, changes);
        }

        [Fact]
        public void MachineParametersAreSavedAndLoadedBack()
        {
            // A GUID file name in the temp folder keeps runs from sharing a file, and finally
            // deletes it even when an assertion fails.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mch_bin");
            try
            {
                var saved = new MachParamData(null);
                saved.DataHolder.Global.JogAfterStopOnly = true;
                Assert.True(saved.SaveAs(file));

                var loaded = new MachParamData(null);
                // A new instance starts with the flag false, so reading true after Load can only
                // come from the saved file.
                Assert.False(loaded.DataHolder.Global.JogAfterStopOnly);
                Assert.True(loaded.Load(file));
                Assert.True(loaded.DataHolder.Global.JogAfterStopOnly);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void IoConfigFileWithADeviceOrSlotThatDoesNotLoadIsRefused()
        {
            string file = Path.GetTempFileName();
            try
            {
                // One device holding one slot is enough for the saved XML to carry both the
                // HwAddress and the InpLenBits attributes that are corrupted below.
                var config = new IoConfig();
                ((IoDevice)config.AddChild()).AddChild();
                Assert.True(config.SaveConfig(file));
                string xml = File.ReadAllText(file);
                var loaded = new IoConfig();
                Assert.True(loaded.LoadConfig(file));
                Assert.Equal(1, loaded.GetChildCount());
                // The same loaded instance is reused, and replacing a numeric attribute with "x"
                // must make LoadConfig return false rather than skip the bad device or slot.
                File.WriteAllText(file, xml.Replace("HwAddress=\"0\"", "HwAddress=\"x\""));
                Assert.False(loaded.LoadConfig(file));
                File.WriteAllText(file, xml.Replace("InpLenBits=\"0\"", "InpLenBits=\"x\""));
                Assert.False(loaded.LoadConfig(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ScaledDriveValueKeepsAllItsDigits()
        {
            var attribute = new SERCOS_ATTRIBUTE(0x03220000);     // IntDec, 4 bytes, 3 decimals
            string text;
            // -123456789 with 3 decimals must show as "-123456.789", so all nine digits survive
            // the conversion.
            Assert.True(BaseSercosDataConvertor.GetDisplayedValueFromBytes(BitConverter.GetBytes(-123456789), 0, attribute, out text));
            Assert.Equal("-123456.789", text);
            byte[] data;
            Assert.True(BaseSercosDataConvertor.GetBytesFromDisplayedValue("123456.789", attribute, out data));
            Assert.Equal(123456789, BitConverter.ToInt32(data, 0));
            // "1.15" has no exact binary double, so expecting 115 checks that the scaling does not
            // drop it to 114.
            Assert.True(BaseSercosDataConvertor.GetBytesFromDisplayedValue("1.15", new SERCOS_ATTRIBUTE(0x02220000), out data));
            Assert.Equal(115, BitConverter.ToInt32(data, 0));
        }

        [Fact]
        public void NcInfoCountersAreReadInTheirDeclaredOrder()
        {
            var info = new NcInfoData();
            // The counters are filled with 1 to 8 as consecutive 8-byte values, and the expected
            // 3, 4 and 8 show which slot each named counter is read from.
            byte[] data = new byte[info.GetSizeInBytes()];
            for (int i = 0; i < 8; i++)
                BitConverter.GetBytes((ulong)(i + 1)).CopyTo(data, i * 8);
            int offset = 0;
            Assert.Equal(ErrorCodes.NoError, info.ReadFromBuffer(data, ref offset));
            Assert.Equal(3ul, info.OnSoftPlcTickCounter);
            Assert.Equal(4ul, info.OnTickPlcCounter);
            Assert.Equal(8ul, info.OnPlcTimeWrite);
        }

        [Fact]
        public void PlcWarningIsDescribedWithTheWarningText()
        {
            PlcMessageLoader loader = Singleton<PlcMessageLoader>.Instance;
            // The loader is a process-wide singleton, so entry 5 of both tables is saved here and
            // put back in finally.
            string error = loader.Errors[5], warning = loader.Warnings[5];
            try
            {
                // Index 5 gets different texts in the two tables, so finding the warning text
                // shows that a Warning message is looked up in Warnings and not in Errors.
                loader.Errors[5] = "error five";
                loader.Warnings[5] = "warning five";
                var ewi = new AbstractEWI(EwiTypes.Warning, EwiKinds.Set, 0, "5:", DateTime.Now, 832, 2, EwiExDataKind.Null, null, 0);
                Assert.Equal(ErrorCodes.NoError, new PlcMessagesLogHandler().GetMessagesNamesAndDescriptions(ewi, out string text, out string description));
                Assert.Contains("warning five", description);
            }
            finally
            {
                loader.Errors[5] = error;
                loader.Warnings[5] = warning;
            }
        }

        // A Sercos driver that keeps the list written into the service container (offset 4).
        class SercosDriver : ISimpleSercosFunctions
        {
            /// <summary>
            /// Holds the bytes of the last container write at offset 4, and stays null until one
            /// arrives.
            /// </summary>
            public byte[] List;
            public ErrorCodes IsDriverWrapperCreated(NcDriverType type) { return ErrorCodes.NoError; }
            public ErrorCodes IsDriverLoaded(NcDriverType type, out int linkCounter) { linkCounter = 1; return ErrorCodes.NoError; }
            /// <summary>
            /// Memory-map reads and writes always fail, so the helper can only use the Sercans data
            /// path.
            /// </summary>
            public ErrorCodes DriverMemMapRead(NcDriverType type, ref NcDriverMemMapData memMapData) { return ErrorCodes.GenericError; }
            public ErrorCodes DriverMemMapWrite(NcDriverType type, ref NcDriverMemMapData memMapData) { return ErrorCodes.GenericError; }
            public ErrorCodes DriverHandleSercansData(NcDriverType type, ref NcDriverSercansData data)
            {
                // Get_Sercans_2 reports mapped address 1, container writes at other offsets
                // succeed but are dropped, and any other command returns GenericError.
                if (data.Command == SercansCommands.Get_Sercans_2)
                    data.MappedAddress = 1;
                else if (data.Command == SercansCommands.Nc_SetContainer && data.Offset == 4)
                    List = data.Data.Take(data.Size).ToArray();
                else if (data.Command != SercansCommands.Nc_SetContainer)
                    return ErrorCodes.GenericError;
                return ErrorCodes.NoError;
            }
        }

        [Fact]
        public void SercosTwoMdtListIsWrittenAsTwoByteIdns()
        {
            var driver = new SercosDriver();
            // S-0-0024 of drive 3 gets S-0-0047 and P-0-0100, as GetMdtParamList gives them.
            var list = new List<uint> { SercosUtilites.Sercans_GetEIDN2(47, 3), SercosUtilites.Sercans_GetEIDN2(0x8064, 3) };
            new SercosHelper(driver).WriteMdtParamList(InterruptHandlerType.Sercos2, 3, list);
            // Each entry is written as a little-endian 2-byte IDN without the drive part: 47 gives
            // 47, 0 and 0x8064 gives 0x64, 0x80.
            Assert.Equal(new byte[] { 47, 0, 0x64, 0x80 }, driver.List);
        }

        class VelretorWriter : VelretorConvertor
        {
            public List<string> WriteAccess(DriveParameter parameter)
            {
                var lines = new List<string>();
                // The assertion sits inside the helper, so a failed conversion fails the calling
                // test before its lines are compared.
                Assert.Equal(ErrorCodes.NoError, Convert_Add_WriteAccess(parameter, lines, "", ": "));
                return lines;
            }
        }

        // A file manager that finds every file asked for; no kernel answers, so loads fail.
        class AnyFiles : AbstractFileManager
        {
            public AnyFiles(AbstractServer server) : base(server) { }
            public override ErrorCodes FindNcFile(string fullNcFileName, out FileData fileData)
            {
                // Any name is found with a new FileData, so program files can be added without a
                // kernel.
                fileData = new FileData(fullNcFileName, FileTypes.ReadWrite, 1, DateTime.Now, DateTime.Now, DateTime.Now, 0);
                return ErrorCodes.NoError;
            }
        }

        class FilesServer : AbstractServer
        {
            /// <summary>
            /// The server is built with null and then given the file manager that finds every file.
            /// </summary>
            public FilesServer() : base(null) { _fileManager = new AnyFiles(this); }
        }

        // Levels pushed and popped as the stack does when the kernel reports calls and returns.
        class ProgramStack : AbstractChannelStack
        {
            public ProgramStack(AbstractServer server) : base(server, new AbstractChannel(server, 1))
            {
                // Fresh program and level lists make the stack start empty.
                programList = new AbstractProgramList();
                stackLevelList = new AbstractChannelStackLevelList();
            }
            /// <summary>
            /// A new level is added at depth Deep, linked to the current top level's program, or to
            /// none for the first level; Pop needs at least one level.
            /// </summary>
            public void Push(string file) { AddLevel(file, 0, Deep, Deep == 0 ? null : GetHighLevel().Program); }
            public void Pop() { RemoveLevel(Deep - 1); }
            public int Programs { get { return programList.GetCount(); } }
        }

        [Fact]
        public void ChannelStackReleasesOnlyItsOwnLinksOnProgramFiles()
        {
            var server = new FilesServer();
            AbstractProgramFile edited;     // the same file open in the editor
            // The file manager gets its own link to main.mpf, as an open editor would hold.
            Assert.Equal(ErrorCodes.NoError, server.FileManager.AddProgramFile("/NC/main.mpf", out edited));
            var stack = new ProgramStack(server);
            stack.Push("/NC/main.mpf");
            stack.Pop();
            // After the stack pushes and pops main.mpf, the same instance is still found, so the
            // stack dropped only its own link.
            Assert.Same(edited, server.FileManager.FindProgramFile("/NC/main.mpf"));

            // A main program that calls a subprogram again and again keeps only its own program.
            stack.Push("/NC/main.mpf");
            // Each call of sub.spf is popped before the next one, so its file is released each
            // time and only main stays in the program list.
            for (int i = 0; i < 3; i++)
            {
                stack.Push("/NC/sub.spf");
                stack.Pop();
            }
            Assert.Equal(1, stack.Programs);
            Assert.Null(server.FileManager.FindProgramFile("/NC/sub.spf"));
            // A subprogram that calls itself keeps its file for the lower level.
            stack.Push("/NC/sub.spf");
            stack.Push("/NC/sub.spf");
            // Popping the inner call of sub.spf leaves the outer one, so the file stays in the
            // manager as the same object the top level uses.
            stack.Pop();
            Assert.Equal(2, stack.Programs);
            Assert.Same(stack.GetHighLevel().Program.ProgramFile, server.FileManager.FindProgramFile("/NC/sub.spf"));
        }

        [Fact]
        public void VelretorWriteAccessInCycleIsWrittenAsOp()
        {
            var parameter = new VelretorDriveParameter(null);
            Assert.Equal(ErrorCodes.NoError, parameter.AddStringProp("Write Access: PreOp Op"));
            // The parsed property must come back as the same line, with both PreOp and Op kept.
            Assert.Equal("Write Access: PreOp Op", new VelretorWriter().WriteAccess(parameter)[0]);
        }
    }
}
