using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DordaTro.JalneVio
{
    #region SimIoPort structure definitions.
    struct signalLog
    {
        string name;                // Identify log
        int indexValues;            // Rd/Wr pointer to _logValues buffer
        int indexTimeStamps;        // Rd/Wr pointer to _logTimeStamps buffer
        int size;
        byte probeActive;
        /// <summary>
        /// Being bytes, rdPtr and wrPtr wrap past 255.
        /// </summary>
        byte rdPtr;                 // Start displaying event at this position
        byte wrPtr;                 // Event should be written to this position
        int triggerValue;    // If logging is triggered, this variable defines the trigger value
    };

    struct IoData
    {
        private string name;
        private int iArea;
        private int size;
        private bool inUse;
        private char ackEnabled; // We use 'char' for this because we will marshal it to and from C(++) as a '_Bool'. 'bool' is 2 bytes long but '_Bool' is 1 byte long so we gain no benefit by using 'bool' here - yet!
        private int hEvent;

        //added to support cleanup
        private UInt32[] connectedThreadsId;
        /// <summary>
        /// Only in-use state is kept here, not the C pointer.
        /// </summary>
        private bool faultInjectionRelayInUse; //note: this is a pointer in C
        private byte probeActive;
    };

    public struct IoInfo
    {
        /// <summary>
        /// ByValTStr makes this an inline fixed buffer of 100 characters, so native code sees a
        /// fixed-size array; longer names are cut to fit, including the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]  public string name;
        public int size;
        /// <summary>
        /// A bool field marshals as a 4-byte Win32 BOOL by default, unlike ackEnabled.
        /// </summary>
        public bool inUse;
    };
    #endregion
}
