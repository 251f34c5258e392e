/*
 * Exposes a native interrupt-simulation library as static managed methods that register event and
 * timer callbacks, look up handles by name, and set, reset or remove them. The native calls return
 * plain integers, which are wrapped in ISR_Handle, whose constructor raises anything below -1 to
 * -1. The set, reset and remove calls pass that Value back to the native side. Every wrapper
 * catches all exceptions, writes them to the console and shows a warning box, then returns null or
 * false. A failed call is therefore never rethrown to the caller.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System;

namespace Briberix.CaldaRex
{
    /// <summary>
    /// Marshaled to native code as a stdcall-compatible function pointer; param is the raw pointer
    /// the caller supplies at registration, and the managed side never dereferences it.
    /// </summary>
    public unsafe delegate bool EventInterrupt(void* param);
    /// <summary>
    /// Same as EventInterrupt but with two extra int arguments, matching the period and offset
    /// given to Interrupt_RegisterTimer.
    /// </summary>
    public unsafe delegate bool TimerInterrupt(void* param, int period, int offset);

    /// <summary>
    /// Immutable holder for a native integer handle, with -1 used as the value meaning no handle.
    /// </summary>
    public class ISR_Handle
    {
        /// <summary>
        /// Kept at -1 or above by both constructors.
        /// </summary>
        int val;

        /// <summary>
        /// A default-built handle carries -1, the same value a negative native result turns into.
        /// </summary>
        public ISR_Handle()
        {
            val = -1;
        }
        public ISR_Handle(int inVal)
        {
            // Clamps the native result, e.g. -5 becomes -1 while 0 and 3 pass through unchanged,
            // so callers need test only for -1.
            val = Math.Max(-1, inVal);
        }

        /// <summary>
        /// Read-only, so a handle cannot be retargeted after construction.
        /// </summary>
        public int Value { get { return val; } }
    }

    /// <summary>
    /// Static facade over the native exports; it holds no state, so all handle bookkeeping lives in
    /// the native library.
    /// </summary>
    public static class SimInterrupt
    {
        /// <summary>
        /// The library is loaded on first use, so a missing DLL or export surfaces as an exception
        /// at the first call, where the wrappers catch it. Strings use the default ANSI marshaling,
        /// and bool returns are read as 4-byte Win32 BOOL values.
        /// </summary>
        [DllImport("SimInterruptDLL", CallingConvention = CallingConvention.StdCall)]
        static extern unsafe int SimInterrupt_RegisterEventDLL(EventInterrupt isr, void* param, string name);

        [DllImport("SimInterruptDLL", CallingConvention = CallingConvention.StdCall)]
        static extern unsafe int SimInterrupt_RegisterTimerDLL(TimerInterrupt isr, void* param, int period, int offset);

        [DllImport("SimInterruptDLL", CallingConvention = CallingConvention.StdCall)]
        static extern int SimInterrupt_GetHandleDLL(string name);

        [DllImport("SimInterruptDLL", CallingConvention = CallingConvention.StdCall)]
        static extern bool SimInterrupt_SetEventDLL(int hEvent);

        [DllImport("SimInterruptDLL", CallingConvention = CallingConvention.StdCall)]
        static extern bool SimInterrupt_ResetEventDLL(int hEvent);

        [DllImport("SimInterruptDLL", CallingConvention = CallingConvention.StdCall)]
        static extern bool SimInterrupt_ResetThisEventDLL();

        [DllImport("SimInterruptDLL", CallingConvention = CallingConvention.StdCall)]
        static extern bool SimInterrupt_RemoveEventDLL(int hEvent);

        [DllImport("SimInterruptDLL", CallingConvention = CallingConvention.StdCall)]
        static extern bool SimInterrupt_RemoveTimerDLL(int hEvent);

        /// <summary>
        /// Returns null only when an exception was caught; a negative native result still yields a
        /// non-null handle with Value -1, so callers must check both. The native side holds a
        /// pointer to isr, so the caller keeps the delegate reachable for as long as it stays
        /// registered, or it may be collected.
        /// </summary>
        public static unsafe ISR_Handle Interrupt_RegisterEvent(EventInterrupt isr, void* param, string name)
        {
            try {
                // On success the native int goes through the clamping constructor.
                return new ISR_Handle(SimInterrupt_RegisterEventDLL(isr, param, name));
            }
            catch (DllNotFoundException e) {
                Console.WriteLine(e.ToString());
                // MessageBox.Show is modal, so the calling thread blocks until the user dismisses
                // the box.
                MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (EntryPointNotFoundException e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // Reached only after one of the catches has run, so the user sees a second warning
            // box.
            Console.WriteLine("Unable to perform Interrupt_RegisterEvent!");
            MessageBox.Show("Unable to perform Interrupt_RegisterEventt!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // Null here, not a -1 handle, tells an exception apart from a native failure.
            return null;
        }

        /// <summary>
        /// Same pattern as Interrupt_RegisterEvent; period and offset are passed to the native call
        /// unchanged.
        /// </summary>
        public static unsafe ISR_Handle Interrupt_RegisterTimer(TimerInterrupt isr, void* param, int period, int offset)
        {
            try {
                return new ISR_Handle(SimInterrupt_RegisterTimerDLL(isr, param, period, offset));
            }
            catch (DllNotFoundException e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (EntryPointNotFoundException e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            Console.WriteLine("Unable to perform Interrupt_RegisterTimer!");
            MessageBox.Show("Unable to perform Interrupt_RegisterTimer!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return null;
        }
        /// <summary>
        /// Resolves a name given at event registration into a handle. A negative native result
        /// becomes Value -1, and null means an exception was caught.
        /// </summary>
        public static ISR_Handle Interrupt_GetHandle(string name)
        {
            try {
                return new ISR_Handle(SimInterrupt_GetHandleDLL(name));
            }
            catch (DllNotFoundException e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (EntryPointNotFoundException e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            Console.WriteLine("Unable to perform Interrupt_GetHandle!\n");
            MessageBox.Show("Unable to perform Interrupt_GetHandle!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return null;
        }

        /// <summary>
        /// A null hInterrupt throws NullReferenceException on .Value, which the general catch turns
        /// into the warning boxes and a false result. False therefore means either a native failure
        /// or a caught exception.
        /// </summary>
        public static bool Interrupt_SetEvent(ISR_Handle hInterrupt)
        {
            try {
                return SimInterrupt_SetEventDLL(hInterrupt.Value);
            }
            catch (DllNotFoundException e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (EntryPointNotFoundException e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            Console.WriteLine("Unable to perform Interrupt_SetEvent!\n");
            MessageBox.Show("Unable to perform Interrupt_SetEvent!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>
        /// Same shape as Interrupt_SetEvent, calling the native reset export with the handle's
        /// Value.
        /// </summary>
        public static bool Interrupt_ResetEvent(ISR_Handle hInterrupt)
        {
            try {
                return SimInterrupt_ResetEventDLL(hInterrupt.Value);
            }
            catch (DllNotFoundException e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (EntryPointNotFoundException e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            Console.WriteLine("Unable to perform Interrupt_ResetEvent!\n");
            MessageBox.Show("Unable to perform Interrupt_ResetEvent!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>
        /// Passes no handle, so which event is reset is decided entirely by the native library.
        /// </summary>
        public static bool Interrupt_ResetThisEvent()
        {
            try {
                return SimInterrupt_ResetThisEventDLL();
            }
            catch (DllNotFoundException e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (EntryPointNotFoundException e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            Console.WriteLine("Unable to perform Interrupt_ResetThisEvent!\n");
            MessageBox.Show("Unable to perform Interrupt_ResetThisEvent!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }
       
        /// <summary>
        /// The ISR_Handle object still holds its old Value after removal; the caller has to drop
        /// it, since nothing here marks it as removed.
        /// </summary>
        public static bool Interrupt_RemoveEvent(ISR_Handle hInterrupt)
        {
            try {
                return SimInterrupt_RemoveEventDLL(hInterrupt.Value);
            }
            catch (DllNotFoundException e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (EntryPointNotFoundException e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            Console.WriteLine("Unable to perform Interrupt_RemoveEvent!\n");
            MessageBox.Show("Unable to perform Interrupt_RemoveEvent!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>
        /// A separate native export from RemoveEvent. The wrapper does not check which registration
        /// call produced the handle.
        /// </summary>
        public static bool Interrupt_RemoveTimer(ISR_Handle hInterrupt)
        {
            try {
                return SimInterrupt_RemoveTimerDLL(hInterrupt.Value);
            }
            catch (DllNotFoundException e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (EntryPointNotFoundException e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception e) {
                Console.WriteLine(e.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            Console.WriteLine("Unable to perform Interrupt_RemoveTimer!\n");
            MessageBox.Show("Unable to perform Interrupt_RemoveTimer!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }
    }
}
