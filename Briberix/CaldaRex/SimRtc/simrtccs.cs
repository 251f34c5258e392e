/*
 * Wraps a native simulated real-time-clock library behind static methods that log and report
 * failures instead of throwing. RtcConnect obtains an RTCHandle, and every later call passes that
 * handle's Value to the matching native entry point. Dates cross the boundary in a SYSTEMTIME
 * struct that holds a two-digit year. Each wrapper catches DLL-loading, entry-point and any other
 * exceptions, writes them to the console, shows a warning box and then returns a failure value
 * (null or false). RtcConnect must run first, since the other calls need its handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace Briberix.CaldaRex
{
	/// <summary>
	/// Summary description for RTCHandle.
	/// </summary>
	public class RTCHandle
	{
		/// <summary>
		/// The connection number handed to the native calls; the parameterless constructor stores
		/// -1.
		/// </summary>
		int val;
		public RTCHandle()
		{
			val = -1;
		}
		/// <summary>
		/// Values below -1 are raised to -1, so -5 becomes -1, while 0 and positive numbers are
		/// kept as given.
		/// </summary>
		public RTCHandle(int inVal)
		{
			val = Math.Max(-1, inVal);
		}
		/// <summary>
		/// Read-only, so a handle's number cannot change after construction.
		/// </summary>
		public int Value
		{
			get{return val;}
		}
	} // class RTCHandle

	//--- DLL Call ----
	/// <summary>
	/// Summary description for SimRtc.
	/// </summary>
	public static class SimRtc
	{
		//--------------------
		// DLL used functions
		//--------------------
		[DllImport("SimRtcDLL",CallingConvention=CallingConvention.StdCall)] 
		private static extern long RtcConnectDLL(string name);

		[DllImport("SimRtcDLL",CallingConvention=CallingConvention.StdCall)] 
		private static extern bool RtcSetGranularityDLL(byte ms);
	
		[DllImport("SimRtcDLL",CallingConvention=CallingConvention.StdCall)] 
		private static extern bool RtcSetTimeFactorDLL(int hRtc, double factor);

		[DllImport("SimRtcDLL",CallingConvention=CallingConvention.StdCall)] 
		private static extern bool RtcGetTimeDLL(int hRtc, ref SYSTEMTIME time);

		[DllImport("SimRtcDLL",CallingConvention=CallingConvention.StdCall)] 
		private static extern bool RtcSetTimeDLL(int hRtc, ref SYSTEMTIME time, int type);

		/// <summary>
		/// The delegate p is turned into a native function pointer; the caller must keep a
		/// reference to it for as long as the native side may call it, because the pointer alone
		/// does not keep the delegate alive.
		/// </summary>
		[DllImport("SimRtcDLL",CallingConvention=CallingConvention.StdCall)] 
		private static extern bool RtcStartTimerDLL(int hRtc,
			ref UInt32 ms,
			pTimeOutFunction p,
			IntPtr arg);

		[DllImport("SimRtcDLL",CallingConvention=CallingConvention.StdCall)] 
		private static extern bool RtcStopTimerDLL(int hRtc);

		[DllImport("SimRtcDLL",CallingConvention=CallingConvention.StdCall)] 
		private static extern bool RtcTimeTimerDLL(int hRtc,
			ref UInt32 ms);

		[DllImport("SimRtcDLL",CallingConvention=CallingConvention.StdCall)] 
		private static extern bool RtcTimeoutTimerDLL(int hRtc,
			ref int timeout);

		[DllImport("SimRtcDLL",CallingConvention=CallingConvention.StdCall)] 
		private static extern bool RtcResetTimerDLL(int hRtc);

		//-------------
		// C# methods
		//-------------
		public static RTCHandle RtcConnect(string name)
		{
			// The long result is narrowed to int and then clamped by RTCHandle, so a negative
			// native return still yields a handle whose Value is -1; null comes only from a caught
			// exception.
			try{ return new RTCHandle((int) RtcConnectDLL(name)); }
			catch(DllNotFoundException e) 
			{ 
				// Catches run from most to least specific, and each one falls through to the
				// shared failure report below, so the user sees two message boxes per failure.
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Dll not found!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(EntryPointNotFoundException e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!",
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(Exception e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}	
			// Reached only after an exception was caught; the null returned here makes any later
			// wrapper that reads hRtc.Value land in its general catch and return false.
			System.Console.WriteLine("Unable to perform RtcConnect!");
			MessageBox.Show("Unable to perform RtcConnect!", 
				"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return null;
		}
		
		/// <summary>
		/// Takes no handle, and the byte parameter limits ms to the range 0 to 255.
		/// </summary>
		public static bool RtcSetGranularity(byte ms)
		{
			try{ return RtcSetGranularityDLL(ms);}
			catch(DllNotFoundException e) 
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Dll not found!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(EntryPointNotFoundException e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!",
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(Exception e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}	
			System.Console.WriteLine("Unable to perform RtcSetGranularity!");
			MessageBox.Show("Unable to perform RtcSetGranularity!", 
				"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

		public static bool RtcSetTimeFactor(RTCHandle hRtc, double factor)
		{
			// hRtc.Value is read inside the try, so a null handle raises NullReferenceException,
			// which the general catch turns into a false result.
			try{ return RtcSetTimeFactorDLL(hRtc.Value,factor);}
			catch(DllNotFoundException e) 
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Dll not found!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(EntryPointNotFoundException e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!",
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(Exception e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}	
			System.Console.WriteLine("Unable to perform RtcSetTimeDelayFactor!\n");
			MessageBox.Show("Unable to perform RtcSetTimeDelayFactor!", 
				"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

		public static bool RtcGetTime(RTCHandle hRtc, ref DateTime time)
		{
			// Starts with every field at zero; the native call fills it through the ref argument.
			SYSTEMTIME t = new SYSTEMTIME();
			try{
				// If the native call returns false, control leaves the try without changing time
				// and goes on to the failure messages, so false then comes with no exception.
				if(RtcGetTimeDLL(hRtc.Value,ref t))
				{ // translate from SYSTEMTIME to DateTime
					// The native side holds a two-digit year, so 2000 is added back, e.g. wYear 24
					// gives 2024; wDayOfWeek and wMilliseconds are ignored. Out-of-range fields
					// such as month 0 make the DateTime constructor throw, and the general catch
					// then returns false.
					time = new DateTime(
						t.wYear+2000,
						t.wMonth,
						t.wDay,
						t.wHour,
						t.wMinute,
						t.wSecond);
					return true;
				}
			}
			catch(DllNotFoundException e) 
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Dll not found!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(EntryPointNotFoundException e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!",
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(Exception e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}	
			System.Console.WriteLine("Unable to perform RtcGetTime!\n");
			MessageBox.Show("Unable to perform RtcGetTime!", 
				"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

		public static bool RtcSetTime(RTCHandle hRtc,
									DateTime time,   
									SetTime_type type)
		{
			SYSTEMTIME t = new SYSTEMTIME();
			// Only the last two digits of the year are sent, e.g. 2024 becomes 24, which matches
			// RtcGetTime adding 2000 when reading back.
			t.wYear		= (UInt16)(time.Year%100);
			t.wMonth	= (UInt16) time.Month;
			t.wDay		= (UInt16) time.Day;
			t.wHour		= (UInt16) time.Hour;
			t.wMinute	= (UInt16) time.Minute;
			t.wSecond	= (UInt16) time.Second;
			try{
				// The enum's int backing value (0 to 3) is passed unchanged as the type argument.
				return RtcSetTimeDLL(hRtc.Value,ref t,(int)type);
			}
			catch(DllNotFoundException e) 
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Dll not found!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(EntryPointNotFoundException e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!",
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(Exception e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}	
			System.Console.WriteLine("Unable to perform RtcSetTime!\n");
			MessageBox.Show("Unable to perform RtcSetTime!", 
				"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

		public static bool RtcStartTimer(RTCHandle hRtc,
										ref UInt32 ms, 
										pTimeOutFunction p, 
										IntPtr arg)
		{
			// ms is passed by reference, so after the call the caller's variable holds whatever
			// value the native side stored in it.
			try{ return RtcStartTimerDLL(hRtc.Value, ref ms, p, arg);}
			catch(DllNotFoundException e) 
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Dll not found!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(EntryPointNotFoundException e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!",
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(Exception e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}	
			System.Console.WriteLine("Unable to perform RtcStartTimer!\n");
			MessageBox.Show("Unable to perform RtcStartTimer!", 
				"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

		public static bool RtcStopTimer(RTCHandle hRtc)
		{
			// Returns the native result directly; false without an exception shows no message
			// boxes, unlike RtcGetTime.
			try{ return RtcStopTimerDLL(hRtc.Value);}
			catch(DllNotFoundException e) 
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Dll not found!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(EntryPointNotFoundException e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!",
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(Exception e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}	
			System.Console.WriteLine("Unable to perform RtcStopTimer!\n");
			MessageBox.Show("Unable to perform RtcStopTimer!", 
				"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

		public static bool RtcTimeTimer(RTCHandle hRtc, 
										ref UInt32 ms)
		{
			// The native side writes its result into the caller's ms variable through the ref
			// argument.
			try{ return RtcTimeTimerDLL(hRtc.Value,ref ms);}
			catch(DllNotFoundException e) 
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Dll not found!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(EntryPointNotFoundException e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!",
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(Exception e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}	
			System.Console.WriteLine("Unable to perform RtcTimeTimer!\n");
			MessageBox.Show("Unable to perform RtcTimeTimer!", 
				"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}
		
		public static bool RtcTimeoutTimer(RTCHandle hRtc,
											ref int timeout)
		{
			// timeout is an int by reference; the native side can write into it, and the caller
			// reads it after a true result.
			try{ return RtcTimeoutTimerDLL(hRtc.Value,ref timeout);}
			catch(DllNotFoundException e) 
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Dll not found!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(EntryPointNotFoundException e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!",
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(Exception e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}	
			System.Console.WriteLine("Unable to perform RtcTimeoutTimer!\n");
			MessageBox.Show("Unable to perform RtcTimeoutTimer!", 
				"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}
		public static bool RtcResetTimer(RTCHandle hRtc)
		{
			// Follows the same error pattern as the other timer calls: a false native result is
			// returned silently, and only exceptions produce the console trace and message boxes.
			try{ return RtcResetTimerDLL(hRtc.Value);}
			catch(DllNotFoundException e) 
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Dll not found!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(EntryPointNotFoundException e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!",
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch(Exception e)
			{ 
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", 
					"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}	
			System.Console.WriteLine("Unable to perform RtcResetTimer!\n");
			MessageBox.Show("Unable to perform RtcResetTimer!", 
				"Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

	} // class SimRtc
	// simulator time type
	struct SYSTEMTIME
	{
		/// <summary>
		/// Eight 16-bit fields in sequential layout, passed by ref to native code; their order and
		/// types make up the binary layout the native side reads and writes, so they must not be
		/// reordered or resized.
		/// </summary>
		public UInt16 wYear;
		public UInt16 wMonth;
		public UInt16 wDayOfWeek;
		public UInt16 wDay;
		public UInt16 wHour;
		public UInt16 wMinute;
		public UInt16 wSecond;
		public UInt16 wMilliseconds;
	}
	/// <summary>
	/// Passed to the native side as a plain int; SET_TIME_DATE equals SET_TIME | SET_DATE (1 | 2 =
	/// 3).
	/// </summary>
	public enum SetTime_type : int
	{
			RESET_ALL = 0,  // reset time
			SET_TIME  = 1,  // time
			SET_DATE  = 2,  // date
			SET_TIME_DATE = 3,// time and date
	}
	/// <summary>
	/// The callback shape that RtcStartTimer hands to native code; it takes one pointer-sized
	/// argument and returns nothing.
	/// </summary>
	public delegate void pTimeOutFunction(IntPtr arg);
} // namespace CaldaRex
