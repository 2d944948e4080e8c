/*
 * Tracks a single calibration-finished flag behind the button status interface. The flag is the
 * current value and false is the default. The button counts as changed exactly when the flag is
 * set, and it never reports unsaved data or invalid input.
 */
namespace PCWidget.ViewModel
{
    public class KeyboardCalibrationButtonStatusManagemant : IKeyboardMouseButtonStatus
    {
        public bool IsCalibrationFinish;

        public KeyboardCalibrationButtonStatusManagemant(bool isCalibrationFinish)
        {
            IsCalibrationFinish = isCalibrationFinish;
        }

        public object GetCurrentParam(object target = null)
        {
            return IsCalibrationFinish;
        }

        public object GetDefaultParam(object target = null)
        {
            return false;
        }

        public bool GetIsChanged()
        {
            return IsCalibrationFinish;
        }

        public bool GetIsUnsaved()
        {
            return false;
        }

        public bool GetIsValidParam()
        {
            return true;
        }

        /// <summary>
        /// Accepts only a bool; any other value, including null, leaves the flag unchanged.
        /// </summary>
        public void SetCurrentParam(object source, object exParam = null)
        {
            if (source is bool status)
            {
                IsCalibrationFinish = status;
            }
            else
            {
                return;
            }
        }

        public void SetParam(IKeyboardMouseButtonStatus source)
        {
            if (source is KeyboardCalibrationButtonStatusManagemant sourceMgr)
            {
                IsCalibrationFinish = sourceMgr.IsCalibrationFinish;
            }
        }

        /// <summary>
        /// Default and saved values are not stored for calibration, so these methods do nothing.
        /// </summary>
        public void SetCurrentParamFromDefault(object exParam = null) { }
        public void SetCurrentParamFromSaved(object exParam = null) { }
        public void SetDefaultParam(object source, object exParam = null) { }
        public void SetSavedParam(object source, object exParam = null) { }
        public void SetSavedParamFromCurrent(object exParam = null) { }
    }
}
