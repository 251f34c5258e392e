/*
 * Exposes a native SimMemory library to managed code through a block of P/Invoke declarations and
 * one instance wrapper per export. Each wrapper passes its arguments to the native call unchanged
 * and returns the native result. If the call throws, the wrapper logs the exception to the
 * console, shows a modal warning box and returns 0 or false instead of rethrowing. SimMemoryOpen
 * returns an int, and every other wrapper except SimMemoryGetMemModuleInfo takes an int
 * hInterface. The class has no fields, so the wrappers share no managed state between calls.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace Briberix.CaldaRex
{
    /// <summary>
    /// Members are numbered implicitly from 0 (UndefinedMemType) to 5 (EEPROM8) and reach native
    /// code as those integers, so inserting or reordering members changes the values the library
    /// receives.
    /// </summary>
    public enum MemType
    {
        UndefinedMemType,
        Eeprom,
        Flash,
        ROM8,
        RAM8,
        EEPROM8,
    }

    /// <summary>
    /// The raw extern declarations are public as well as the wrappers, so a caller can skip the
    /// exception handling by calling the DLL methods directly.
    /// </summary>
    public class SimMemory
    {
        #region SIMMEMORY DLL INTERFACE

        /// <summary>
        /// StdCall has to match how the library exports these functions. The library is resolved
        /// when an extern is first called, not when the class loads, which is why a missing DLL
        /// shows up as an exception inside the wrappers' try blocks.
        /// </summary>
        [DllImport("SimMemory", CallingConvention = CallingConvention.StdCall)]
	    public static extern int SimMemoryDLLOpen(
            string fileName,
            MemType memType,
            string memName, 
            uint memSize,
            uint memBlockCount,
            uint[] memBlockSize);
	
        [DllImport("SimMemory", CallingConvention = CallingConvention.StdCall)]
	    public static extern bool SimMemoryDLLClose(
            int hInterface);
    
        /// <summary>
        /// data is handed over as a plain buffer next to length, and nothing here checks length
        /// against data.Length.
        /// </summary>
        [DllImport("SimMemory", CallingConvention = CallingConvention.StdCall)]
	    public static extern bool SimMemoryDLLRead(
            int hInterface,
            uint memAddress,
            byte[] data,
            uint length);

        [DllImport("SimMemory", CallingConvention = CallingConvention.StdCall)]
	    public static extern bool SimMemoryDLLWrite(
            int hInterface,
            uint memAddress,
            byte[] data,
            uint length);

        [DllImport("SimMemory", CallingConvention = CallingConvention.StdCall)]
	    public static extern bool SimMemoryDLLErase(
            int hInterface);

        [DllImport("SimMemory", CallingConvention = CallingConvention.StdCall)]
	    public static extern bool SimMemoryDLLEraseBlock(
            int hInterface,
            uint blockIndex);
       
        /// <summary>
        /// blockIndex is ref so that the native call can write the index it finds for memAddress
        /// back into the caller's variable.
        /// </summary>
        [DllImport("SimMemory", CallingConvention = CallingConvention.StdCall)]
	    public static extern bool SimMemoryDLLGetBlockIndex(
            int hInterface,
            uint memAddress,
            ref uint blockIndex);

        /// <summary>
        /// Both memAddress and memBlockSize are outputs here, returned through ref for the block
        /// given by blockIndex.
        /// </summary>
        [DllImport("SimMemory", CallingConvention = CallingConvention.StdCall)]
	    public static extern bool SimMemoryDLLGetBlockInfo(
            int hInterface,
            uint blockIndex,
            ref uint memAddress,
            ref uint memBlockSize);

        /// <summary>
        /// Takes a file name instead of a handle. The name comes back in the StringBuilder that the
        /// wrapper supplies, not as a return value.
        /// </summary>
        [DllImport("SimMemory", CallingConvention = CallingConvention.StdCall)]
	    public static extern bool SimMemoryDLLGetMemModuleInfo(
            string fileName,
            ref MemType memType,
            StringBuilder memName,
            ref uint memSize,
            ref uint memBlockCount);
	
        /// <summary>
        /// Declared as returning bool, which the wrapper passes through unchanged.
        /// </summary>
        [DllImport("SimMemory", CallingConvention = CallingConvention.StdCall)]
	    public static extern bool SimMemoryDLLGetLastError(
            int hInterface);

        #endregion


        /// <summary>
        /// Returns the native int as it is. After a caught exception it returns 0, so the value
        /// alone cannot tell a thrown failure from a native result of 0.
        /// </summary>
        public int SimMemoryOpen(
            string fileName,
            MemType memType,
            string memName, 
            uint memSize,
            uint memBlockCount,
            uint[] memBlockSize)
        {
            try
            {
                return SimMemoryDLLOpen(
                    fileName,
                    memType,
                    memName,
                    memSize,
                    memBlockCount,
                    memBlockSize);
            }
            catch (System.DllNotFoundException e)
            {
                // This branch logs before it shows the box, while the other two branches do the
                // reverse. MessageBox.Show is modal, so the calling thread waits until the user
                // clicks OK.
                Console.WriteLine(e.ToString());
                MessageBox.Show("Dll not found!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (System.EntryPointNotFoundException e)
            {
                // Raised when the library loads but lacks the named export. This catch and the
                // DllNotFoundException catch must stay ahead of the general Exception catch, which
                // the compiler would otherwise reject as unreachable ordering.
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            catch (System.Exception e)
            {
                MessageBox.Show("An exceptional event occured!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            // Reached only after one of the catch blocks has run, because the try returns whenever
            // the native call completes.
            Console.WriteLine("This should not occur!");
            return 0;
        }

         /// <summary>
         /// Returns false both when the library reports failure and when the call throws, so
         /// callers see the same value in either case.
         /// </summary>
         public bool SimMemoryClose(
            int hInterface)
        {
            try
            {
                return SimMemoryDLLClose(
                    hInterface);
            }
            catch (System.DllNotFoundException e)
            {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Dll not found!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (System.EntryPointNotFoundException e)
            {
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            catch (System.Exception e)
            {
                MessageBox.Show("An exceptional event occured!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            Console.WriteLine("This should not occur!");
            return false;
        }

        /// <summary>
        /// data is ref but never reassigned here, so the native call receives the caller's own
        /// array as its buffer. length is not checked against data.Length before the call.
        /// </summary>
        public bool SimMemoryRead(
            int hInterface,
            uint memAddress,
            ref byte[] data,
            uint length)
        {
            try
            {
                return SimMemoryDLLRead(
                    hInterface,
                    memAddress,
                    data,
                    length);
            }
            catch (System.DllNotFoundException e)
            {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Dll not found!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (System.EntryPointNotFoundException e)
            {
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            catch (System.Exception e)
            {
                MessageBox.Show("An exceptional event occured!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            Console.WriteLine("This should not occur!");
            return false;
        }

        /// <summary>
        /// Unlike SimMemoryRead, data is taken by value, and the array and length go to the native
        /// call exactly as given.
        /// </summary>
        public bool SimMemoryWrite(
            int hInterface,
            uint memAddress,
            byte[] data,
            uint length)
        {
            try
            {
                return SimMemoryDLLWrite(
                    hInterface,
                    memAddress,
                    data,
                    length);
            }
            catch (System.DllNotFoundException e)
            {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Dll not found!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (System.EntryPointNotFoundException e)
            {
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            catch (System.Exception e)
            {
                MessageBox.Show("An exceptional event occured!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            Console.WriteLine("This should not occur!");
            return false;
        }

        /// <summary>
        /// Acts on the whole memory named by hInterface, while SimMemoryEraseBlock targets a single
        /// block index.
        /// </summary>
        public bool SimMemoryErase(
            int hInterface)
        {
            try
            {
                return SimMemoryDLLErase(
                    hInterface);
            }
            catch (System.DllNotFoundException e)
            {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Dll not found!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (System.EntryPointNotFoundException e)
            {
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            catch (System.Exception e)
            {
                MessageBox.Show("An exceptional event occured!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            Console.WriteLine("This should not occur!");
            return false; 
        }
       
        /// <summary>
        /// blockIndex has the same uint type that SimMemoryGetBlockIndex writes out, so an address
        /// can be turned into an index and then passed here.
        /// </summary>
        public bool SimMemoryEraseBlock(
            int hInterface,
            uint blockIndex)
        {
            try
            {
                return SimMemoryDLLEraseBlock(
                    hInterface,
                    blockIndex);
            }
            catch (System.DllNotFoundException e)
            {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Dll not found!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (System.EntryPointNotFoundException e)
            {
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            catch (System.Exception e)
            {
                MessageBox.Show("An exceptional event occured!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            Console.WriteLine("This should not occur!");
            return false;
        }

        /// <summary>
        /// If the library cannot be loaded, blockIndex keeps the value the caller passed in,
        /// because only the native call writes to it.
        /// </summary>
        public bool SimMemoryGetBlockIndex(
            int hInterface,
            uint memAddress,
            ref uint blockIndex)
        {
            try
            {
                return SimMemoryDLLGetBlockIndex(
                    hInterface,
                    memAddress,
                    ref blockIndex);
            }
            catch (System.DllNotFoundException e)
            {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Dll not found!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (System.EntryPointNotFoundException e)
            {
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            catch (System.Exception e)
            {
                MessageBox.Show("An exceptional event occured!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            Console.WriteLine("This should not occur!");
            return false;
        }
        
        /// <summary>
        /// Runs in the opposite direction to SimMemoryGetBlockIndex. It takes a block index and
        /// fills memAddress and memBlockSize through ref.
        /// </summary>
        public bool SimMemoryGetBlockInfo(
            int hInterface,
            uint blockIndex,
            ref uint memAddress,
            ref uint memBlockSize)
        {
            try
            {
                return SimMemoryDLLGetBlockInfo(
                    hInterface,
                    blockIndex,
                    ref memAddress,
                    ref memBlockSize);
            }
            catch (System.DllNotFoundException e)
            {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Dll not found!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (System.EntryPointNotFoundException e)
            {
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            catch (System.Exception e)
            {
                MessageBox.Show("An exceptional event occured!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            Console.WriteLine("This should not occur!");
            return false;
        }

        /// <summary>
        /// Handles exceptions the same way as the other wrappers. memName, however, reaches the
        /// caller only as a copy taken after a successful call.
        /// </summary>
        public bool SimMemoryGetMemModuleInfo(
            string fileName,
            ref MemType memType,
            ref string memName,
            ref uint memSize,
            ref uint memBlockCount)
        {
            try
            {
                // The capacity of 100 sets the size of the buffer given to native code for the
                // name. No length argument goes with it, so this capacity is the only size the
                // call is given.
                StringBuilder memNameBuilder = new StringBuilder(100);
                bool success = SimMemoryDLLGetMemModuleInfo(
                    fileName,
                    ref memType,
                    memNameBuilder,
                    ref memSize,
                    ref memBlockCount);
                // memName is copied only on success, so on failure it keeps the caller's value.
                // For example, a caller passing null gets null back after a false result. memType,
                // memSize and memBlockCount are ref arguments handed straight to the native call.
                if (success)
                {
                    memName = memNameBuilder.ToString();
                }
                return success;
            }
            catch (System.DllNotFoundException e)
            {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Dll not found!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (System.EntryPointNotFoundException e)
            {
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            catch (System.Exception e)
            {
                MessageBox.Show("An exceptional event occured!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            Console.WriteLine("This should not occur!");
            return false;
        }

        /// <summary>
        /// Passes the native bool through, and a caught exception also produces false.
        /// </summary>
        public bool SimMemoryGetLastError(
            int hInterface)
        {
            try
            {
                return SimMemoryDLLGetLastError(
                    hInterface);
            }
            catch (System.DllNotFoundException e)
            {
                Console.WriteLine(e.ToString());
                MessageBox.Show("Dll not found!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (System.EntryPointNotFoundException e)
            {
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            catch (System.Exception e)
            {
                MessageBox.Show("An exceptional event occured!", "Trace",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(e.ToString());
            }
            // As in the other wrappers, false on this path means an exception was caught and
            // reported, not that the library returned false.
            Console.WriteLine("This should not occur!");
            return false;
        }
    }
}
