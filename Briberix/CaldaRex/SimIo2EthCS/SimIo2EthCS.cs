/*
 * Wraps four stdcall exports of the native SimIo2Eth library behind instance methods: start a
 * server on a port, run an execute step, and set or clear a log callback. Each public method
 * forwards straight to its import and catches every exception, showing it in a message box instead
 * of rethrowing. Callers therefore get no return value or exception to tell success from failure.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Briberix.CaldaRex
{
    public class SimIo2EthCS
    {
        /// <summary>
        /// Signature the native side calls with log text; the runtime marshals the delegate to a
        /// stdcall function pointer.
        /// </summary>
        public delegate void LogCallback(string text);

        [DllImport("SimIo2Eth", CallingConvention = CallingConvention.StdCall)]
        private static extern void SimIo2EthDLLStartServer(UInt16 port);
        [DllImport("SimIo2Eth", CallingConvention = CallingConvention.StdCall)]
        private static extern void SimIo2EthDLLExecute();
        [DllImport("SimIo2Eth", CallingConvention = CallingConvention.StdCall)]
        private static extern void SimIo2EthDLLRegisterLogCallback(LogCallback logCallback);
        [DllImport("SimIo2Eth", CallingConvention = CallingConvention.StdCall)]
        private static extern void SimIo2EthDLLUnregisterLogCallback();
      
        public void StartServer(UInt16 port)
        {
            try
            {
                SimIo2EthDLLStartServer(port);
            }
            catch (DllNotFoundException ex)
            {
                // Raised when a call first needs the SimIo2Eth library and it cannot be loaded;
                // the method still returns normally.
                MessageBox.Show(ex.Message, "Dll not found exception");
            }
            catch (EntryPointNotFoundException ex)
            {
                // The library loaded but lacks an export with this exact name.
                MessageBox.Show(ex.Message, "Entry point not found exception");
            }
            catch (Exception ex)
            {
                // The general catch comes last because C# rejects it ahead of the more specific
                // catches.
                MessageBox.Show(ex.Message, "Unknown exception");
            }
        }

        public void Execute()
        {
            try
            {
                // Same handling as StartServer: failures surface only as a message box.
                SimIo2EthDLLExecute();
            }
            catch (DllNotFoundException ex)
            {
                MessageBox.Show(ex.Message, "Dll not found exception");
            }
            catch (EntryPointNotFoundException ex)
            {
                MessageBox.Show(ex.Message, "Entry point not found exception");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Unknown exception");
            }
        }

        public void RegisterLogCallback(LogCallback logCallback)
        {
            try
            {
                // Passes the delegate itself; passing null is not guarded here.
                SimIo2EthDLLRegisterLogCallback(logCallback);
            }
            catch (DllNotFoundException ex)
            {
                MessageBox.Show(ex.Message, "Dll not found exception");
            }
            catch (EntryPointNotFoundException ex)
            {
                MessageBox.Show(ex.Message, "Entry point not found exception");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Unknown exception");
            }
        }

        public void UnregisterLogCallback()
        {
            try
            {
                SimIo2EthDLLUnregisterLogCallback();
            }
            catch (DllNotFoundException ex)
            {
                MessageBox.Show(ex.Message, "Dll not found exception");
            }
            catch (EntryPointNotFoundException ex)
            {
                MessageBox.Show(ex.Message, "Entry point not found exception");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Unknown exception");
            }
        }
    }
}
