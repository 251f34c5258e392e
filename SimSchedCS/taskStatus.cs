using System.Runtime.InteropServices;

namespace SimSchedCS
{
	/// <summary>
	/// Summary description for taskStatus.
	/// </summary>


	//Definition of data structures used in communication to the dll
	// API taskStatus, see Assembly_lib Reference manual
	[StructLayout(LayoutKind.Sequential)]
	public struct taskStatus
	{
		/// <summary>
		/// The fields are filled in place by the native side, so their order and int size must
		/// match the native structure.
		/// </summary>
		public int status;
		public int wcet_overrun, deadline_overrun, task_overrun;
		public int wcet, acet, wcrt, acrt;
	};

}
