/*
 * Opens the base port wrapper on a new HciHidDevice, so port traffic travels as HID reports.
 */
namespace EarbudsFwUpdate
{
    /// <summary>
    /// シリアルポートを操作するクラス
    /// </summary>
    class HciSerialPortWrapper : SerialPortWrapperBase
    {
        #region publicメソッド
        public override void Open()
        {
            Open(new HciHidDevice());
        }
        #endregion
    }
}
