/*
 * Wraps the native SimLin library through P/Invoke so managed code can open a handle, set up a
 * node, exchange data by identifier and run a schedule. Each public static method in SimLin
 * forwards its arguments to a private stdcall extern and returns the native result unchanged. If
 * the call throws, the method logs the exception to the console and shows a warning box, then
 * shows a second "Unable to perform" box and returns a fallback value. The handle returned by
 * SIM_LINOpen is what every other wrapper except SIM_LINGetLastError takes as its first argument.
 */
namespace Briberix.CaldaRex
{
	using System;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;		// MessageBox Class.

	/// <summary>
	/// Members have no explicit values, so they number from 0 to 4 with SIM_LIN_NO_ERROR as 0;
	/// SIM_LINGetLastError casts a raw native int to this type, and C# does not check that cast, so
	/// a native value such as 7 comes through as an undeclared member.
	/// </summary>
	public enum  SIM_LINErrorCode: int
	{
		SIM_LIN_NO_ERROR,
		SIM_LIN_ERROR_UNKNOWN,
		SIM_LIN_ERROR_INVALID_INTERFACE,
		SIM_LIN_ERROR_NO_MORE_HANDLES,
		SIM_LIN_ERROR_INVALID_HANDLE
	};

	/// <summary>
	/// One eight-byte payload passed by reference to SetData and GetData; C# structs default to
	/// sequential layout, so the native side sees data0 at offset 0 through data7 at offset 7 with
	/// no padding.
	/// </summary>
	public struct SIM_LINData
	{
		public byte data0;
		public byte data1;
		public byte data2;
		public byte data3;
		public byte data4;
		public byte data5;
		public byte data6;
		public byte data7;
	};

	/// <summary>
	/// Values run 0, 1 and 2 in declaration order; SIM_LINInitNode casts the role to int before
	/// passing it, so reordering these members changes what the native side receives.
	/// </summary>
	public enum  SIM_LINRole: int
	{
		SIM_LIN_ROLE_SLAVE,
		SIM_LIN_ROLE_MASTER,
		SIM_LIN_ROLE_SNIFFER
	};

	/// <summary>
	/// Under default sequential layout the int is aligned to four bytes, so id sits at offset 0,
	/// three padding bytes follow, delay sits at offset 4 and the struct is 8 bytes long.
	/// </summary>
	public struct SIM_LINScheduleEntryStruct
	{
		public byte id;
		public int delay;
	};

	/// <summary>
	/// Holds a single entry inline followed by a count, so with the entry taking 8 bytes, cEntries
	/// lands at offset 8 and the struct is 12 bytes; SIM_LINInstallSchedule passes it by reference.
	/// </summary>
	public struct SIM_LINSchedule
	{
		public  SIM_LINScheduleEntryStruct entries;
		public int cEntries;
	};

	public class SimLin
	{
		/// <summary>
		/// unchecked turns -1 into 0xFFFFFFFF (4294967295) without an overflow error; SIM_LINOpen
		/// returns this value when its native call throws, so callers compare against it to tell
		/// that no handle was obtained.
		/// </summary>
		public static readonly uint SIM_LIN_INVALID_HANDLE = unchecked((uint) -1);

		/// <summary>
		/// The library named SimLin is located on the first call to any of these externs, so a
		/// missing library or entry point surfaces as an exception at that call, which is what the
		/// wrappers below catch.
		/// </summary>
		[DllImport("SimLin", CallingConvention=CallingConvention.StdCall, EntryPoint="SIM_LIN_DLLOpen")]
		private static extern uint SIM_LIN_DLLOpen(string name); 

		[DllImport("SimLin", CallingConvention=CallingConvention.StdCall, EntryPoint="SIM_LIN_DLLClose")]
		private static extern int SIM_LIN_DLLClose(uint hdl); 

		[DllImport("SimLin", CallingConvention=CallingConvention.StdCall, EntryPoint="SIM_LIN_DLLInitNode")]
		private static extern int SIM_LIN_DLLInitNode(uint hdl, int role); 

		[DllImport("SimLin", CallingConvention=CallingConvention.StdCall, EntryPoint="SIM_LIN_DLLSetData")]
		private static extern int SIM_LIN_DLLSetData(uint hdl, byte id, ref SIM_LINData pMessage); 

		[DllImport("SimLin", CallingConvention=CallingConvention.StdCall, EntryPoint="SIM_LIN_DLLGetData")]
		private static extern int SIM_LIN_DLLGetData(uint hdl, byte id, ref SIM_LINData pMessage); 

