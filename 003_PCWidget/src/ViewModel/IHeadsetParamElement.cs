/*
 * Element-level form: GetParam writes into the caller's list, and SetParam reads from a
 * ByteReader.
 */
using System.Collections.Generic;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    public interface IHeadsetParamElement
    {
        void GetParam(List<byte> param, MODEL_ID model);
        void SetParam(ByteReader reader, MODEL_ID model);
    }
}
