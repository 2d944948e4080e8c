/*
 * A plain settings holder: a brightness byte, an eight-step wait table summing to 8880 ms, and a
 * repeat count of 8.
 */
namespace PCWidget.ViewModel
{
    public class MonitorFlash
    {
        public byte brightness = 0;
        public int waitMsecBeforeStart = 0;
        public int[] waitMsec =
        {
            440, 560, 440, 2000, 440, 560, 440, 4000
        };
        public int repeatsNum = 8;
        public int waitMsecInreval = 2000;
    }
}
