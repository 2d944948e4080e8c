using System;

namespace EarbudsFwUpdate
{
    /// <summary>
    /// HciDataEventArgs
    /// </summary>
    internal class HciDataEventArgs : EventArgs
    {
        /// <summary>
        /// HciPacketBase
        /// </summary>
        public HciPacketBase Packet { get; set; }

        /// <summary>
        /// HciDataEventArgs
        /// </summary>
        /// <param name="packet">HciPacketBase</param>
        public HciDataEventArgs(HciPacketBase packet) { this.Packet = packet; }
    }
}
