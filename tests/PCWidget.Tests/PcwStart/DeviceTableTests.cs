/*
 * Exercises the static lookups that map a device ID or instance path to a protocol, model and
 * feature flags. It also drives the private AddHid and RemoveHid handlers by reflection on an
 * enumerator marked as initialized. Handlers on the three device-change events put every raised
 * event, tagged with its kind, into one ordered list. Each test then asserts which events fired,
 * in what order and with which arguments.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PCWidget.Communication;
using PCWidget.ViewModel;
using Xunit;

namespace PCWidget.Tests.PcwStart
{
    /// <summary>
    /// AudioDeviceEnumerator's supportedDevices table: how a device ID or instance path is matched
    /// to a headset, mouse or keyboard, and how an arriving HID interface reaches the event
    /// MainViewModel turns into a device tab.
    /// </summary>
    public class DeviceTableTests
    {
        /// <summary>
        /// Instance paths match whatever their case and with interface suffixes such as &amp;MI_
        /// and &amp;COL. An unknown product ID, a different vendor ID, a bare port name and null
        /// all give no protocol.
        /// </summary>
        [Theory]
        [InlineData(@"USB\VID_054C&PID_0E53\5&1A2B3C4D&0&3", COMMUNICATION_PROTOCOL.COM)]
        [InlineData(@"HID\VID_054C&PID_0EBF&MI_05&COL03\8&2B&0&0002", COMMUNICATION_PROTOCOL.HID)]
        [InlineData(@"hid\vid_054c&pid_0fae&mi_02\7&3c&0&0000", COMMUNICATION_PROTOCOL.MOUSE_MOUSE)]
        [InlineData(@"HID\VID_054C&PID_0FAF&MI_02\7&4d&0&0000", COMMUNICATION_PROTOCOL.MOUSE_DONGLE)]
        [InlineData(@"HID\VID_054C&PID_0FB0&MI_01&COL04\7&5e&0&0003", COMMUNICATION_PROTOCOL.KEYBOARD)]
        [InlineData(@"HID\VID_054C&PID_0FB2\6&6f&0&0000", COMMUNICATION_PROTOCOL.MOUSE_DONGLE_BOOTLOADER)]
        [InlineData(@"HID\VID_054C&PID_0FFF\6&70&0&0000", null)]
        [InlineData(@"HID\VID_046D&PID_0FAE&MI_02\7&81&0&0000", null)]
        [InlineData("COM3", null)]
        [InlineData(null, null)]
        public void InstancePathIsMatchedToItsProtocol(string instancePath, COMMUNICATION_PROTOCOL? expected)
        {
            Assert.Equal(expected, AudioDeviceEnumerator.GetCommunicationProtocolFromInstancePath(instancePath));
        }

        /// <summary>
        /// Unlike the instance-path lookup, the whole string must be the ID: a full instance path
        /// carrying a known ID gives null, while a lower-case ID still matches.
        /// </summary>
        [Theory]
        [InlineData("vid_054c&pid_0fb3", COMMUNICATION_PROTOCOL.KEYBOARD_BOOTLOADER)]
        [InlineData("VID_054C&PID_0E61", COMMUNICATION_PROTOCOL.OTA)]
        [InlineData(@"HID\VID_054C&PID_0FB3\6&1&0&0000", null)]
        [InlineData("VID_054C&PID_0FFF", null)]
        public void IdLookupIsExactButIgnoresCase(string id, COMMUNICATION_PROTOCOL? expected)
        {
            Assert.Equal(expected, AudioDeviceEnumerator.GetCommunicationProtocolFromID(id));
        }

        /// <summary>
        /// Only headset IDs have a model; a mouse ID and an unknown ID both give null.
        /// </summary>
        [Theory]
        [InlineData("VID_054C&PID_0E53", MODEL_ID.GH_M2)]
        [InlineData("VID_054C&PID_0DFD", MODEL_ID.GH_H2)]
        [InlineData("VID_054C&PID_0EC3", MODEL_ID.HDX_2961)]
        [InlineData("VID_054C&PID_0FA9", MODEL_ID.HDX_2960)]
        [InlineData("VID_054C&PID_0F81", MODEL_ID.GH_IE)]
        [InlineData("VID_054C&PID_0FC0", MODEL_ID.GH_OB)]
        [InlineData("VID_054C&PID_0FAE", null)]
        [InlineData("VID_054C&PID_0FFF", null)]
        public void HeadsetIdGivesItsModel(string id, MODEL_ID? expected)
        {
            Assert.Equal(expected, AudioDeviceEnumerator.GetHeadsetModelId(id));
        }

        /// <summary>
        /// An unknown ID gives false for every feature.
        /// </summary>
        [Theory]
        // id, update, OTA, buds, mic, ASM, Discord
        [InlineData("VID_054C&PID_0E53", true, false, false, true, false, true)]
        [InlineData("VID_054C&PID_0E61", true, true, false, false, false, false)]
        [InlineData("VID_054C&PID_0DFD", false, false, false, true, true, true)]
        [InlineData("VID_054C&PID_0EC2", true, false, true, true, false, false)]
        [InlineData("VID_054C&PID_0F80", false, false, false, false, true, false)]
        [InlineData("VID_054C&PID_0FB1", true, false, false, false, false, false)]
        [InlineData("VID_054C&PID_0FFF", false, false, false, false, false, false)]
        public void IdGivesTheFeaturesOfItsModel(string id, bool update, bool ota, bool buds, bool mic, bool asm, bool discord)
        {
            Assert.Equal(update, AudioDeviceEnumerator.IsUpdateAvailable(id));
            Assert.Equal(ota, AudioDeviceEnumerator.IsOTA(id));
            Assert.Equal(buds, AudioDeviceEnumerator.IsBuds(id));
            Assert.Equal(mic, AudioDeviceEnumerator.HasMic(id));
            Assert.Equal(asm, AudioDeviceEnumerator.IsAsmNeeded(id));
            Assert.Equal(discord, AudioDeviceEnumerator.IsDiscordSupported(id));
        }

        // A composite interface ("&MI_") needs the Windows device tree to find its parent, and a
        // selected headset, mouse or keyboard is stored in the registry, so these cases use the
        // devices that have neither: the OTA headset and the bootloaders. The WM_DEVICECHANGE hook
        // that calls AddHid/RemoveHid needs WPF, so they are called by reflection.
        [Theory]
        [InlineData(@"HID\VID_054C&PID_0FB1\7&2A1B&0&0000", "mouse", COMMUNICATION_PROTOCOL.MOUSE_MOUSE_BOOTLOADER)]
        [InlineData(@"HID\VID_054C&PID_0FB2\7&2A1C&0&0000", "mouse", COMMUNICATION_PROTOCOL.MOUSE_DONGLE_BOOTLOADER)]
        [InlineData(@"HID\VID_054C&PID_0FB3\7&2A1D&0&0000", "keyboard", COMMUNICATION_PROTOCOL.KEYBOARD_BOOTLOADER)]
        [InlineData(@"HID\VID_054C&PID_0E61\7&2A1E&0&0000", "headset", COMMUNICATION_PROTOCOL.OTA)]
        public void ArrivingDeviceReachesTheEventOfItsKindAndLeavesIt(string instanceID, string kind, COMMUNICATION_PROTOCOL protocol)
        {
            // Starts with no devices known, so the one arrival below is the only event.
            var enumerator = NewInitializedEnumerator(out var events);

            Call(enumerator, "AddHid", instanceID);

            // Assert.Single fails if the arrival raised no event or more than one, such as an
            // event of another kind.
            var (arrivedKind, arrived) = Assert.Single(events);
            Assert.Equal(kind, arrivedKind);
            // Skips the four-character "HID\" prefix and takes the 17-character ID, e.g.
            // "VID_054C&PID_0FB1" from the first case.
            Assert.Equal(instanceID.Substring(4, 17), arrived.ID);
            Assert.Equal(protocol, arrived.CommunicationProtocol);
            if (kind == "headset")
            {
                // OTA is a headset in update recovery: no port, but its model for the updater.
                Assert.Null(arrived.PortName);
                // Cast to HciDeviceChangedEventArgs, because only the headset event carries a
                // model.
                Assert.Equal(MODEL_ID.GH_M2, ((HciDeviceChangedEventArgs)arrived).ModelId);
            }
            else
            {
                // Mice and keyboards are opened by their instance path, so it is passed on as the
                // port name.
                Assert.Equal(instanceID, arrived.PortName);
            }

            // Cleared so that the removal is checked on its own.
            events.Clear();
            Call(enumerator, "RemoveHid", instanceID);

            var (leftKind, left) = Assert.Single(events);
            Assert.Equal(kind, leftKind);
            // A null ID in the leaving event is what says the device of that kind is gone.
            Assert.Null(left.ID);
        }

        /// <summary>
        /// Two devices of the same kind can be present while only one is reported.
        /// </summary>
        [Fact]
        public void LatestMouseTakesTheTabAndTheEarlierOneComesBackWhenItLeaves()
        {
            const string mouse = @"HID\VID_054C&PID_0FB1\7&2A21&0&0000";
            const string dongle = @"HID\VID_054C&PID_0FB2\7&2A22&0&0000";
            var enumerator = NewInitializedEnumerator(out var events);
            Call(enumerator, "AddHid", mouse);
            // Only the events of the second arrival are checked.
            events.Clear();

            Call(enumerator, "AddHid", dongle);

            // The second mouse device first raises an event with no port, which clears the earlier
            // one, and then one with its own port.
            Assert.Equal(new string[] { null, dongle }, events.ConvertAll(e => e.Item2.PortName));
            events.Clear();
            Call(enumerator, "RemoveHid", dongle);

            // Removing the latest device clears it the same way and then reports the earlier mouse
            // again.
            Assert.Equal(new string[] { null, mouse }, events.ConvertAll(e => e.Item2.PortName));
        }

        /// <summary>
        /// A product ID outside the table, and a known product ID under another vendor ID, both
        /// give no event.
        /// </summary>
        [Theory]
        [InlineData(@"HID\VID_054C&PID_0FFF\7&2A1F&0&0000")]
        [InlineData(@"HID\VID_046D&PID_0FB1\7&2A20&0&0000")]
        public void UnknownDeviceRaisesNothing(string instanceID)
        {
            var enumerator = NewInitializedEnumerator(out var events);

            Call(enumerator, "AddHid", instanceID);

            Assert.Empty(events);
        }

        /// <summary>
        /// The state RegisterDeviceNotification leaves after its first scan of no device.
        /// </summary>
        private static AudioDeviceEnumerator NewInitializedEnumerator(out List<(string, UsbDeviceChangedEventArgs)> events)
        {
            var enumerator = new AudioDeviceEnumerator();
            // Sets the private flag directly; the object is otherwise left as the constructor made
            // it.
            typeof(AudioDeviceEnumerator).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(enumerator, true);
            var raised = new List<(string, UsbDeviceChangedEventArgs)>();
            // Each handler tags its event with a kind, so one list keeps the order across all
            // three events.
            enumerator.HciDeviceChanged += (s, e) => raised.Add(("headset", e));
            enumerator.MouseDeviceChanged += (s, e) => raised.Add(("mouse", e));
            enumerator.KeyboardDeviceChanged += (s, e) => raised.Add(("keyboard", e));
            events = raised;
            return enumerator;
        }

        private static void Call(AudioDeviceEnumerator enumerator, string method, string instanceID)
        {
            // Both handlers are private instance methods taking one instance ID; an exception they
            // throw reaches the test wrapped in TargetInvocationException.
            typeof(AudioDeviceEnumerator).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(enumerator, new object[] { instanceID });
        }
    }
}
