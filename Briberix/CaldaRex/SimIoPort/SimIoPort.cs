/*
 * Wraps a native simulation IO library, loaded by name through P/Invoke, in instance methods that
 * turn load and call failures into dialogs and fixed failure results. A caller gets an IOHandle
 * from a connect call and passes it to the read, write, base-address, fault-injection, override
 * and tool-master-override calls, each of which unwraps hIo.Value and forwards it. Probe calls
 * name their target with a string instead of a handle. The class holds no fields, so whatever
 * connection, override and probe state exists lives outside it and is shared by all instances and
 * by direct callers of the public externs. No wrapper rethrows: after a caught exception it prints
 * to the console, shows modal message boxes and returns null, -1, 0, nothing or, for the version
 * lookup, "error" strings.
 */
namespace Briberix.CaldaRex
{
  using System;
  using System.ComponentModel; // Needed for Description
  using System.Runtime.InteropServices;
  using System.Text;
  using System.Diagnostics;
  using System.IO;

  /// <summary>
  /// Design-time metadata that TypeDescriptor-based tools such as property grids can read; no code
  /// in this class reads it, and it has no effect on how the native calls are made.
  /// </summary>
  [Description("Hardware Emulation Component for IO"),DisplayName("SimIo")]
  public class SimIoPort
  {

    /// <summary>
    /// Public value for IO names; the marshalling shown here does not apply it, since
    /// IoGetInformation takes its buffer length from the caller's nameLength argument and LPStr
    /// names are sent at whatever length the string has.
    /// </summary>
    public const int IOMaxName = 100;

    /// <summary>
    /// Each extern below binds by export name to SimIoPortDLL with the stdcall convention. The
    /// library is loaded on the first call, so a missing library or export shows up only then, as
    /// DllNotFoundException or EntryPointNotFoundException. The name goes out as a null-terminated
    /// ANSI string, and the int that comes back is what the IoConnect wrapper wraps in an IOHandle.
    /// </summary>
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern int IoConnectDLL(
      [In] [MarshalAs(UnmanagedType.LPStr)] string name, [In] int size);

    /// <summary>
    /// Takes no handle, so it acts on whatever connections the native side holds rather than on one
    /// particular IOHandle.
    /// </summary>
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern void IoDisconnectAllDLL();

    /// <summary>
    /// activateFlag is a two-byte .NET char, but the I1 attribute makes the marshaler pass it to
    /// the native side as a single byte.
    /// </summary>
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern int IoConnectAckDLL(
      [In] [MarshalAs(UnmanagedType.LPStr)] string name, int size,
      [In] [MarshalAs(UnmanagedType.I1)] char activateFlag);

    /// <summary>
    /// A byte array is blittable, so the marshaler pins it and passes its address; native writes
    /// land directly in the caller's array, and size is the only length information the native side
    /// receives.
    /// </summary>
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern void IoReadDLL(int hIo, byte[] destBuffer, int size);

    /// <summary>
    /// Outbound counterpart of IoReadDLL; the array's address and the separate size value are all
    /// the native side gets, so size has to stay within sourceBuffer.Length.
    /// </summary>
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern void IoWriteDLL(int hIo, byte[] sourceBuffer, int size);

    /// <summary>
    /// Returns the native entry count as a plain int; the indexed queries below take a plain int
    /// index rather than an IOHandle.
    /// </summary>
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern int IoGetNumEntriesDLL();

    /// <summary>
    /// info is passed by ref, so whatever the native code writes into it is visible in the caller's
    /// variable after the call.
    /// </summary>
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern void IoGetInfoDLL(int index, ref IoInfo info);

    /// <summary>
    /// Takes the raw handle value and returns a plain int; the wrapper adds -1 as its own failure
    /// value.
    /// </summary>
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern int IoGetBaseAddressDLL(int hIo);

