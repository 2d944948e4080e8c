/*
 * A shared contract letting each headset parameter block export itself to bytes and load from
 * bytes.
 */
namespace PCWidget.ViewModel
{
    public interface IHeadsetParam
    {
        byte[] GetParam();
        void SetParam(byte[] param);
    }
}
