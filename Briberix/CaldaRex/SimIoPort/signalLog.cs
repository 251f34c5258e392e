/*
 * Declares a sequentially laid-out struct whose private fields are marshaled in declaration order
 * for native interop.
 */
using System.Runtime.InteropServices;

namespace Briberix.CaldaRex {
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct signalLog {
        int indexValues;

        int indexTimeStamps;

        int size;

        byte probeActive;

        byte rdPtr;

        byte wrPtr;

        int triggerValue;
    }
}
