/*
 * Exposes a COM board-access library to .NET as runtime-callable wrappers: each extern member is
 * routed by the runtime to the native object through its dispatch ID, and no logic runs in managed
 * code apart from the event sink. CVCIWrapClass holds the operations. Queue and buffer handles
 * come out of VCI_ConfigQueue and VCI_ConfigBuffer and go back into the read, transmit and update
 * calls. BoardCollectionClass turns the native enumerator into a .NET IEnumerator, and IBoardInfo
 * exposes read-only board properties. Events raised on the native _IVCIWrapEvents source interface
 * reach _IVCIWrapEvents_SinkHelper, which forwards them to whatever delegates are stored in it.
 */
namespace VCIWRAPPERLib
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Receives callbacks from the native object's event source and passes each one on to a managed
    /// delegate. FHidden keeps the type out of type-library browsing, and ClassInterfaceType.None
    /// means COM sees only the _IVCIWrapEvents interface it implements.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IVCIWrapEvents_SinkHelper : _IVCIWrapEvents
    {
        /// <summary>
        /// One delegate per event; while a field is null, callbacks for that event are dropped.
        /// </summary>
        public _IVCIWrapEvents_OnVCIRxEventEventHandler m_OnVCIRxEventDelegate;
        public _IVCIWrapEvents_OnExceptionEventHandler m_OnExceptionDelegate;
        /// <summary>
        /// Holds the cookie that identifies this sink's connection; it is zero until something
        /// assigns it.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Raised by the native side with a board handle and a queue handle. The null check means a
        /// missing subscriber ignores the event instead of throwing a NullReferenceException back
        /// across COM.
        /// </summary>
        public void OnVCIRxEvent(int board_hdl, int que_hdl)
        {
            if (m_OnVCIRxEventDelegate != null)
            {
                m_OnVCIRxEventDelegate(board_hdl, que_hdl);
            }
        }
        /// <summary>
        /// Passes the native error details straight through unchanged, with both string arguments
        /// included; as with the receive event, nothing is raised when no delegate is set.
        /// </summary>
        public void OnException(int board_hdl, int function_number, string function_name, int error_code, int ext_error_code, string bs_exception)
        {
            if (m_OnExceptionDelegate != null)
            {
                m_OnExceptionDelegate(board_hdl, function_number, function_name, error_code, ext_error_code, bs_exception);
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can create sinks; all three fields start empty.
        /// </summary>
        internal _IVCIWrapEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnVCIRxEventDelegate = null;
            m_OnExceptionDelegate = null;
        }
    }

    /// <summary>
    /// With ComImport and a Guid, using new on this class creates the native COM object by that
    /// class ID, and FCanCreate marks it as creatable. The class body adds nothing beyond
    /// enumeration.
    /// </summary>
    [Guid("57260D65-C0F1-11D7-868D-00E07DA28BEA"), ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None)]
    public class BoardCollectionClass : IBoardEnum, BoardCollection, IEnumerable
    {
        /// <summary>
        /// Dispatch ID -4 is the standard COM new-enum ID. The custom marshaler wraps the returned
        /// native IEnumVARIANT so it can be walked with foreach; each item arrives as object, and
        /// the caller has to cast it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(1)] [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")] [DispId(-4)]
        public virtual extern IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Wraps the native object that raises the _IVCIWrapEvents events. The ComSourceInterfaces
    /// string is a null-separated list naming that source interface, which is how the runtime
    /// connects the OnVCIRxEvent and OnException event declarations below to it.
    /// </summary>
    [Guid("8D5FF46D-42A5-11D4-B97E-E46F9806A06B"), ComSourceInterfaces("VCIWRAPPERLib._IVCIWrapEvents\0\0"), ClassInterface(ClassInterfaceType.None), ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class CVCIWrapClass : IVCIWrap, CVCIWrap, _IVCIWrapEvents_Event
    {
        /// <summary>
        /// Every DispId must match the native dispatch table exactly; the IDs run consecutively
        /// from 1 to 31 through this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        public virtual extern void VCI_Init();
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VCI_Get_LibType();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        public virtual extern int VCI_GetBrdNameByType([In] int boardtype, [MarshalAs(UnmanagedType.BStr)] out string boardname);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        public virtual extern int VCI_GetBrdTypeByName([MarshalAs(UnmanagedType.BStr), In] string boardname);
        /// <summary>
        /// int_num and board_seg are passed by ref, so the values the caller puts in are sent to
        /// the native side and may be overwritten by what it returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        public virtual extern int VCI_SearchBoard([In] byte boardtype, [In, Out] ref byte int_num, [Out, In] ref int board_seg);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void VCI_SetDownloadState([In] bool dld_on);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        public virtual extern int VCI_PrepareBoard([In] int board_type, [In] int board_seg, [In] byte irq_num);
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VCI_CancelBoard([In] int board_hdl);
        /// <summary>
        /// A single call fills twelve out values; the two strings are marshaled as BSTRs, so the
        /// runtime converts them to .NET strings.
        /// </summary>
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VCI_ReadBoardInfo([In] int board_hdl, out int hw_version, out int fw_version, out int dd_version, out int sw_version, out byte can_num, out int time_stamp_res, out int timeout_res, out int mem_pool_size, out byte irq_num, out int board_seg, [MarshalAs(UnmanagedType.BStr)] out string serial_num, [MarshalAs(UnmanagedType.BStr)] out string str_hw_type);
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VCI_ReadBoardStatus([In] int board_hdl, out byte status, out byte cpu_load);
        [DispId(11), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VCI_ResetBoard([In] int board_hdl);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        public virtual extern int VCI_ReadCanInfo([In] int board_hdl, [In] byte can_num, out byte can_type, out byte bt0, out byte bt1, out int acc_code, out int acc_mask);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        public virtual extern int VCI_ReadCanStatus([In] int board_hdl, [In] byte can_num, out byte status, out byte bus_load);
        [DispId(14), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VCI_InitCan([In] int board_hdl, [In] byte can_num, [In] byte bt0, [In] byte bt1, [In] byte mode);
        [DispId(15), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VCI_SetAccMask([In] int board_hdl, [In] byte can_num, [In] int acc_code, [In] int acc_mask);
        [DispId(16), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VCI_ResetCan([In] int board_hdl, [In] byte can_num);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(17)]
        public virtual extern int VCI_StartCan([In] int board_hdl, [In] byte can_num);
        /// <summary>
        /// Creates a queue on the given can_num and returns its handle through que_hdl;
        /// VCI_AssignRxQueObj, VCI_ReadQueStatus, VCI_ReadQueObj, VCI_TransmitObj and
        /// VCI_RequestObj take that handle.
        /// </summary>
        [DispId(18), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VCI_ConfigQueue([In] int board_hdl, [In] byte can_num, [In] byte que_type, [In] int que_size, [In] int int_limit, [In] int int_time, [In] int ts_res, out int que_hdl);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(19)]
        public virtual extern int VCI_AssignRxQueObj([In] int board_hdl, [In] int que_hdl, [In] byte mode, [In] int id, [In] int mask);
        [DispId(20), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VCI_ResetTimeStamp([In] int board_hdl);
        /// <summary>
        /// Hex and decimal IDs are mixed here: 0x15 is 21 and 0x1a is 26, so the sequence continues
        /// without gaps. buf_hdl returned here is the handle VCI_ReConfigBuffer, VCI_ReadBufStatus,
        /// VCI_ReadBufData and VCI_UpdateBufObj expect.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x15)]
        public virtual extern int VCI_ConfigBuffer([In] int board_hdl, [In] byte can_num, [In] byte Type, [In] int id, out int buf_hdl);
        [DispId(0x16), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VCI_ReConfigBuffer([In] int board_hdl, [In] int buf_hdl, [In] byte Type, [In] int id);
        [DispId(0x17), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VCI_ReadQueStatus([In] int board_hdl, [In] int que_hdl);
        /// <summary>
        /// data is marshaled as a VARIANT and comes back as object; len is returned separately, so
        /// the caller uses it rather than assuming the size of the payload.
        /// </summary>
        [DispId(24), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VCI_ReadQueObj([In] int board_hdl, [In] int que_hdl, out int time_stamp, out int id, out byte len, out bool rtr, [MarshalAs(UnmanagedType.Struct)] out object data, out byte status);
        [DispId(0x19), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VCI_ReadBufStatus([In] int board_hdl, [In] int buf_hdl);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1a)]
        public virtual extern int VCI_ReadBufData([In] int board_hdl, [In] int buf_hdl, [MarshalAs(UnmanagedType.Struct)] out object data, out byte len);
        /// <summary>
        /// data is sent as a VARIANT built from whatever object the caller passes, together with an
        /// explicit len.
        /// </summary>
        [DispId(0x1b), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VCI_TransmitObj([In] int board_hdl, [In] int que_hdl, [In] int id, [In] byte len, [In, MarshalAs(UnmanagedType.Struct)] object data);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1c)]
        public virtual extern int VCI_RequestObj([In] int board_hdl, [In] int que_hdl, [In] int id, [In] byte len);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1d)]
        public virtual extern int VCI_UpdateBufObj([In] int board_hdl, [In] int buf_hdl, [In] byte len, [In, MarshalAs(UnmanagedType.Struct)] object data);
        [DispId(30), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VCI_SelectHardware(out int board_no, out int board_type, [MarshalAs(UnmanagedType.BStr)] out string brd_name, [MarshalAs(UnmanagedType.BStr)] out string Manufacturer, [MarshalAs(UnmanagedType.BStr)] out string brd_info, [MarshalAs(UnmanagedType.BStr)] out string CardAddString);
        /// <summary>
        /// Takes a board index and an extra info string, unlike VCI_PrepareBoard, which takes a
        /// segment and an irq number.
        /// </summary>
        [DispId(0x1f), MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int VCI2_PrepareBoard([In] int board_type, [In] int board_index, [MarshalAs(UnmanagedType.BStr), In] string addinfo);
        /// <summary>
        /// Declared extern; the runtime implements adding and removing handlers through the source
        /// interface named above.
        /// </summary>
        public virtual extern event _IVCIWrapEvents_OnVCIRxEventEventHandler OnVCIRxEvent;
        public virtual extern event _IVCIWrapEvents_OnExceptionEventHandler OnException;
    }

    /// <summary>
    /// FDual means the interface can be called through its vtable or through IDispatch. The new
    /// keyword hides IEnumerable.GetEnumerator, so enumeration uses the COM-marshaled method.
    /// </summary>
    [ComImport, Guid("57260D63-C0F1-11D7-868D-00E07DA28BEA"), TypeLibType(TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface IBoardEnum : IEnumerable
    {
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(1)] [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Exposes read-only properties only; each getter is a separate dispatch call to the native
    /// object.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual), Guid("57260D64-C0F1-11D7-868D-00E07DA28BEA")]
    public interface IBoardInfo
    {
        [DispId(1)]
        int Type { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; }
        [DispId(2)]
        int Index { [DispId(2), MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(3)]
        int Position { [DispId(3), MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// The string properties are returned as BSTRs and converted to .NET strings on each read.
        /// </summary>
        [DispId(4)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(5)]
        string Manufacturer { [DispId(5)] [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(6)]
        string Info { [return: MarshalAs(UnmanagedType.BStr)] [DispId(6), MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(7)]
        string AdditionalInfo { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] get; }
    }
}