		[DllImport("SimLin", CallingConvention=CallingConvention.StdCall, EntryPoint="SIM_LIN_DLLClearData")]
		private static extern int SIM_LIN_DLLClearData(uint hdl, byte id); 

		[DllImport("SimLin", CallingConvention=CallingConvention.StdCall, EntryPoint="SIM_LIN_DLLSendHeader")]
		private static extern int SIM_LIN_DLLSendHeader(uint hdl, byte id); 

		[DllImport("SimLin", CallingConvention=CallingConvention.StdCall, EntryPoint="SIM_LIN_DLLInstallSchedule")]
		private static extern int SIM_LIN_DLLInstallSchedule(uint hdl, ref  SIM_LINSchedule pSchedule); 

		[DllImport("SimLin", CallingConvention=CallingConvention.StdCall, EntryPoint="SIM_LIN_DLLStartSchedule")]
		private static extern int SIM_LIN_DLLStartSchedule(uint hdl); 

		[DllImport("SimLin", CallingConvention=CallingConvention.StdCall, EntryPoint="SIM_LIN_DLLStopSchedule")]
		private static extern int SIM_LIN_DLLStopSchedule(uint hdl); 

		[DllImport("SimLin", CallingConvention=CallingConvention.StdCall, EntryPoint="SIM_LIN_DLLGetLastError")]
		private static extern int SIM_LIN_DLLGetLastError(); 

