/*
 * Base for the monitor page view models. It holds the main view model, the monitor communication
 * object and a monitor parameter collection for derived pages, and it defines the result codes of
 * SetGrayoutItem. SetGrayoutItem takes a VCP code, a field by reference, a new value and an
 * optional force flag. Its propertyName is filled in by CallerMemberName with the calling member's
 * name unless the caller passes one.
 */
using PCWidget.Communication;
using PCWidget.Model;
using PCWidget.Utility;
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace PCWidget.ViewModel
{
    public abstract class MonitorViewModelBase : ViewModelBase
    {
        protected MainViewModel mainViewModel;
        protected MonitorCommunication monitorCommunication;
        protected MonitorParamCollection monitorParamCollection;
        /// <summary>
        /// Get-only with no initializer shown, so it keeps its default of false unless it is
        /// assigned during construction.
        /// </summary>
        protected bool IsIndexValid { get; }

        #region Enum
        /// <summary>
        /// 設定値変更メソッド戻り値
        /// </summary>
        protected enum SetGrayoutReturnParam
        {
            /// <summary>
            /// グレーアウトしていたので、変更しない
            /// </summary>
            Grayout = 0,

            /// <summary>
            /// 設定値を変更する
            /// </summary>
            ChangeValue,

            /// <summary>
            /// グレーアウトしていない、引数の設定値と一緒なので、閉じる
            /// </summary>
            NotChangeValue,

            /// <summary>
            /// 通信エラー
            /// </summary>
            CommunicationError
        }
        /// <summary>
        /// Private nested enum, so only code inside this class can use it.
        /// </summary>
        enum RightPaneGrayoutIs
        {
            Available, 
            NotAvailable
        }
        enum GetResultParam
        {
            Grayout,
            NotGrayout,          
            CommunicationError
        }

        #endregion

        #region Constructor
        protected MonitorViewModelBase(
            MainViewModel viewModel, MonitorCommunication monitorCommunication) { }


        #endregion

        #region Mehod
        /// <summary>
        /// CommandでListItemを変更するメソッド.
        /// </summary>
        protected SetGrayoutReturnParam SetGrayoutItem(
            VCP_CODE vcpCode,
            ref uint field,
            uint newValue,
            bool isForce = false,
            [CallerMemberName] string propertyName = null) {
            // Returns Grayout for every input without writing to field.
            return SetGrayoutReturnParam.Grayout;
        }
        #endregion
    }

}
