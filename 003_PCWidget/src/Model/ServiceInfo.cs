namespace PCWidget.Model
{
    /// <summary>
    /// Device details attached to a usage-log record. Every member is a string, so Clone yields a
    /// fully independent copy for the record to hold.
    /// </summary>
    public class ServiceInfo : ICloneable
    {
        /// <summary>
        /// Product color
        /// </summary>
        public string targetDeviceColor { get; set; }

        /// <summary>
        /// Product Name 
        /// </summary>
        public string targetDeviceModelName { get; set; }

        /// <summary>
        /// Version Information
        /// </summary>
        public string targetDeviceSoftwareVersion { get; set; }

        /// <summary>
        /// Destination Information
        /// </summary>
        public string targetDeviceDestinationCode { get; set; }

        /// <summary>
        /// Serial Number
        /// </summary>
        public string targetDeviceSerialNo { get; set; }

        /// <summary>
        /// [Headset]Serial Number(Left)
        /// </summary>
        public string targetDeviceSerialNoLeft { get; set; }

        /// <summary>
        /// [Headset]Serial Number(Right)
        /// </summary>
        public string targetDeviceSerialNoRight { get; set; }

        /// <summary>
        /// [Headset]Serial Number(Dongle)
        /// </summary>
        public string targetDeviceSerialNoDongle { get; set; }

        /// <summary>
        /// [Headset]Product color(Left)
        /// </summary>
        public string targetDeviceColorLeft { get; set; }

        /// <summary>
        /// [Headset]Product color(Right)
        /// </summary>
        public string targetDeviceColorRight { get; set; }

        /// <summary>
        /// [Headset]Multi Language
        /// </summary>
        public string targetDeviceMultiLanguage { get; set; }

        /// <summary>
        /// Shallow copy is enough here because every field is an immutable string; adding a mutable
        /// reference field would make copies share it.
        /// </summary>
        public object Clone()
        {
            return base.MemberwiseClone();
        }

    }
}
