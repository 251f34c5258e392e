namespace Briberix.CaldaRex
{
	using System;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;		// MessageBox Class.

	/// <summary>
	/// Frame type asked for by a receive. Passed to the native side as its int value.
	/// </summary>
	public enum FrameType: int
	{
		StandardFrame
	};

	/// <summary>
	/// One CAN frame. A class, so data is an 8-byte array from the start and a receive fills the
	/// caller's object in place (id, length and data). The layout is the native frame: id, length,
	/// then the 8 data bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public class CanMsg
	{
		public uint id;
		public int length;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public byte[] data = new byte[8];
	};

	/// <summary>
	/// Per-handle counters, all starting at 0: frames sent, frames received, and frames dropped
	/// (rejected by a receive's selection or lost to a full queue).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public class CanStatistics
	{
		public uint sent;
		public uint received;
		public uint dropped;
	};

	/// <summary>
	/// Time of the last frame sent or received on a handle, in microseconds of the CAN clock.
	/// Starts at 0.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public class CanTimeStamp
	{
		public ulong microseconds;
	};

	public class SimCan
	{
		[DllImport("SimCan", CallingConvention=CallingConvention.StdCall, EntryPoint="SIM_CAN_DLLInit")]
		private static extern int SIM_CAN_DLLInit();

		[DllImport("SimCan", CallingConvention=CallingConvention.StdCall, EntryPoint="SIM_CAN_DLLOpen")]
		private static extern int SIM_CAN_DLLOpen(string name);

		[DllImport("SimCan", CallingConvention=CallingConvention.StdCall, EntryPoint="SIM_CAN_DLLClose")]
		private static extern int SIM_CAN_DLLClose(int hdl);

		[DllImport("SimCan", CallingConvention=CallingConvention.StdCall, EntryPoint="SIM_CAN_DLLSend")]
		private static extern int SIM_CAN_DLLSend(int hdl, [In] CanMsg msg, uint dataLength, uint delay);

		/// <summary>
		/// msg is marshalled in and out, so the native side fills the caller's object. sel is null
		/// for no selection, else its entries and count.
		/// </summary>
		[DllImport("SimCan", CallingConvention=CallingConvention.StdCall, EntryPoint="SIM_CAN_DLLReceive")]
		private static extern int SIM_CAN_DLLReceive(int hdl, [In, Out] CanMsg msg, ref uint dataLength, int[] sel, int selCount, int frameType, ref uint dropEncounter, uint milliseconds);

		[DllImport("SimCan", CallingConvention=CallingConvention.StdCall, EntryPoint="SIM_CAN_DLLGetStatistics")]
		private static extern int SIM_CAN_DLLGetStatistics(int hdl, [In, Out] CanStatistics stat);

		[DllImport("SimCan", CallingConvention=CallingConvention.StdCall, EntryPoint="SIM_CAN_DLLGetLastTimeStamp")]
		private static extern int SIM_CAN_DLLGetLastTimeStamp(int hdl, [In, Out] CanTimeStamp timeStamp);

		/// <summary>
		/// The shared failure path: a console trace and the warning dialogs, as in the sibling
		/// wrappers. The caller then returns 0.
		/// </summary>
		private static void Trace(Exception e, string call)
		{
			System.Console.WriteLine(e.ToString());
			if (e is System.DllNotFoundException)
				MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			else if (e is System.EntryPointNotFoundException)
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			else
				MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine("Unable to perform " + call + "!");
			MessageBox.Show("Unable to perform " + call + "!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Sets up the runtime; harmless when repeated.
		/// </summary>
		public static int CanInit()
		{
			try
			{
				return SIM_CAN_DLLInit();
			}
			catch (System.Exception e)
			{
				Trace(e, "CanInit");
			}
			return 0;
		}

		/// <summary>
		/// Opens the net of that name ("CAN1", "CAN2", "BROADCAST", "USBCAN0"). Returns a handle, or
		/// 0 when the name is unknown or the call fails.
		/// </summary>
		public static int CanOpen(string name)
		{
			try
			{
				return SIM_CAN_DLLOpen(name);
			}
			catch (System.Exception e)
			{
				Trace(e, "CanOpen");
			}
			return 0;
		}

		public static int CanClose(int handle)
		{
			try
			{
				return SIM_CAN_DLLClose(handle);
			}
			catch (System.Exception e)
			{
				Trace(e, "CanClose");
			}
			return 0;
		}

		/// <summary>
		/// Sends the first dataLength (0 to 8) bytes of msg with msg.id after delay milliseconds.
		/// Nonzero when sent.
		/// </summary>
		public static int CanSend(int handle, ref CanMsg msg, uint dataLength, uint delay)
		{
			try
			{
				return SIM_CAN_DLLSend(handle, msg, dataLength, delay);
			}
			catch (System.Exception e)
			{
				Trace(e, "CanSend");
			}
			return 0;
		}

		/// <summary>
		/// Waits up to milliseconds for a frame that passes sel. Returns 1 with msg (and its length)
		/// and dataLength filled in, 0 when the time ran out. dropEncounter gets the number of frames
		/// dropped meanwhile.
		/// </summary>
		public static int CanReceive(int handle, ref CanMsg msg, ref uint dataLength, int[] sel, FrameType frameType, ref uint dropEncounter, uint milliseconds)
		{
			try
			{
				return SIM_CAN_DLLReceive(handle, msg, ref dataLength, sel, sel != null ? sel.Length : 0, (int) frameType, ref dropEncounter, milliseconds);
			}
			catch (System.Exception e)
			{
				Trace(e, "CanReceive");
			}
			return 0;
		}

		public static int CanGetStatistics(int handle, ref CanStatistics stat)
		{
			try
			{
				return SIM_CAN_DLLGetStatistics(handle, stat);
			}
			catch (System.Exception e)
			{
				Trace(e, "CanGetStatistics");
			}
			return 0;
		}

		public static int CanGetLastTimeStamp(int handle, ref CanTimeStamp timeStamp)
		{
			try
			{
				return SIM_CAN_DLLGetLastTimeStamp(handle, timeStamp);
			}
			catch (System.Exception e)
			{
				Trace(e, "CanGetLastTimeStamp");
			}
			return 0;
		}
	}
}
