namespace PCWidget.Model
{
    //--- for HCP/AdditionalData_MdrStatus START ---
    public enum MdrStatusItem
    {
        /// <summary>
        /// Indexes 0 to 3 counted from BatteryStatus. Inserting a member shifts the later values.
        /// </summary>
        BatteryStatus = 0b0000,
        BtStatus = BatteryStatus + 1,
        softwareVersion = BatteryStatus + 2,
        fwUpdate = BatteryStatus + 3,
    };
    //--- for HCP/AdditionalData_MdrStatus END ---
}