    /// <summary>
    /// The StringBuilder crosses as an in/out ANSI character buffer sized from its capacity, with
    /// nameLength passed as a separate value; size and inUse are written back after the call, and a
    /// bool crosses as a four-byte Win32 BOOL by default.
    /// </summary>
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern void IoGetInformationDLL(
      int index, StringBuilder name, uint nameLength, ref int size, ref bool inUse);

    /// <summary>
    /// Returns uint, the same type as the nameLength parameter of IoGetInformationDLL, so a caller
    /// can use it to size the StringBuilder for the same index.
    /// </summary>
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern uint IoGetNameLengthDLL(int index);

    /// <summary>
    /// relayInUse is a plain int, not a bool, so any int value, not just 0 or 1, reaches the native
    /// side unchanged; the query below returns an int in the same way.
    /// </summary>
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern void IoFaultInjectionUseRelayDLL(int hIo, int relayInUse);

    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern int IoFaultInjectionRelayInUseDLL(int hIo);

    /// <summary>
    /// The fault-injection, override and tool-master-override groups share one shape per handle:
    /// enable, disable, set value, get value and an int is-enabled query, with set and get also
    /// taking a pinned byte array and a size.
    /// </summary>
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern void IoFaultInjectionEnableDLL(int hIo);

    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern void IoFaultInjectionDisableDLL(int hIo);

    /// <summary>
    /// The set call passes the array by address like IoWriteDLL; the get call below passes it like
    /// IoReadDLL, so native writes land in the caller's own array.
    /// </summary>
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern void IoFaultInjectionSetValueDLL(int hIo, byte[] sourceBuffer, int size);    

    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern void IoFaultInjectionGetValueDLL(int hIo, byte[] destBuffer, int size);

    /// <summary>
    /// The result comes back as a plain int rather than a bool, which leaves the wrapper free to
    /// use -1 as its failure value.
    /// </summary>
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern int IoFaultInjectionIsEnabledDLL(int hIo);

    /// <summary>
    /// The override externs repeat the fault-injection argument layout; nothing in this class
    /// orders or links the two groups, so any interaction between them is settled on the native
    /// side.
    /// </summary>
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern void IoOverrideEnableDLL(int hIo);

    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern void IoOverrideDisableDLL(int hIo);

    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern void IoOverrideSetValueDLL(int hIo, byte[] sourceBuffer, int size);

    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern void IoOverrideGetValueDLL(int hIo, byte[] destBuffer, int size);

    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern int IoOverrideIsEnabledDLL(int hIo);

    /// <summary>
    /// Third parallel group, again taking the raw handle value; from this class's side its enable,
    /// disable and value calls are independent exports that can be called in any order.
    /// </summary>
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern void IoToolMasterOverrideEnableDLL(int hIo);

    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern void IoToolMasterOverrideDisableDLL(int hIo);

    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern void IoToolMasterOverrideSetValueDLL(int hIo, byte[] sourceBuffer, int size);    

    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern void IoToolMasterOverrideGetValueDLL(int hIo, byte[] destBuffer, int size);    

    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern int IoToolMasterOverrideIsEnabledDLL(int hIo);

    /// <summary>
    /// Probe calls pick their target by name string, so no IOHandle is involved and a caller does
    /// not need to keep one; a null name is passed as a null pointer.
    /// </summary>
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern int IoProbeActivateDLL([In] [MarshalAs(UnmanagedType.LPStr)] string name, int triggerValue);

    /// <summary>
    /// nrOfValues is the count sent alongside the pinned byte array; how many bytes that count
    /// covers is set natively, so the array has to be sized to match.
    /// </summary>
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern int IoReadProbeDLL([In] [MarshalAs(UnmanagedType.LPStr)] string name, byte[] destBuffert, int nrOfValues);

    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern int IoProbeDeactivateDLL([In] [MarshalAs(UnmanagedType.LPStr)] string name);
    
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern int IoIsProbeActivatedDLL([In] [MarshalAs(UnmanagedType.LPStr)] string name);
    
