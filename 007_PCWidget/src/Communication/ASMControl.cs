/*
 * Holds a decibel level range, step size, current level and mute flag.
 */
namespace PCWidget.Communication
{
	public partial class ASMControl
	{
		public float fMinLevelDB;
		public float fMaxLevelDB;
		public float fStepping;

		public float fLevelDB;
		public bool bMute;

		int handle;
	}
}
