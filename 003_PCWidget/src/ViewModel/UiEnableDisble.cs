/*
 * Holds two caller-supplied callbacks, each taking a string, for enabling and disabling UI, set
 * once at construction.
 */
using System;

namespace PCWidget.ViewModel
{
    public class UiEnableDisble
    {
        public Action<string> UiEnable { get; }
        public Action<string> UiDisable { get; }

        /// <summary>
        /// Stores both delegates as given without null checks, so calling an absent one throws.
        /// </summary>
        public UiEnableDisble(Action<string> enable, Action<string> disable)
        {
            UiEnable = enable;
            UiDisable = disable;
        }
    }
}