    /// <summary>
    /// Takes nothing that selects a probe, so whatever it resets is not tied to one probe name.
    /// </summary>
    [DllImport("SimIoPortDLL", CallingConvention = CallingConvention.StdCall)]
    public static extern void IoProbeResetTimeDLL();

    #region METHODS
    /// <summary>
    /// Wraps the native int in a new IOHandle without inspecting it; only an exception leads to the
    /// null result, so any value the native call returns, including a negative one, arrives inside
    /// a non-null handle.
    /// </summary>
    public IOHandle IoConnect(string name, int size)
    {
      // The catches run from most to least specific; C# rejects a general catch placed ahead of a
      // more specific one, so both library-load cases must stay before System.Exception.
      try
      {
        return (new IOHandle(IoConnectDLL(name, size)));
      }
      catch (System.DllNotFoundException e)
      {
        // Thrown when SimIoPortDLL cannot be loaded at the time of this call; here the console
        // line is written before the dialog, while the other two catches show the dialog first.
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        // Raised when the library loads but lacks the export; MessageBox.Show is modal, so the
        // console trace on the next line waits until the user closes the dialog.
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        // Catches every other exception type, so nothing leaves this method; the full exception
        // text goes only to the console, and the dialog shows a generic message.
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      // Reached only through one of the catches, because the try returns on success; each failure
      // therefore shows two modal dialogs in a row, the specific one and this summary.
      System.Console.WriteLine("Unable to perform IoConnect!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoConnect!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      // null is the failure result; the other wrappers read hIo.Value inside their try blocks, so
      // passing this null on ends in their general catch with a NullReferenceException and
      // dialogs, not an unhandled exception.
      return null;
    }

    /// <summary>
    /// Only the native call is made; IOHandle objects handed out earlier are left untouched on the
    /// managed side and still hold their old values.
    /// </summary>
    public void IoDisconnectAll()
    {
      try
      {
        IoDisconnectAllDLL();
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      // Void wrappers report failure only through these messages; a caller cannot tell from the
      // call itself whether the native work happened.
      System.Console.WriteLine("Unable to perform IoDisconnectAll!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoDisconnectAll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
    }

    /// <summary>
    /// Same flow as IoConnect with the one-byte activate flag added; a null return again means an
    /// exception was caught, while a native refusal would come back as an int inside a handle.
    /// </summary>
    public IOHandle IoConnectAck(string name, int size, char activateFlag)
    {
      try
      {
        // The flag is forwarded as given; the wrapper does not restrict which char values are
        // passed on.
        return (new IOHandle(IoConnectAckDLL(name, size, activateFlag)));
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoConnectAck!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoConnectAck!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      return null;
    }

    /// <summary>
    /// destBuffer is taken by ref but never reassigned, so the caller's variable still refers to
    /// the same array, into which the native side writes; size should not exceed destBuffer.Length
    /// because only the address and size are passed.
    /// </summary>
    public void IoRead(IOHandle hIo, ref byte[] destBuffer, int size)
    {
      try
      {
        // When the exception is a load, entry-point or null-handle failure, the native call has
        // not run, so destBuffer keeps exactly the contents it had before.
        IoReadDLL(hIo.Value, destBuffer, size);
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoRead!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoRead!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
    }

    /// <summary>
    /// Unlike IoRead, the buffer is taken by value; both forms hand the same array object to the
    /// native call, since arrays are reference objects.
    /// </summary>
    public void IoWrite(IOHandle hIo, byte[] sourceBuffer, int size)
    {
      try
      {
        IoWriteDLL(hIo.Value, sourceBuffer, size);
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoWrite!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoWrite!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
    }

    /// <summary>
    /// Returns the native count, or -1 after a caught exception; a loop such as for (i = 0; i &lt;
    /// IoGetNumEntries(); i++) then runs zero times, because -1 is below 0.
    /// </summary>
    public int IoGetNumEntries()
    {
      try
      {
        return IoGetNumEntriesDLL();
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to GetNumEntries!");
      System.Windows.Forms.MessageBox.Show("Unable to GetNumEntries!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      // -1 cannot be a real entry count, so callers can test for it directly, unlike the -1
      // results of the handle queries.
      return -1;
    }

    /// <summary>
    /// info is ref, so after a caught load or entry-point failure it keeps the values it held
    /// before the call, and nothing in the return tells the caller it was not filled.
    /// </summary>
    public void IoGetInfo(int index, ref IoInfo info)
    {
      try
      {
        IoGetInfoDLL(index, ref info);
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoGetInfo!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoGetInfo!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
    }

    /// <summary>
    /// The handle value is passed through and the native int returned; -1 marks a caught exception
    /// and cannot be told apart from a native result of -1.
    /// </summary>
    public int IoGetBaseAddress(IOHandle hIo)
    {
      try
      {
        return IoGetBaseAddressDLL(hIo.Value);
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoGetBaseAddress!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoGetBaseAddress!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      return -1;
    }

    /// <summary>
    /// A caller can take nameLength from IoGetNameLength for the same index and create the
    /// StringBuilder with at least that capacity, because the marshaler sizes the native buffer
    /// from the capacity, not from nameLength.
    /// </summary>
    public void IoGetInformation(int index, StringBuilder name, uint nameLength, ref int size, ref bool inUse)
    {
      try
      {
        IoGetInformationDLL(index, name, nameLength, ref size, ref inUse);
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoGetInformation!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoGetInformation!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
    }

    /// <summary>
    /// 0 is the failure value because a uint cannot hold -1; it looks the same as a native length
    /// of 0, and a StringBuilder sized from it would leave no room for a name.
    /// </summary>
    public uint IoGetNameLength(int index)
    {
      try
      {
        return IoGetNameLengthDLL(index);
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoGetNameLength!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoGetNameLength!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      return 0;
    }

    /// <summary>
    /// The int relay value is forwarded unchanged; the wrapper does not first check whether fault
    /// injection is enabled, so each call stands alone.
    /// </summary>
    public void IoFaultInjectionUseRelay(IOHandle hIo, int relayInUse)
    {
      try
      {
        IoFaultInjectionUseRelayDLL(hIo.Value, relayInUse);
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoFaultInjectionUseRelay!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoFaultInjectionUseRelay!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
    }

    /// <summary>
    /// A caller test such as result != 0 is also true for the -1 failure value, so that value
    /// should be checked for on its own before the result is read as a relay state.
    /// </summary>
    public int IoFaultInjectionRelayInUse(IOHandle hIo)
    {
      try
      {
        return IoFaultInjectionRelayInUseDLL(hIo.Value);
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoFaultInjectionRelayInUse!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoFaultInjectionRelayInUse!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      return -1;
    }

    /// <summary>
    /// Enable and disable are separate void calls; repeated calls are simply forwarded again, so
    /// whether a second enable changes anything is decided natively.
    /// </summary>
    public void IoFaultInjectionEnable(IOHandle hIo)
    {
      try
      {
        IoFaultInjectionEnableDLL(hIo.Value);
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoFaultInjectionEnable!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoFaultInjectionEnable!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
    }

    public void IoFaultInjectionDisable(IOHandle hIo)
    {
      try
      {
        IoFaultInjectionDisableDLL(hIo.Value);
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoFaultInjectionDisable!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoFaultInjectionDisable!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
    }

    /// <summary>
    /// The array is pinned only for the duration of the native call, and the wrapper keeps no
    /// reference to it afterwards.
    /// </summary>
    public void IoFaultInjectionSetValue(IOHandle hIo, byte[] sourceBuffer, int size)
    {
      try
      {
        IoFaultInjectionSetValueDLL(hIo.Value, sourceBuffer, size);
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoFaultInjectionSetValue!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoFaultInjectionSetValue!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
    }

    /// <summary>
    /// Fills destBuffer in place; unlike IoRead it takes the array by value, which gives the caller
    /// the same result because the array object itself is shared.
    /// </summary>
    public void IoFaultInjectionGetValue(IOHandle hIo, byte[] destBuffer, int size)
    {
      try
      {
        IoFaultInjectionGetValueDLL(hIo.Value, destBuffer, size);
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoFaultInjectionGetValue!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoFaultInjectionGetValue!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
    }

    /// <summary>
    /// With a caller test like result == 1 the -1 failure value reads as not enabled, while with
    /// result != 0 it reads as enabled, so the failure case needs its own check.
    /// </summary>
    public int IoFaultInjectionIsEnabled(IOHandle hIo)
    {
      try
      {
        return IoFaultInjectionIsEnabledDLL(hIo.Value);
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoFaultInjectionIsEnabled!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoFaultInjectionIsEnabled!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      return -1;
    }

    /// <summary>
    /// The override wrappers follow the fault-injection wrappers line for line, differing only in
    /// the export they call and the text of their messages.
    /// </summary>
    public void IoOverrideEnable(IOHandle hIo)
    {
      try
      {
        IoOverrideEnableDLL(hIo.Value);
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoOverrideEnable!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoOverrideEnable!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
    }

    public void IoOverrideDisable(IOHandle hIo)
    {
      try
      {
        IoOverrideDisableDLL(hIo.Value);
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoOverrideDisable!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoOverrideDisable!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
    }

    /// <summary>
    /// sourceBuffer and size go to the override export exactly as given; the wrapper keeps no copy,
    /// so reading the value back has to go through IoOverrideGetValue.
    /// </summary>
    public void IoOverrideSetValue(IOHandle hIo, byte[] sourceBuffer, int size)
    {
      try
      {
        IoOverrideSetValueDLL(hIo.Value, sourceBuffer, size);
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoOverrideSetValue!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoOverrideSetValue!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
    }

    public void IoOverrideGetValue(IOHandle hIo, byte[] destBuffer, int size)
    {
      try
      {
        IoOverrideGetValueDLL(hIo.Value, destBuffer, size);
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoOverrideGetValue!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoOverrideGetValue!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
    }

    /// <summary>
    /// -1 comes only from the catch path; on success the native int is returned unchanged.
    /// </summary>
    public int IoOverrideIsEnabled(IOHandle hIo)
    {
      try
      {
        return IoOverrideIsEnabledDLL(hIo.Value);
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoOverrideIsEnabled!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoOverrideIsEnabled!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      return -1;
    }

    /// <summary>
    /// The tool-master calls reach separate exports from the override calls, so enabling one group
    /// here sends nothing to the other.
    /// </summary>
    public void IoToolMasterOverrideEnable(IOHandle hIo)
    {
      try
      {
        IoToolMasterOverrideEnableDLL(hIo.Value);
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoToolMasterOverrideEnable!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoToolMasterOverrideEnable!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
    }

    public void IoToolMasterOverrideDisable(IOHandle hIo)
    {
      try
      {
        IoToolMasterOverrideDisableDLL(hIo.Value);
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoToolMasterOverrideDisable!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoToolMasterOverrideDisable!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
    }

    /// <summary>
    /// Same pinned-array passing as the other set-value wrappers; size is forwarded without being
    /// compared with sourceBuffer.Length.
    /// </summary>
    public void IoToolMasterOverrideSetValue(IOHandle hIo, byte[] sourceBuffer, int size)
    {
      try
      {
        IoToolMasterOverrideSetValueDLL(hIo.Value, sourceBuffer, size);
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoToolMasterOverrideSetValue!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoToolMasterOverrideSetValue!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
    }

    public void IoToolMasterOverrideGetValue(IOHandle hIo, byte[] destBuffer, int size)
    {
      try
      {
        IoToolMasterOverrideGetValueDLL(hIo.Value, destBuffer, size);
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoToolMasterOverrideGetValue!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoToolMasterOverrideGetValue!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
    }

    /// <summary>
    /// Same int result with -1 on failure as the other is-enabled wrappers.
    /// </summary>
    public int IoToolMasterOverrideIsEnabled(IOHandle hIo)
    {
      try
      {
        return IoToolMasterOverrideIsEnabledDLL(hIo.Value);
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoToolMasterOverrideIsEnabled!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoToolMasterOverrideIsEnabled!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      return -1;
    }

    /// <summary>
    /// Activation is keyed by the name string with an int trigger value; the native result is
    /// returned as is, or -1 after a caught exception.
    /// </summary>
    public int IoProbeActivate(string name, int triggerValue)
    {
      try
      {
        return IoProbeActivateDLL(name, triggerValue);
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoProbeActivate!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoProbeActivate!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      return -1;
    }

    /// <summary>
    /// destBuffer is ref but only its contents change; nrOfValues is forwarded as given, and the
    /// native int result is returned untouched on success.
    /// </summary>
    public int IoReadProbe(string name, ref byte[] destBuffer, int nrOfValues)
    {
      try
      {
        return IoReadProbeDLL(name, destBuffer, nrOfValues);
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoReadProbe!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoReadProbe!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      return -1;
    }

    /// <summary>
    /// The name is sent anew on each call; nothing on the managed side remembers which probes were
    /// activated, so deactivation relies entirely on the native side matching the name.
    /// </summary>
    public int IoProbeDeactivate(string name)
    {
      try
      {
        return IoProbeDeactivateDLL(name);
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoProbeDeactivate!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoProbeDeactivate!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      return -1;
    }

    /// <summary>
    /// Returns the native status for the named probe; a caller testing result != 0 would read the
    /// -1 failure value as activated.
    /// </summary>
    public int IoIsProbeActivated(string name)
    {
      try
      {
        return IoIsProbeActivatedDLL(name);
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoIsProbeActivated!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoIsProbeActivated!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      return -1;
    }

    /// <summary>
    /// Failure follows the void-wrapper pattern of console text plus two dialogs, with no result
    /// the caller can test.
    /// </summary>
    public void IoProbeResetTime()
    {
      try
      {
        IoProbeResetTimeDLL();
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      System.Console.WriteLine("Unable to perform IoProbeResetTime!");
      System.Windows.Forms.MessageBox.Show("Unable to perform IoProbeResetTime!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
    }

    /// <summary>
    /// Reads the version resource of the library file instead of calling into it, so this method
    /// needs no export from SimIoPortDLL; both out strings are assigned on every path, either to
    /// the file's text or to "error".
    /// </summary>
    public void SimIoPort_GetVersionAndCopyright(out string version, out string copyright)
    {
      try
      {
        FileVersionInfo fileInfo;
        // A relative path resolves against the process's current working directory, which can
        // differ from the executable's folder; a copy found there is preferred.
        if (File.Exists("SimIoPortDLL.dll"))
        {
          fileInfo = FileVersionInfo.GetVersionInfo("SimIoPortDLL.dll");
        }
        else
        {
          // The fallback joins the system directory and the file name without checking that the
          // file exists; if it does not, GetVersionInfo throws FileNotFoundException and the
          // general catch handles it.
          fileInfo = FileVersionInfo.GetVersionInfo(Environment.SystemDirectory + "\\SimIoPortDLL.dll");
        }
        // FileVersion and LegalCopyright can be null when the file has no such resource;
        // ToCharArray then throws NullReferenceException, which the general catch turns into the
        // "error" results. Copying through ToCharArray gives a string equal to the original text.
        version = "Version " 
          + new String(fileInfo.FileVersion.ToCharArray());
        // If only this line throws, version has already been assigned, but the code after the
        // catches overwrites it with "error", so the two outputs always fail together.
        copyright = new String(fileInfo.LegalCopyright.ToCharArray());
        return;
      }
      catch (System.DllNotFoundException e)
      {
        System.Console.WriteLine(e.ToString());
        System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
      }
      catch (System.EntryPointNotFoundException e)
      {
        System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      catch (System.Exception e)
      {
        System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        System.Console.WriteLine(e.ToString());
      }
      // Unlike the other wrappers, this path shows no "Unable to perform" dialog; the one catch
      // dialog and the "error" strings are the only failure signal.
      version = "error";
      copyright = "error";
      return;
    }
    #endregion METHODIS

  }
}
