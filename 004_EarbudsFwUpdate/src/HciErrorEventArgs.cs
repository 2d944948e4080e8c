/*
 * Event arguments that carry a RESULT, set by the constructor and replaceable through the public
 * Result property.
 */
using System;

namespace EarbudsFwUpdate
{
    /// <summary>
    /// HciErrorEventArgs
    /// </summary>
    internal class HciErrorEventArgs : EventArgs
    {
        /// <summary>
        /// RESULT
        /// </summary>
        public RESULT Result { get; set; }

        public HciErrorEventArgs(RESULT result)
        {
            this.Result = result;
        }
    }
}
