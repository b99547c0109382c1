/*
 * Tests the Soft PLC configuration round trip. A config with one device and one slot is saved to
 * XML, loaded back from a file, written to the kernel through PlcConfigHandler and read back
 * again, and each stage is compared as the XML text that SaveConfig produces. The test also checks
 * that a slot with an unreadable bit length fails the whole load. It checks as well that a load
 * from an emptied kernel ends in the Edit state and leaves the held config unchanged.
 */
using System;
using System.IO;
using EvvaVo;
using PcNcCommClient;
using SoftPlcDeviceConfirurator;
using Xunit;

namespace Tests
{
    [Collection("Kernel")]
    public class SoftPlcDeviceConfiruratorTests
    {
        /// <summary>
        /// The shared kernel of the "Kernel" collection, used through Connect for the client below.
        /// </summary>
        readonly KernelFixture kernel;

        public SoftPlcDeviceConfiruratorTests(KernelFixture kernel)
        {
            this.kernel = kernel;
        }

        /// <summary>
        /// Saves through SaveConfig into a temporary file and returns its text. Comparing these
        /// texts makes every saved field part of each equality check.
        /// </summary>
        static string Xml(SoftPlcConfig config)
        {
            string file = Path.GetTempFileName();
            try
            {
                Assert.True(config.SaveConfig(file));
                return File.ReadAllText(file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ConfigGoesThroughXmlAndTheKernelUnchanged()
        {
            SoftPlcConfig config = new SoftPlcConfig();
            config.Description = "Токарный";
            SoftPlcDevice device = (SoftPlcDevice)config.AddChild();
            device.DeviceType = SoftPlcDeviceTypes.EthercatBusCoupler;
            device.Enabled = true;
            device.HardwareAddress = 3;
            // An address wider than 32 bits, so only a full 64-bit round trip gives back the same
            // XML.
            device.BasePhysAddress = 0x12345678ABUL;
            device.InpSizeBytes = 4;
            device.OutSizeBytes = 2;
            device.OutCplcmOffset = 64;
            device.AddData = new byte[] { 9, 8, 7 };
            device.Description = "Шина";
            SoftPlcSlot slot = (SoftPlcSlot)device.AddChild();
            slot.SlotType = SoftPlcSlotType.DigitalInput;
            slot.InpLengthBits = 12;
            slot.InpOffset = 2;
            slot.DataChanNum = 1;
            slot.Description = "Входы";
            string xml = Xml(config);
            Assert.Contains("Входы", xml);

            string file = Path.GetTempFileName();
            SoftPlcConfig fromFile = new SoftPlcConfig();
            try
            {
                // A slot that does not load fails the file.
                File.WriteAllText(file, xml.Replace("InpLenBits=\"12\"", "InpLenBits=\"x\""));
                // A fresh config, so the failed load leaves fromFile untouched.
                Assert.False(new SoftPlcConfig().LoadConfig(file));
                File.WriteAllText(file, xml);
                Assert.True(fromFile.LoadConfig(file));
            }
            finally
            {
                File.Delete(file);
            }
            Assert.Equal(xml, Xml(fromFile));

            AbstractCommClient client = kernel.Connect();
            try
            {
                PlcConfigHandler handler = new PlcConfigHandler();
                handler.Connect(client);
                // The handler is attached before ExecCommand, which works through it.
                fromFile.SetConfigHandler(handler);
                Assert.Equal(CfgState.Sync, fromFile.ExecCommand(CfgOpCodes.SaveToKernel));

                SoftPlcConfig fromKernel = new SoftPlcConfig();
                fromKernel.SetConfigHandler(handler);
                Assert.Equal(CfgState.Sync, fromKernel.ExecCommand(CfgOpCodes.LoadFromKernel));
                Assert.Equal(xml, Xml(fromKernel));

                // With nothing in the kernel a load fails and keeps what the configurator holds.
                Assert.Equal(ErrorCodes.NoError, handler.ClearPlcConfig());
                // Edit, not Sync: the load failed, and the XML check below shows that the config
                // kept its content.
                Assert.Equal(CfgState.Edit, fromKernel.ExecCommand(CfgOpCodes.LoadFromKernel));
                Assert.Equal(xml, Xml(fromKernel));
                handler.Disconnect();
            }
            finally
            {
                // In finally, so the client is released even when an assert fails.
                KernelFixture.Disconnect(client);
            }
        }
    }
}
