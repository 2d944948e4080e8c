/*
 * Extends HciCommunication with state for an enumeration run: a DispatcherTimer, a flag, a retry
 * count and a nullable event id. It also holds a private byte enum of boot-mode request and reply
 * codes.
 */
using LOG = PCWidget.Utility.LogWrapper;

using System.Windows.Threading;

#pragma warning disable CS0169

namespace PCWidget.ViewModel
{
    internal class PcWidgetCommunication : HciCommunication
    {
        #region Fields
        private enum DATA_TYPE : byte
        {
            GET_BOOTMODE_REQUEST = 0x80,
            /// <summary>
            /// The reply code is the request code with bit 0x40 added: 0x80 | 0x40 = 0xC0.
            /// </summary>
            GET_BOOTMODE_REPLY = 0xC0,
        }
        public DispatcherTimer timer = null;
        public bool isEnumeration = false;
        public int sendRetryNum = 0;
        public EVENT_ID? enumerationEventId = null;
        #endregion
        
        public PcWidgetCommunication()
        {

        }
        
        public RESULT SendSelecttedCommand(EVENT_TYPE eventType, EVENT_ID eventId)
        {
            return RESULT.SUCCESS;
        }
        
        public void StartEnumeration()
        {

        }
        
        protected override void OnHciDataReceived(HciPacketBase packet)
        {

        }
    }
}
