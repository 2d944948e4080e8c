/*
 * Carries a keyboard profile through an event. The parameterless constructor leaves CurrentProfile
 * unset, so handlers may see null.
 */
using PCWidget.Model;
using System;

namespace PCWidget.ViewModel
{
    internal class KeySettingProfileUpdateEventArgs : EventArgs
    {
        #region CALLING
        #region Method
        /// <summary>
        /// 初期化
        /// </summary>
        public KeySettingProfileUpdateEventArgs() { }
        /// <summary>
        /// 初期化
        /// </summary>
        public KeySettingProfileUpdateEventArgs(KeyboardProfile profile)
        {
            // Stores the given reference without checking it, so a null argument is kept as is.
            CurrentProfile = profile;
        }
        #endregion Method
        #region PropertySetAccessor
        /// <summary>
        /// 現在のプロファイル情報
        /// </summary>
        internal KeyboardProfile CurrentProfile { get; set; }
        #endregion
        #endregion CALLING
    }
}
