using System;
using System.Collections.Generic;
using PCWidget.ViewModel;
using Xunit;

namespace PCWidget.Tests.PcwViewModel
{
    /// <summary>
    /// The received HCI parameters read into HeadsetParam as PcWidgetCommunication does
    /// (Param.SetParam(payload, model)) and settings written back as it sends them
    /// (Param.GetParam(model)). Layouts: the AllFunctionSettings parts as in 007's
    /// HeadsetParam.cs, the firmware version as in 004's HeadsetParam.cs.
    /// </summary>
    public class HeadsetParamTests
    {
        [Fact]
        public void AllFunctionSettingsAreReadAndAVolumeIsWrittenBack()
        {
            var headset = new HeadsetParam();
            // model, destination, serial 0x1234, colour, status | battery | mute, volume, % | mix | sidetone, %
            var payload = new byte[] { 0x01, 0x00, 0x34, 0x12, 0x02, 0x00, 0x01, 80, 0x00, 10, 50, 5, 3, 30 };

            headset.part1.SetParam(payload, (MODEL_ID)headset.part1.modelInfo.modelID);

            Assert.Equal("HDX-2960", headset.part1.modelInfo.ModelName);
            Assert.Equal(0x1234, headset.part1.modelInfo.serialNumber);
            Assert.Equal(80, headset.part1.batteryInfo.remainingBattery);
            Assert.Equal(10, headset.part1.headphoneVolumeSetting.hpVolValue);
            Assert.Equal(5, headset.part1.gameChatMixBalance.mixBalance);
            Assert.Equal(30, headset.part1.sidetoneVolume.sidetoneVolPercent);
            // An unchanged reply must compare equal to what is held, or every reply counts as a change.
            Assert.Equal(payload, headset.part1.GetParam(MODEL_ID.HDX_2960));

            headset.part1.headphoneVolumeSetting.hpVolValue = 12;
            headset.part1.headphoneVolumeSetting.hpVolPercent = 60;
            Assert.Equal(new byte[] { 0x00, 12, 60 }, headset.part1.headphoneVolumeSetting.GetParam(MODEL_ID.HDX_2960));
        }

        [Fact]
        public void SettingsOfAModelWithoutTheLaterOnesKeepTheirLength()
        {
            var headset = new HeadsetParam();
            // NC startup | BT status, connection | sound quality | BT startup | auto power off | LED
            var payload = new byte[] { 1, 2, 1, 0, 1, 3, 1 };

            headset.part3.SetParam(payload, MODEL_ID.HDX_2959);

            Assert.Equal(3, headset.part3.autoPowerOffSetting.autoPowerOffTime);
            Assert.Equal(payload, headset.part3.GetParam(MODEL_ID.HDX_2959));
        }

        [Fact]
        public void FirmwareVersionIsReadForTheUpdateCheck()
        {
            var headset = new HeadsetParam();
            // Receiver 12 34 12 56: major 0x12, minor 0x234, build 0x561; transmitter major 1, minor 2, build 3.
            var payload = new byte[] { 0x12, 0x34, 0x12, 0x56, 0x01, 0x02, 0x30, 0x00 };

            headset.fwVersion.SetParam(payload, MODEL_ID.HDX_2959);

            Assert.Equal("18.564.1377", headset.fwVersion.RxVersion);
            Assert.Equal("01.002.003", headset.fwVersion.TxVersion);
            Assert.Equal(payload, headset.fwVersion.GetParam(MODEL_ID.HDX_2959));
        }

        public static IEnumerable<object[]> ShortPayloads() => new[]
        {
            new object[] { "part1", 13 },
            new object[] { "fwVersion", 7 },
            new object[] { "2GHzConnectStatus", 0 },
        };

        /// <summary>
        /// The receiver catches IndexOutOfRangeException around SetParam and logs it; any other
        /// exception would end the receive thread.
        /// </summary>
        [Theory]
        [MemberData(nameof(ShortPayloads))]
        public void ShortPayloadFailsTheWayTheReceiverCatches(string element, int length)
        {
            var headset = new HeadsetParam();
            IHeadsetParam param = element switch
            {
                "part1" => headset.part1,
                "fwVersion" => headset.fwVersion,
                _ => headset._2GHzConnectStatus,
            };

            Assert.Throws<IndexOutOfRangeException>(() => param.SetParam(new byte[length], MODEL_ID.HDX_2959));
        }
    }
}
