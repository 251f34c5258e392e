using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace DrasaBex.JalneVio
{
	/// <summary>
	/// Pack = 1 removes padding so field offsets match the native layout byte for byte; reordering
	/// or retyping any field shifts every later offset.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	struct IoData
	{
		int iArea;
		int size;
		bool inUse;
		char ackEnabled;
		int hEvent;
		uint[] connectedThreadsId;      // the id of the calling thread, PC
		bool faultInjectionRelayInUse; // true if any signal is set to fault injection relay
		byte probeActive;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct IoInfo  // must be the same as ioPortInfo in ccSimDefines.h
	{
		/// <summary>
		/// Marshalled as an inline 100-character buffer; longer names are truncated to fit.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
		public string name;
		public int size;
		/// <summary>
		/// Default bool marshalling is a 4-byte Win32 BOOL, not one byte.
		/// </summary>
		public bool inUse;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	struct signalLog
	{
		int indexValues;     // Used in CCSim, even though indexValues and indexTimeStamps are the same
		int indexTimeStamps;        // Not used in CCSim because indexValues and indexTimeStamps are the same
		int size;                   // The size of the logOfChanges buffer in bytes, not including "ModuleCount" or "number of singal changes"
		/// <summary>
		/// A byte, not bool, so it occupies one byte in the packed layout.
		/// </summary>
		byte probeActive;		// True: this signal is used by DataStream
		byte rdPtr;		// Used by DataStream
		byte wrPtr;		// Used by DataStream
		int triggerValue;	// Used by DataStream
	};
}
