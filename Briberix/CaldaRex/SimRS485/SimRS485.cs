/*
 * Wraps a native simulated RS-485 library through P/Invoke, holding one connection handle per
 * instance that is obtained by Open and passed to every later call. Callers are expected to Open
 * first, then Send, Receive, BytesInBuffer or FlushBuffer, and finally Close. Every wrapper
 * catches any exception from the native call, shows it in a message box and returns false, so a
 * false result can mean either a native failure or a load or call error.
 */
namespace Briberix.CaldaRex
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public class SimRS485
    {
        // Handle describing open connection
        private int _handle;

        // Name of simulation module
        private string _netName;

        public SimRS485(string netName)
        {
            // The value -1 marks "no connection" until Open stores a real handle, and IsOpened
            // depends on this.
            _handle = -1;
            _netName = netName;
        }

        public int Handle
        {
            get
            {
                return _handle;
            }
        }

        public string NetName
        {
            get
            {
                return _netName;
            }
        }

        public bool IsOpened
        {
            get
            {
                // Only -1 counts as closed, so any other value the native open returns, including
                // other negatives, reports the connection as opened.
                if (_handle == -1)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Imported functions are bound on first call, so a missing library or entry point throws
        /// inside the wrapper methods below, not in the constructor.
        /// </summary>
        [DllImport("SimRS485", CallingConvention = CallingConvention.StdCall)]
        private static extern int SimRS485DLLOpen(string netName);

        [DllImport("SimRS485", CallingConvention = CallingConvention.StdCall)]
        private static extern bool SimRS485DLLClose(int handle);

        [DllImport("SimRS485", CallingConvention = CallingConvention.StdCall)]
        private static extern bool SimRS485DLLSend(int handle, byte[] data, uint dataLength);

        [DllImport("SimRS485", CallingConvention = CallingConvention.StdCall)]
        private static extern bool SimRS485DLLReceive(int handle, byte[] data, ref uint dataLength, uint maxDataLength);

        [DllImport("SimRS485", CallingConvention = CallingConvention.StdCall)]
        private static extern bool SimRS485DLLBytesInBuffer(int handle, ref uint nrOfBytes);

        [DllImport("SimRS485", CallingConvention = CallingConvention.StdCall)]
        private static extern bool SimRS485DLLFlushBuffer(int handle);

        public bool FlushBuffer()
        {
            try
            {
                // There is no IsOpened check, so a handle of -1 is passed to the native side
                // unchanged.
                return SimRS485DLLFlushBuffer(_handle);
            }
            catch (DllNotFoundException e)
            {
                MessageBox.Show(e.Message, "Dll not found exception");
            }
            catch (EntryPointNotFoundException e)
            {
                MessageBox.Show(e.Message, "Entry point not found exception");
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Unknown exception");
            }
            return false;
        }

        public bool BytesInBuffer(ref uint nrOfBytes)
        {
            try
            {
                // The native call writes the pending byte count into nrOfBytes; if the call
                // throws, the caller's value is left as it was passed in.
                return SimRS485DLLBytesInBuffer(_handle, ref nrOfBytes);
            }
            catch (DllNotFoundException e)
            {
                MessageBox.Show(e.Message, "Dll not found exception");
            }
            catch (EntryPointNotFoundException e)
            {
                MessageBox.Show(e.Message, "Entry point not found exception");
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Unknown exception");
            }
            return false;
        }


        public bool Close()
        {
            bool isClosed = false;
            try
            {
                isClosed = SimRS485DLLClose(_handle);
                // The handle is reset only when the native close succeeds, so after a failed close
                // IsOpened stays true and Close can be called again.
                if (isClosed)
                {
                    _handle = -1;
                }
            }
            catch (DllNotFoundException e)
            {
                MessageBox.Show(e.Message, "Dll not found exception");
            }
            catch (EntryPointNotFoundException e)
            {
                MessageBox.Show(e.Message, "Entry point not found exception");
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Unknown exception");
            }
            return isClosed;
        }

        public bool Open()
        {
            try
            {
                // If this call throws, _handle keeps its previous value, so the returned IsOpened
                // reflects the earlier state rather than this attempt.
                _handle = SimRS485DLLOpen(_netName);
            }
            catch (DllNotFoundException e)
            {
                MessageBox.Show(e.Message, "Dll not found exception");
            }
            catch (EntryPointNotFoundException e)
            {
                MessageBox.Show(e.Message, "Entry point not found exception");
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Unknown exception");
            }
            return IsOpened;
        }


        public bool Receive(ref byte[] data, uint maxDataLength, ref uint dataLength)
        {
            bool isReceived = false;
            try
            {
                // The native side learns the buffer capacity only from maxDataLength, not from
                // data.Length, and writes the received byte count into dataLength. The data
                // reference itself is never reassigned here; only the array contents are filled.
                isReceived = SimRS485DLLReceive(_handle, data, ref dataLength, maxDataLength);
            }
            catch (DllNotFoundException e)
            {
                MessageBox.Show(e.Message, "Dll not found exception");
            }
            catch (EntryPointNotFoundException e)
            {
                MessageBox.Show(e.Message, "Entry point not found exception");
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Unknown exception");
            }
            return isReceived;
        }

        public bool Send(byte[] data, uint dataLength)
        {
            bool isSent = false;
            try
            {
                // The length is passed separately from the array, so sending only the first 4
                // bytes of a 16-byte buffer means passing 4.
                isSent = SimRS485DLLSend(_handle, data, dataLength);
            }
            catch (DllNotFoundException e)
            {
                MessageBox.Show(e.Message, "Dll not found exception");
            }
            catch (EntryPointNotFoundException e)
            {
                MessageBox.Show(e.Message, "Entry point not found exception");
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Unknown exception");
            }
            return isSent;
        }
    }
}
