/*
 * Tests how DiscordCommunication hands stacked devices on to its client. A writer claims the stack
 * by waiting on stackChanging and resetting it, adds devices, and releases the stack with Set.
 * Only then do the devices reach the client, in the order they were added. When the constructor's
 * second argument is false, the devices also wait until networkResetEvent is set.
 */
using System.Linq;
using DiscordClient;
using PCWidget.Communication;
using Xunit;

namespace PCWidget.Tests.PcwMain
{
    public class DiscordCommunicationTests
    {
        private const int WAIT_MSEC = 5000;

        /// <summary>
        /// Writes two devices the way MainViewModel.AddDiscordDevice does: the stack is claimed,
        /// filled and released.
        /// </summary>
        private static void StackTwoDevices(DiscordCommunication discord)
        {
            // WaitOne blocks until the stack is free, and Reset claims it. The devices are held
            // back until the caller calls Set again.
            discord.stackChanging.WaitOne();
            discord.stackChanging.Reset();
            discord.AddStackDevice(DiscordCommunication.DeviceTypeOutput, "{0.0.0.00000000}.{out}", null, null, "Headset", null);
            discord.AddStackDevice(DiscordCommunication.DeviceTypeInput, "{0.0.1.00000000}.{in}", null, null, "Headset", null);
        }

        [Fact]
        public void TwoStackedDevicesAreHandedOnWhenTheWriterIsDone()
        {
            var client = new ClientConnection();
            var discord = new DiscordCommunication(client, true);

            StackTwoDevices(discord);
            // While the stack is still claimed, the client sees no change within 300 ms.
            Assert.False(client.DevicesChanged.WaitOne(300));
            discord.stackChanging.Set();

            Assert.True(SpinWait(() => client.CertifiedDevices.Count == 2));
            Assert.Equal(
                new[] { (DiscordCommunication.DeviceTypeOutput, "{0.0.0.00000000}.{out}"), (DiscordCommunication.DeviceTypeInput, "{0.0.1.00000000}.{in}") },
                client.CertifiedDevices.Select(x => (x.Type, x.Id)));
            Assert.All(client.CertifiedDevices, x => Assert.Equal("Headset", x.ModelName));
        }

        [Fact]
        public void DevicesWaitForTheNetwork()
        {
            var client = new ClientConnection();
            var discord = new DiscordCommunication(client, false);

            StackTwoDevices(discord);
            discord.stackChanging.Set();
            Assert.False(client.DevicesChanged.WaitOne(300));

            discord.networkResetEvent.Set();
            Assert.True(SpinWait(() => client.CertifiedDevices.Count == 2));
        }

        private static bool SpinWait(System.Func<bool> condition)
        {
            // Polls the condition for at most WAIT_MSEC (5 s) and returns false if it never became
            // true.
            return System.Threading.SpinWait.SpinUntil(condition, WAIT_MSEC);
        }
    }
}
