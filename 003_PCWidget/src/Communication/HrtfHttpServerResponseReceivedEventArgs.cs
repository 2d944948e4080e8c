/*
 * Event data for an incoming HTTP request, wrapping its HttpListenerContext together with an
 * IsHandled flag. The flag starts false and a handler sets it to mark the request as dealt with.
 */
using System;
using System.Net;

namespace PCWidget.Communication
{
    public class HrtfHttpServerResponseReceivedEventArgs : EventArgs
    {
        public HttpListenerContext Context { get; init; }
        public bool IsHandled { get; set; }

        public HrtfHttpServerResponseReceivedEventArgs(HttpListenerContext context)
        {
            Context = context;
            IsHandled = false;
        }
    }
}
