/*
 * Backs three result dialogs: one asks the user to confirm measurement data and two report that a
 * run has finished. Each finish dialog has a Loaded command that reads ExParam as a bool to pick
 * its message. Every dialog has a button command that takes a DialogCallbackParam, stores it in
 * CallbackParam, sets Result from it and sets CloseWindow to true. Result, CallbackParam,
 * CloseWindow and ExParam are inherited from the base class.
 */
using PCWidget.Communication;
using PCWidget.Properties;
using PCWidget.Utility;
using System.Windows.Controls;

namespace PCWidget.ViewModel
{
    internal class ImpressDialogsViewModel : EsaAndImpressDialogsViewModelBase
    {
        #region 管理人数測定データ確認ダイアログ
        /// <summary>
        /// The command is created on first read and cached in this field, so repeated binding reads
        /// get the same RelayCommand instance.
        /// </summary>
        private RelayCommand? impressDataConfirmationButtonCommand;
        public RelayCommand ImpressDataConfirmationButtonCommand
        {
            get
            {
                return impressDataConfirmationButtonCommand ?? (impressDataConfirmationButtonCommand = new RelayCommand((o) =>
                {
                    // Only a DialogCallbackParam argument is handled. Anything else, including
                    // null, does nothing, and the window is not marked for closing.
                    if (o is DialogCallbackParam dialogResult)
                    {
                        // Result is true only for Yes. Any other value still closes the dialog,
                        // with Result false.
                        this.Result = dialogResult == DialogCallbackParam.Yes;
                        this.CallbackParam = dialogResult;
                        this.CloseWindow = true;
                    }
                }));
            }
        }
        #endregion 管理人数測定データ確認ダイアログ

        #region 管理人数計測完了ダイアログ
        /// <summary>
        /// Starts empty and stays empty until the Loaded command finds a bool in ExParam.
        /// </summary>
        private string impressCompletedText = "";
        public string ImpressCompletedText
        {
            get => impressCompletedText;
            set => SetProperty(ref impressCompletedText, value);
        }
        private RelayCommand? impressCompletedLoaded = null;
        public RelayCommand ImpressCompletedLoaded
        {
            get
            {
                return impressCompletedLoaded ?? (impressCompletedLoaded = new RelayCommand(_ =>
                {
                    // A non-bool ExParam, such as null, leaves the text unchanged. true selects
                    // the OK message and false selects the NG message.
                    if (ExParam is bool b)
                    {
                        ImpressCompletedText = b ? StringResources.STR_IMPRESS_ESA_COMPLETE_OK : StringResources.STR_IMPRESS_ESA_COMPLETE_NG;
                    }
                }));
            }
        }

        private RelayCommand? impressCompletedButtonCommand = null;
        public RelayCommand ImpressCompletedButtonCommand
        {
            get
            {
                return impressCompletedButtonCommand ?? (impressCompletedButtonCommand = new RelayCommand((o) =>
                {
                    if (o is DialogCallbackParam dialogResult)
                    {
                        // This dialog treats OK, not Yes, as success, so a Yes value would give
                        // Result false.
                        Result = dialogResult == DialogCallbackParam.OK;
                        CallbackParam = dialogResult;
                        CloseWindow = true;
                    }
                }));
            }
        }

        #endregion 管理人数計測完了ダイアログ

        #region 管理人数計測完了ダイアログ
        private string impressMeasurementCompletedText = "";
        public string ImpressMeasurementCompletedText
        {
            get => impressMeasurementCompletedText;
            set => SetProperty(ref impressMeasurementCompletedText, value);
        }
        private RelayCommand? impressMeasurementCompletedLoaded = null;
        public RelayCommand ImpressMeasurementCompletedLoaded
        {
            get
            {
                return impressMeasurementCompletedLoaded ?? (impressMeasurementCompletedLoaded = new RelayCommand(_ =>
                {
                    // Uses the same pattern as the dialog above, but true selects the complete
                    // message and false selects the error message.
                    if (ExParam is bool b)
                    {
                        ImpressMeasurementCompletedText = b ? StringResources.STR_IMPRESS_MEASUREMENT_COMPLETE : StringResources.STR_IMPRESS_MEASUREMENT_ERROR;
                    }
                }));
            }
        }
        private RelayCommand? impressMeasurementCompletedCommand = null;
        public RelayCommand ImpressMeasurementCompletedCommand
        {
            get
            {
                return impressMeasurementCompletedCommand ?? (impressMeasurementCompletedCommand = new RelayCommand((o) =>
                {
                    if (o is DialogCallbackParam dialogResult)
                    {
                        Result = dialogResult == DialogCallbackParam.OK;
                        CallbackParam = dialogResult;
                        CloseWindow = true;
                    }
                }));
            }
        }
        #endregion 管理人数計測完了ダイアログ
    }
}
