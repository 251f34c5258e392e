/*
 * Wraps the stdcall exports of a native library named SimLin in static C# methods that never let
 * an exception escape. Each wrapper makes one native call and returns its result. If the call
 * throws, the wrapper writes the exception to the console, shows a warning dialog, shows a second
 * dialog naming the operation, and returns a fallback value. SIM_LINOpen turns a network name into
 * a uint handle, and every other wrapper except SIM_LINGetLastError takes that handle back. Frame
 * payloads and schedules cross the boundary by reference as the sequential structs declared at the
 * end.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace SimLinCS
{
    /// <summary>
    /// Holds no state, and all of its members are static, so the native library is the only place a
    /// handle's state lives between calls.
    /// </summary>
    public class SimLin
    {
        #region DLLImports

        /// <summary>
        /// The runtime resolves the "SimLin" library and its entry point on the first call through
        /// this declaration, not when the class loads. A missing library or export therefore shows
        /// up as an exception inside the wrapper's try block.
        /// </summary>
        [DllImport("SimLin", CallingConvention = CallingConvention.StdCall)]
        static extern uint SIM_LIN_DLLOpen(String name);

        [DllImport("SimLin", CallingConvention = CallingConvention.StdCall)]
        static extern int SIM_LIN_DLLClose(uint hdl);

        [DllImport("SimLin", CallingConvention = CallingConvention.StdCall)]
        static extern int SIM_LIN_DLLInitNode(uint hdl, int role);

        [DllImport("SimLin", CallingConvention = CallingConvention.StdCall)]
        static extern int SIM_LIN_DLLSetData(uint hdl, byte id, ref SIM_LINData pMessage);

        [DllImport("SimLin", CallingConvention = CallingConvention.StdCall)]
        static extern int SIM_LIN_DLLGetData(uint hdl, byte id, ref SIM_LINData pMessage);

        [DllImport("SimLin", CallingConvention = CallingConvention.StdCall)]
        static extern int SIM_LIN_DLLClearData(uint hdl, byte id);

        [DllImport("SimLin", CallingConvention = CallingConvention.StdCall)]
        static extern int SIM_LIN_DLLSendHeader(uint hdl, byte id);

        [DllImport("SimLin", CallingConvention = CallingConvention.StdCall)]
        static extern int SIM_LIN_DLLInstallSchedule(uint hdl, ref SIM_LINSchedule pSchedule);

        [DllImport("SimLin", CallingConvention = CallingConvention.StdCall)]
        static extern int SIM_LIN_DLLStartSchedule(uint hdl);

        [DllImport("SimLin", CallingConvention = CallingConvention.StdCall)]
        static extern int SIM_LIN_DLLStopSchedule(uint hdl);

        /// <summary>
        /// Takes no handle, so whatever it returns is not tied to a particular opened network.
        /// </summary>
        [DllImport("SimLin", CallingConvention = CallingConvention.StdCall)]
        static extern int SIM_LIN_DLLGetLastError();

        #endregion

        #region DLLFunctions

        public static uint SIM_LINOpen(string pNetName)
        {
            // The three catch clauses run from most to least specific. The compiler rejects the
            // general Exception clause if it comes first, so new specific catches must go above
            // it.
            try
            {
                return SIM_LIN_DLLOpen(pNetName);
            }
            catch (DllNotFoundException exc)
            {
                // Logs the full exception text first, because the dialog that follows shows only a
                // fixed message.
                Console.WriteLine(exc.ToString());
                // MessageBox.Show is modal and blocks the calling thread until the user closes it.
                // Every failing call therefore stops the caller twice, once here and once for the
                // dialog at the end of the method.
                MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (EntryPointNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // Reached only after one of the catches has run, since a successful native call
            // returns from inside the try block.
            Console.WriteLine("Unable to perform SIM_LINOpen!");
            MessageBox.Show("Unable to perform SIM_LINOpen!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // The fallback here is uint.MaxValue, unlike the 0 used by the other wrappers. A
            // caller checking for a failed open compares the handle against uint.MaxValue, not 0.
            return uint.MaxValue;
        }

        public static int SIM_LINClose(uint handle)
        {
            try
            {
                // The handle is passed through unchanged, and nothing here stops it from being the
                // uint.MaxValue fallback of a failed open.
                return SIM_LIN_DLLClose(handle);
            }
            catch (DllNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (EntryPointNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Console.WriteLine("Unable to perform SIM_LINClose!");
            MessageBox.Show("Unable to perform SIM_LINClose!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // A fallback of 0 has the same value as a native return of 0. The console line and the
            // dialogs are the only sign that the call never reached the library.
            return 0;
        }

        public static int SIM_LINInitNode(uint handle, int role)
        {
            try
            {
                // The role is forwarded as a plain int, with no range check on this side.
                return SIM_LIN_DLLInitNode(handle, role);
            }
            catch (DllNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (EntryPointNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Console.WriteLine("Unable to perform SIM_LINInitNode!");
            MessageBox.Show("Unable to perform SIM_LINInitNode!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return 0;
        }

        public static int SIM_LINSetData(uint handle, byte id, ref SIM_LINData pMessage)
        {
            try
            {
                // The struct is blittable, so the marshaller can pin it and pass its address
                // without copying the eight fields one by one.
                return SIM_LIN_DLLSetData(handle, id, ref pMessage);
            }
            catch (DllNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (EntryPointNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Console.WriteLine("Unable to perform SIM_LINSetData!");
            MessageBox.Show("Unable to perform SIM_LINSetData!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // On failure the caller's SIM_LINData is left as it was before the call, because the
            // native side never ran.
            return 0;
        }

        public static int SIM_LINGetData(uint handle, byte id, ref SIM_LINData pMessage)
        {
            try
            {
                // A caller reading a frame should check the return value before trusting pMessage.
                // If the wrapper falls back, the struct still holds whatever the caller put in it.
                return SIM_LIN_DLLGetData(handle, id, ref pMessage);
            }
            catch (DllNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (EntryPointNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Console.WriteLine("Unable to perform SIM_LINGetData!");
            MessageBox.Show("Unable to perform SIM_LINGetGata!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return 0;
        }

        public static int SIM_LINClearData(uint handle, byte id)
        {
            try
            {
                // Takes only the handle and the id, so the data cleared is selected by id alone.
                return SIM_LIN_DLLClearData(handle, id);
            }
            catch (DllNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (EntryPointNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Console.WriteLine("Unable to perform SIM_LINClearData!");
            MessageBox.Show("Unable to perform SIM_LINClearData!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return 0;
        }

        public static int SIM_LINSendHeader(uint handle, byte id)
        {
            try
            {
                // The id is one byte, so values above 255 cannot reach this call without an
                // explicit cast at the caller.
                return SIM_LIN_DLLSendHeader(handle, id);
            }
            catch (DllNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (EntryPointNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Console.WriteLine("Unable to perform SIM_LINSendHeader!");
            MessageBox.Show("Unable to perform SIM_LINSendHeader!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return 0;
        }

        public static int SIM_LINInstallSchedule(uint handle, ref SIM_LINSchedule pSchedule)
        {
            try
            {
                // Passes a pointer to the 12-byte SIM_LINSchedule, which holds one entry inline
                // followed by the count.
                return SIM_LIN_DLLInstallSchedule(handle, ref pSchedule);
            }
            catch (DllNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (EntryPointNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Console.WriteLine("Unable to perform SIM_LINInstallSchedule!");
            MessageBox.Show("Unable to perform SIM_LINInstallSchedule!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return 0;
        }

        public static int SIM_LINStartSchedule(uint handle)
        {
            try
            {
                // Takes no schedule argument, so it relies on whatever the native side already
                // holds for this handle.
                return SIM_LIN_DLLStartSchedule(handle);
            }
            catch (DllNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (EntryPointNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Console.WriteLine("Unable to perform SIM_LINStartSchedule!");
            MessageBox.Show("Unable to perform SIM_LINStartSchedule!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return 0;
        }

        public static int SIM_LINStopSchedule(uint handle)
        {
            try
            {
                // Like the other wrappers, a thrown exception here ends in two dialogs and a 0
                // result, not an exception for the caller.
                return SIM_LIN_DLLStopSchedule(handle);
            }
            catch (DllNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (EntryPointNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Console.WriteLine("Unable to perform SIM_LINStopSchedule!");
            MessageBox.Show("Unable to perform SIM_LINStopSchedule!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return 0;
        }

        public static int SIM_LINGetLastError()
        {
            try
            {
                // The error query goes through the same guarded path. If the library itself cannot
                // be loaded, this returns 0 after showing the dialogs, like any other call.
                return SIM_LIN_DLLGetLastError();
            }
            catch (DllNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Dll not found!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (EntryPointNotFoundException exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Console.WriteLine("Unable to perform SIM_LINGetLastError!");
            MessageBox.Show("Unable to perform SIM_LINGetLastError!", "Trace", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // A 0 from this method may be the fallback, not a native error code, so it cannot
            // confirm that the library reported no error.
            return 0;
        }

        #endregion
    };

    #region Structures

    /// <summary>
    /// Eight separate byte fields give a fixed 8-byte sequential layout with no array marshalling.
    /// The fields are public, so callers put a payload in and read one out.
    /// </summary>
    public struct SIM_LINData
    {
        /// <summary>
        /// With sequential layout and byte fields, data0 sits at offset 0 and data7 at offset 7,
        /// giving 8 bytes with no padding.
        /// </summary>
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
    /// Under the default sequential layout, id takes offset 0, three padding bytes follow, and
    /// delay sits at offset 4 with 4-byte alignment, for 8 bytes in total.
    /// </summary>
    public struct SIM_LINScheduleEntryStruct
    { 
        /// <summary>
        /// The id is a single byte, the same type the per-id data and header wrappers take.
        /// </summary>
        public byte id;

        /// <summary>
        /// Stored as a 32-bit signed int. Its units are whatever the native schedule expects, and
        /// nothing on the C# side converts them.
        /// </summary>
        public int delay;
    };

    /// <summary>
    /// The marshalled layout is one entry (8 bytes) followed by the count at offset 8, 12 bytes in
    /// total.
    /// </summary>
    public struct SIM_LINSchedule
    { 
        /// <summary>
        /// A single struct field, not an array, so the managed type carries room for exactly one id
        /// and delay pair.
        /// </summary>
        public SIM_LINScheduleEntryStruct entries;

        /// <summary>
        /// No wrapper sets or checks this count, so whatever the caller stores is passed to the
        /// native side unchanged.
        /// </summary>
        public int cEntries;
    };

    #endregion
}
