using System;
using System.IO;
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
            Assert.Equal(8 + 2 + 4 + 4 + 3, packet.Length);
            Assert.Equal(packet.Length, BitConverter.ToInt32(packet, 0));

            var back = new NcRequest();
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
            Assert.False(new NcRequest().Deserialize(new byte[4]));
        }

        [Fact]
        public void ChannelSyncVariableKeepsTheReportedValue()
        {
            var channel = new AbstractChannel(null, 1);
            int changes = 0;
            channel.ChanDblSyncVarChanged += (s, e) => changes++;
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
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mch_bin");
            try
            {
                var saved = new MachParamData(null);
                saved.DataHolder.Global.JogAfterStopOnly = true;
                Assert.True(saved.SaveAs(file));

                var loaded = new MachParamData(null);
                Assert.False(loaded.DataHolder.Global.JogAfterStopOnly);
                Assert.True(loaded.Load(file));
                Assert.True(loaded.DataHolder.Global.JogAfterStopOnly);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
