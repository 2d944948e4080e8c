/*
 * Status item keys for three device kinds, each enum numbered implicitly from 0 in declaration
 * order.
 */
namespace PCWidget.Model
{
    public enum MdrStatusItem
    {
        BatteryStatus,
        BtStatus,
        softwareVersion,
        fwUpdate,
        batteryStatusLeft,
        batteryStatusRight,
        batteryStatusCase,
        esa,
        fittingComparison,
        fittingResultLeft,
        fittingResultRight,
        bestEarpieceSeriesLeft,
        bestEarpieceSeriesRight,
        bestEarpieceSizeLeft,
        bestEarpieceSizeRight,
        micAttachStatus,
    };

    /// <summary>
    /// Numbers are per enum: softwareVersion and fwUpdate are 0 and 1 here but 2 and 3 in
    /// MdrStatusItem.
    /// </summary>
    public enum KeyboardStatusItem
    {
        softwareVersion, 
        fwUpdate,
    }

    public enum MouseStatusItem
    {
        mouseConnectionStatus,
        batteryStatus,
        softwareVersionMouse,
        softwareVersionDongle,
        fwUpdateMouse,
        fwUpdateDongle,
    }
}
