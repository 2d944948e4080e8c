/*
 * Status manager for one rapid-trigger point that splits its checks. The enabled flag decides
 * GetIsChanged, the distance decides the value-level checks, and the unsaved check comes from the
 * base.
 */
using static PCWidget.Communication.KeyboardParam;

namespace PCWidget.ViewModel
{
    public class KeyboardRapidTriggerStatusManagement : KeyboardMouseButtonStatusManagement<KeyRapidTriggerMakeBreakPointElementValue>
    {
        public KeyboardRapidTriggerStatusManagement(KeyRapidTriggerMakeBreakPointElementValue defaultParam, KeyRapidTriggerMakeBreakPointElementValue savedParam, KeyRapidTriggerMakeBreakPointElementValue currentParam) :
            base(defaultParam, savedParam, currentParam)
        {
        }

        /// <summary>
        /// Compares only Enabled against the default, so a distance edit alone does not count as
        /// changed here.
        /// </summary>
        public override bool GetIsChanged()
        {
            return DefaultParam.Enabled != CurrentParam.Enabled;
        }

        public bool GetIsValueChanged()
        {
            return DefaultParam.Distance != CurrentParam.Distance;
        }

        public bool GetIsValueUnsaved()
        {
            return SavedParam.Distance != CurrentParam.Distance;
        }
    }
}
