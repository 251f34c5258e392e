/*
 * Wraps the entry points of the native "SimSerial" library as instance methods for opening,
 * connecting and moving bytes over numbered serial ports. SimSerialInit stores a module id in the
 * instance, and every later per-port call sends that id plus the caller's port to the matching
 * native function, so Init has to come first or the id stays -1. Each wrapper catches a missing
 * library, a missing entry point or any other exception, prints it to the console and shows a
 * warning box instead of letting it propagate. Methods with out values fall back to NOT_OK or 0
 * after a caught failure. Connect and disconnect take explicit module ids rather than the stored
 * one.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Briberix.CaldaRex
{
public class SimSerial{
	/// <summary>
	/// The port identifiers COMPORT1 to COMPORT32 hold the negated numbers -1 to -32. They are
	/// public static fields, not constants, so any code can reassign them.
	/// </summary>
	public static int COMPORT1 = -1;
	public static int COMPORT2 = -2;
	public static int COMPORT3 = -3;
	public static int COMPORT4 = -4;
	public static int COMPORT5 = -5;
	public static int COMPORT6 = -6;
	public static int COMPORT7 = -7;
	public static int COMPORT8 = -8;
	public static int COMPORT9 = -9;
	public static int COMPORT10 = -10;
	public static int COMPORT11 = -11;
	public static int COMPORT12 = -12;
	public static int COMPORT13 = -13;
	public static int COMPORT14 = -14;
	public static int COMPORT15 = -15;
	public static int COMPORT16 = -16;
	public static int COMPORT17 = -17;
	public static int COMPORT18 = -18;
	public static int COMPORT19 = -19;
	public static int COMPORT20 = -20;
	public static int COMPORT21 = -21;
	public static int COMPORT22 = -22;
	public static int COMPORT23 = -23;
	public static int COMPORT24 = -24;
	public static int COMPORT25 = -25;
	public static int COMPORT26 = -26;
	public static int COMPORT27 = -27;
	public static int COMPORT28 = -28;
	public static int COMPORT29 = -29;
	public static int COMPORT30 = -30;
	public static int COMPORT31 = -31;
	public static int COMPORT32 = -32;

	/// <summary>
	/// With default enum numbering OK is 0 and NOT_OK is 1. SimSerialGetStatus casts the native int
	/// straight to this type, so a native 2 would become an unnamed Status value.
	/// </summary>
	public enum Status {
		OK,
		NOT_OK};
	/// <summary>
	/// Equals uint.MaxValue and matches the uint type of the mSecTimeout parameter of
	/// SimSerialWrite and SimSerialRead.
	/// </summary>
	public static uint INFINITE = 0xFFFFFFFF;

	/// <summary>
	/// Stays -1 until SimSerialInit stores a module id; every per-port wrapper below passes this
	/// value as the native module argument.
	/// </summary>
	private int module = -1;
	/// <summary>
	/// Frame 0 with file info is the frame of the method that creates it. The file name and line
	/// are only filled when debug symbols are available; otherwise the name is null and the line is
	/// 0.
	/// </summary>
	System.Diagnostics.StackFrame callStack = new System.Diagnostics.StackFrame(0, true);
	/// <summary>
	/// The library is only loaded at the first call to one of these functions, so a missing
	/// SimSerial library shows up as DllNotFoundException at that call, and an absent export as
	/// EntryPointNotFoundException.
	/// </summary>
	[DllImport("SimSerial", CallingConvention = CallingConvention.StdCall)]
	public static extern void SimSerialDLLPortConnect(int module1, int port1, int module2, int port2);
	[DllImport("SimSerial", CallingConvention = CallingConvention.StdCall)]
	public static extern void SimSerialDLLPortDisconnect(int module, int port);
	[DllImport("SimSerial", CallingConvention = CallingConvention.StdCall)]
	public static extern void SimSerialDLLInit(int module, int port, int baudRate, int parity, int databits);
	[DllImport("SimSerial", CallingConvention = CallingConvention.StdCall)]
	public static extern void SimSerialDLLGetStatus(int module, int port, out int ls);
	[DllImport("SimSerial", CallingConvention = CallingConvention.StdCall)]
	public static extern void SimSerialDLLSpaceInSendBuffer(int module, int port, out int spaceFree);
	/// <summary>
	/// A byte array is pinned and passed as a pointer to its first element, so the caller must keep
	/// nChars within chars.Length.
	/// </summary>
	[DllImport("SimSerial", CallingConvention = CallingConvention.StdCall)]
	public static extern void SimSerialDLLSend(int module, int port, int nChars, byte[] chars);
	[DllImport("SimSerial", CallingConvention = CallingConvention.StdCall)]
	public static extern void SimSerialDLLCharsInReceiveBuffer(int module, int port, out int charsInBuffer);
	/// <summary>
	/// Because the pinned array is passed in place, bytes written by the native side land directly
	/// in the caller's array.
	/// </summary>
	[DllImport("SimSerial", CallingConvention = CallingConvention.StdCall)]
	public static extern void SimSerialDLLReceive(int module, int port, int nChars, byte[] chars);
	[DllImport("SimSerial", CallingConvention = CallingConvention.StdCall)]
	public static extern void SimSerialDLLWrite(int module, int port, uint mSecTimeout, byte[] data, uint size, out uint sizeWritten);
	/// <summary>
	/// size tells the native side how many bytes data can hold, and sizeRead receives the count
	/// actually transferred.
	/// </summary>
	[DllImport("SimSerial", CallingConvention = CallingConvention.StdCall)]
	public static extern void SimSerialDLLRead(int module, int port, uint mSecTimeout, byte[] data, uint size, out uint sizeRead);

	/// <summary>
	/// Both endpoints are given explicitly and the stored module field is ignored, so this can run
	/// before or without SimSerialInit.
	/// </summary>
	public void SimSerialPortConnect(int module1, int port1, int module2, int port2)
	{
		// The catch clauses run from specific to general, as C# requires; the final Exception
		// clause takes anything the first two did not match.
		try{
			SimSerialDLLPortConnect(module1, port1, module2, port2);
		}
		catch (System.DllNotFoundException e)
		{
			System.Console.WriteLine(e.ToString());
			MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		catch (System.EntryPointNotFoundException e)
		{
			MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
		catch (System.Exception e)
		{
			MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
	}
	public void SimSerialPortDisconnect(int module, int port)
	{
		try
		{
			SimSerialDLLPortDisconnect(module, port);
		}
		catch (System.DllNotFoundException e)
		{
			System.Console.WriteLine(e.ToString());
			MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		catch (System.EntryPointNotFoundException e)
		{
			MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
		catch (System.Exception e)
		{
			MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
	}
	/// <summary>
	/// Only the ordinal is sent to native code: Five passes 0 and Eight passes 3, not the bit
	/// counts 5 or 8.
	/// </summary>
	public enum DataBits
	{
		Five,
		Six,
		Seven,
		Eight
	}
	/// <summary>
	/// The ordinals sent are Even=0, Mark=1, Noparity=2, Odd=3 and Space=4, so reordering members
	/// changes what the native side receives.
	/// </summary>
	public enum Parity
	{
		Even,
		Mark,
		Noparity,
		Odd,
		Space
	}
	public void SimSerialInit(int port, int baudRate, Parity parity, DataBits databits, int moduleId)
	{
		// Accepted ids are 0 to 29. A failure only reports: with moduleId 30 the message appears,
		// then 30 is still stored and passed to the native init.
		if (moduleId < 0 || moduleId >= 30) {
			// A fresh frame is taken here so the reported file and line point into this method
			// rather than to where the instance was built.
			callStack = new System.Diagnostics.StackFrame(0, true);
			string s = "ASSERT in file:" + callStack.GetFileName() + ", line:" + callStack.GetFileLineNumber().ToString() + "\nText: moduleId must satisfy the property 0 <= moduleId <= 29";
			System.Console.WriteLine(s);
			MessageBox.Show(s, "Trace", MessageBoxButtons.OK);
		}
		this.module = moduleId;

		try
		{
			// The enum casts hand the native side ordinals, as listed at the enum declarations.
			SimSerialDLLInit(module, port, baudRate, (int)parity, (int)databits);
		}
		catch (System.DllNotFoundException e)
		{
			System.Console.WriteLine(e.ToString());
			MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		catch (System.EntryPointNotFoundException e)
		{
			MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
		catch (System.Exception e)
		{
			MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
	}
	public void SimSerialGetStatus(int port, out Status s)
	{
		try
		{
			// The native status arrives as a raw int and is cast to Status without a range check.
			int iStatus;
			SimSerialDLLGetStatus(module, port, out iStatus);
			s = (Status)iStatus;
			return;
		}
		catch (System.DllNotFoundException e)
		{
			System.Console.WriteLine(e.ToString());
			MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		catch (System.EntryPointNotFoundException e)
		{
			MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
		catch (System.Exception e)
		{
			MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
		// Reached only after a catch, because the try block returns on success.
		s = Status.NOT_OK;
		System.Console.WriteLine("Unable to retreive the status!");
		MessageBox.Show("Unable to retreive the status!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
	}
	/// <summary>
	/// On success spaceFree is whatever the native call wrote. After any caught exception it is 0
	/// and a second warning is shown.
	/// </summary>
	public void SimSerialSpaceInSendBuffer(int port, out int spaceFree)
	{
		try
		{
			SimSerialDLLSpaceInSendBuffer(module, port, out spaceFree);
			return;
		}
		catch (System.DllNotFoundException e)
		{
			System.Console.WriteLine(e.ToString());
			MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		catch (System.EntryPointNotFoundException e)
		{
			MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
		catch (System.Exception e)
		{
			MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
		spaceFree = 0;
		System.Console.WriteLine("Unable to retreive the SpaceInSendBuffer!");
		MessageBox.Show("Unable to retreive the SpaceInSendBuffer!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
	}
	/// <summary>
	/// No result comes back, so a failed send is visible only through the console and the message
	/// box.
	/// </summary>
	public void SimSerialSend(int port, int nChars, byte[] chars)
	{
		try
		{
			SimSerialDLLSend(module, port, nChars, chars);
		}
		catch (System.DllNotFoundException e)
		{
			System.Console.WriteLine(e.ToString());
			MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		catch (System.EntryPointNotFoundException e)
		{
			MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
		catch (System.Exception e)
		{
			MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
	}
	public void SimSerialCharsInReceiveBuffer(int port, out int charsInBuffer)
	{
		charsInBuffer = 32; // '32' is just an initial value to make the compiler happy (for passing it as a ref parameter)
		try
		{
			SimSerialDLLCharsInReceiveBuffer(module, port, out charsInBuffer);
			return;
		}
		catch (System.DllNotFoundException e)
		{
			System.Console.WriteLine(e.ToString());
			MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		catch (System.EntryPointNotFoundException e)
		{
			MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
		catch (System.Exception e)
		{
			MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
		// Reached only after a caught exception; it replaces the placeholder so callers see 0
		// characters available.
		charsInBuffer = 0;
		System.Console.WriteLine("Unable to retreive the CharsInReceiveBuffer!");
		MessageBox.Show("Unable to retreive the CharsInReceiveBuffer!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
	}
	/// <summary>
	/// The method never reassigns chars, so ref returns the same array the caller passed, now
	/// filled by the native receive.
	/// </summary>
	public void SimSerialReceive(int port, int nChars, ref byte[] chars)
	{
		try
		{
			SimSerialDLLReceive(module, port, nChars, chars);
		}
		catch (System.DllNotFoundException e)
		{
			System.Console.WriteLine(e.ToString());
			MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		catch (System.EntryPointNotFoundException e)
		{
			MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
		catch (System.Exception e)
		{
			MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
	}

	/// <summary>
	/// mSecTimeout is passed through unchanged; sizeWritten reports how many of size bytes the
	/// native side accepted.
	/// </summary>
	public void SimSerialWrite(int port, uint mSecTimeout, byte[] data, uint size, out uint sizeWritten)
	{
		try
		{
			SimSerialDLLWrite(module, port, mSecTimeout, data, size, out sizeWritten);
			return;
		}
		catch (System.DllNotFoundException e)
		{
			System.Console.WriteLine(e.ToString());
			MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		catch (System.EntryPointNotFoundException e)
		{
			MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
		catch (System.Exception e)
		{
			MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
		// Reached only after a caught exception, so a caller sees 0 bytes written and a warning
		// box.
		sizeWritten = 0;
		System.Console.WriteLine("Unable to retreive the CharsInReceiveBuffer!");
		MessageBox.Show("Unable to retreive the CharsInReceiveBuffer!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
	}
	/// <summary>
	/// The native read fills data in place and reports the count in sizeRead, which can be less
	/// than size.
	/// </summary>
	public void SimSerialRead(int port, uint mSecTimeout, ref byte[] data, uint size, out uint sizeRead)
	{
		try
		{
			SimSerialDLLRead(module, port, mSecTimeout, data, size, out sizeRead);
			return;
		}
		catch (System.DllNotFoundException e)
		{
			System.Console.WriteLine(e.ToString());
			MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		catch (System.EntryPointNotFoundException e)
		{
			MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
		catch (System.Exception e)
		{
			MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			System.Console.WriteLine(e.ToString());
		}
		// Reached only after a caught exception; callers get 0 bytes read, and data keeps its
		// previous contents.
		sizeRead = 0;
		System.Console.WriteLine("Unable to retreive the CharsInReceiveBuffer!");
		MessageBox.Show("Unable to retreive the CharsInReceiveBuffer!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
	}
}
}
