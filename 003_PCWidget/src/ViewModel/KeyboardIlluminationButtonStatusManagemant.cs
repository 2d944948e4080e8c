/*
 * Holds default, saved and current colour values for a lighting key, and can refresh all three
 * from another manager of the same type.
 */
using static PCWidget.Communication.KeyboardParam;
using PCWidget.Utility;

namespace PCWidget.ViewModel
{
    public class KeyboardIlluminationButtonStatusManagemant : KeyboardMouseButtonStatusManagement<RGBElement>
    {
        public KeyboardIlluminationButtonStatusManagemant(RGBElement defaultParam, RGBElement savedParam, RGBElement currentParam) :
            base(defaultParam, savedParam, currentParam)
        {
        }

        /// <summary>
        /// The current colour is updated in place on the existing object. Saved and default go
        /// through the helper below, which may supply a new object when one is missing. A source of
        /// another type changes nothing.
        /// </summary>
        public override void SetParam(IKeyboardMouseButtonStatus source)
        {
            if (source is KeyboardIlluminationButtonStatusManagemant sourceMgr)
            {
                CurrentParam.SetParam(sourceMgr.CurrentParam);
                SavedParam = SetParam(sourceMgr.SavedParam, SavedParam);
                DefaultParam = SetParam(sourceMgr.DefaultParam, DefaultParam);
            }
        }

        /// <summary>
        /// When dest exists it is updated in place from source, or from DEFAULT_RGB when source is
        /// null. When dest is null the result is a DeepCopy of source, or of DEFAULT_RGB if source
        /// is also null, so the result is never null.
        /// </summary>
        private static RGBElement SetParam(RGBElement source, RGBElement dest)
        {
            if (dest != null)
            {
                if (source != null)
                {
                    dest.SetParam(source);
                }
                else
                {
                    dest.SetParam(RGBElement.DEFAULT_RGB);
                }
            }
            else
            {
                if (source != null)
                {
                    dest = source.DeepCopy();
                }
                else
                {
                    dest = RGBElement.DEFAULT_RGB.DeepCopy();
                }
            }
            return dest;
        }
    }
}
