/*
 * Opens the next page in an external browser whenever a callback is assigned through this attached
 * property. It then hands the resulting HTTP status code, which may be null, to that callback,
 * unless the user login was cancelled in the meantime.
 */
using PCWidget.Communication;
using System;
using System.Net;
using System.Windows;

namespace PCWidget.View
{
    /**
    * Class:  HRTFWebView2Behavior
    * Description: Converting Action<HttpStatusCode?> Callback to the next page's finished event.
    */
    public static class HRTFWebView2Behavior
    {
        public static readonly DependencyProperty CallbackProperty =
            DependencyProperty.RegisterAttached(
                "Callback",
                typeof(Action<HttpStatusCode?>),
                typeof(HRTFWebView2Behavior),
                new PropertyMetadata(null, OnCallbackChanged));

        public static Action<HttpStatusCode?> GetCallback(DependencyObject d)
        {
            return (Action<HttpStatusCode?>)d.GetValue(CallbackProperty);
        }

        public static void SetCallback(DependencyObject d, Action<HttpStatusCode?> value)
        {
            d.SetValue(CallbackProperty, value);
        }

        /// <summary>
        /// This runs only when the property value changes, so assigning the same delegate again
        /// does not start a new navigation. Clearing the property to null does nothing.
        /// </summary>
        private static async void OnCallbackChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var callback = GetCallback(d);
            if (callback == null)
            {
                return;
            }

            var result = await HrtfCommunicationAPI.Current.GotoNextPageInExternalBrowserAsync();

            // Checked after the await, so a cancellation during the browser step suppresses the
            // callback.
            if (HrtfCommunicationAPI.Current.GetCancelUserLogin() == false)
            {
                callback.Invoke(result);
            }
        }
    }
}
