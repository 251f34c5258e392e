/*
 * Declares sequentially laid-out structs for native interop: IoData holds private per-area fields,
 * and IoInfo carries a name, size and in-use flag.
 */
using System.Runtime.InteropServices;

namespace Briberix.CaldaRex {
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct IoData {
        int iArea;

        int size;

        bool inUse;

        char ackEnabled;

        int hEvent;

        uint[] connectedThreadsId;

        private bool faultInjectionRelayInUse;

        byte probeActive;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct IoInfo {
        /// <summary>
        /// Marshaled inline as a fixed ANSI character buffer of SimIoPort.IOMaxName characters, not
        /// as a string pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = SimIoPort.IOMaxName)]
        public string name;

        public int size;

        public bool inUse;
    }
}