		/// <summary>
		/// Returns the native handle on success; if the call throws, the user sees two warning
		/// boxes in a row and the method returns SIM_LIN_INVALID_HANDLE.
		/// </summary>
		public static uint SIM_LINOpen(string pNetName) 
		{
			try
			{
				return  SIM_LIN_DLLOpen(pNetName);
			}
			catch (System.DllNotFoundException e) 
			{
				// ToString includes the exception type, message and stack trace, so the console
				// keeps more detail than the message box.
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.EntryPointNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.Exception e) 
			{
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			
			// Reached only after one of the catch blocks has run, because a successful try returns
			// directly.
			System.Console.WriteLine("Unable to perform SIM_LINOpen!");
			MessageBox.Show("Unable to perform SIM_LINOpen!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return SIM_LIN_INVALID_HANDLE;                                                                   
		}

		/// <summary>
		/// Passes the handle from SIM_LINOpen to the native close; returns the native int on
		/// success and 0 if the call throws.
		/// </summary>
		public static int SIM_LINClose(uint handle) 
		{
			try
			{
				return  SIM_LIN_DLLClose(handle);
			}
			catch (System.DllNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.EntryPointNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.Exception e) 
			{
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			
			System.Console.WriteLine("Unable to perform SIM_LINClose!");
			MessageBox.Show("Unable to perform SIM_LINClose!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			// The fallback value 0 is returned after the two warning boxes have been shown.
			return 0;                                                                   
		}

		/// <summary>
		/// Passes the role to the native side as an int, so SIM_LIN_ROLE_MASTER arrives as 1;
		/// returns the native result, or 0 if the call throws.
		/// </summary>
		public static int SIM_LINInitNode(uint handle, SIM_LINRole role) 
		{
			try
			{
				return  SIM_LIN_DLLInitNode(handle, (int) role);
			}
			catch (System.DllNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.EntryPointNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.Exception e) 
			{
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			
			System.Console.WriteLine("Unable to perform SIM_LINInitNode!");
			MessageBox.Show("Unable to perform SIM_LINInitNode!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return 0;                                                                   
		}

		/// <summary>
		/// The payload goes by reference, so the native function receives the address of the
		/// caller's variable rather than eight separate bytes; returns the native result, or 0 if
		/// the call throws.
		/// </summary>
		public static int SIM_LINSetData(uint handle, byte id, ref SIM_LINData pMessage)
		{
			try
			{
				return  SIM_LIN_DLLSetData(handle, id, ref pMessage);
			}
			catch (System.DllNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.EntryPointNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.Exception e) 
			{
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			
			System.Console.WriteLine("Unable to perform SIM_LINSetData!");
			MessageBox.Show("Unable to perform SIM_LINSetData!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return 0;         
		}

		/// <summary>
		/// The caller's SIM_LINData is passed by reference, so any bytes the native function writes
		/// for this id show up in the caller's variable once the call returns; returns the native
		/// result, or 0 if the call throws.
		/// </summary>
		public static int SIM_LINGetData(uint handle, byte id, ref SIM_LINData pMessage)
		{
			try
			{
				return  SIM_LIN_DLLGetData(handle, id, ref pMessage);
			}
			catch (System.DllNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.EntryPointNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.Exception e) 
			{
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			
			System.Console.WriteLine("Unable to perform SIM_LINGetData!");
			MessageBox.Show("Unable to perform SIM_LINGetData!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return 0;         
		}

		/// <summary>
		/// Passes only the handle and a one-byte id; returns the native result, or 0 if the call
		/// throws.
		/// </summary>
		public static int SIM_LINClearData(uint handle, byte id)
		{
			try
			{
				return  SIM_LIN_DLLClearData(handle, id);
			}
			catch (System.DllNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.EntryPointNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.Exception e) 
			{
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			
			System.Console.WriteLine("Unable to perform SIM_LINClearData!");
			MessageBox.Show("Unable to perform SIM_LINClearData!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return 0;         
		}

		/// <summary>
		/// Same shape as SIM_LINClearData: a handle and a byte id go to the native side, and the
		/// method returns 0 if the call throws.
		/// </summary>
		public static int SIM_LINSendHeader(uint handle, byte id)
		{
			try
			{
				return  SIM_LIN_DLLSendHeader(handle, id);
			}
			catch (System.DllNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.EntryPointNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.Exception e) 
			{
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			
			System.Console.WriteLine("Unable to perform SIM_LINSendHeader!");
			MessageBox.Show("Unable to perform SIM_LINSendHeader!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return 0;         
		}

		/// <summary>
		/// The native side gets a reference to the caller's SIM_LINSchedule, laid out as described
		/// on that struct; returns the native result, or 0 if the call throws.
		/// </summary>
		public static int SIM_LINInstallSchedule(uint handle, ref SIM_LINSchedule pSchedule)
		{
			try
			{
				return  SIM_LIN_DLLInstallSchedule(handle, ref pSchedule);
			}
			catch (System.DllNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.EntryPointNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.Exception e) 
			{
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			
			System.Console.WriteLine("Unable to perform SIM_LINInstallSchedule!");
			MessageBox.Show("Unable to perform SIM_LINInstallSchedule!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return 0;         
		}

		/// <summary>
		/// Takes only the handle; no schedule data crosses here, so this call acts on whatever the
		/// native side already holds for that handle.
		/// </summary>
		public static int SIM_LINStartSchedule(uint handle)
		{
			try
			{
				return  SIM_LIN_DLLStartSchedule(handle);
			}
			catch (System.DllNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.EntryPointNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.Exception e) 
			{
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			
			System.Console.WriteLine("Unable to perform SIM_LINStartSchedule!");
			MessageBox.Show("Unable to perform SIM_LINStartSchedule!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return 0;         
		}

		/// <summary>
		/// Mirrors SIM_LINStartSchedule: the handle is passed alone, and the method returns 0 if
		/// the call throws.
		/// </summary>
		public static int SIM_LINStopSchedule(uint handle)
		{
			try
			{
				return  SIM_LIN_DLLStopSchedule(handle);
			}
			catch (System.DllNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.EntryPointNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.Exception e) 
			{
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			
			System.Console.WriteLine("Unable to perform SIM_LINStopSchedule!");
			MessageBox.Show("Unable to perform SIM_LINStopSchedule!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return 0;         
		}

		/// <summary>
		/// Takes no handle, so the error it reports is not tied to a particular handle in the
		/// managed signature; the native int is cast straight to SIM_LINErrorCode.
		/// </summary>
		public static SIM_LINErrorCode SIM_LINGetLastError()
		{
			try
			{
				return (SIM_LINErrorCode) SIM_LIN_DLLGetLastError();
			}
			catch (System.DllNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.EntryPointNotFoundException e) 
			{
				System.Console.WriteLine(e.ToString()); 
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (System.Exception e) 
			{
				System.Console.WriteLine(e.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			
			System.Console.WriteLine("Unable to perform SIM_LINGetLastError!");
			MessageBox.Show("Unable to perform SIM_LINGetLastError!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			// When the native call itself throws, the method reports SIM_LIN_NO_ERROR (0), which
			// is the same value a successful call returns for no error.
			return SIM_LINErrorCode.SIM_LIN_NO_ERROR;         
		}
	}
}
