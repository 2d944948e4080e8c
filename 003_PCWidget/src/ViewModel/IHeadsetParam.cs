/*
 * Converts a whole parameter block to and from bytes for each MODEL_ID.
 */
namespace PCWidget.ViewModel
{
    public interface IHeadsetParam
    {
        byte[] GetParam(MODEL_ID model);
        void SetParam(byte[] param, MODEL_ID model);
    }
}
