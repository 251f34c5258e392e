/*
 * Declares the managed views of a COM component's interfaces, so that .NET code can call the
 * component and receive its events. IVCIWrap holds the callable methods. _IVCIWrapEvents lists the
 * calls the component makes outward, and the two delegates give those calls .NET signatures.
 * _IVCIWrapEvents_Event exposes those calls as events. Because CVCIWrap carries a CoClass
 * attribute, code can write new CVCIWrap() and get one object that offers both the methods and the
 * events. No state is kept here; all work happens inside the COM object.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace VCIWRAPPERLib
{
    /// <summary>
    /// This interface is dual and ComImport, so early-bound calls go through vtable slots assigned
    /// in declaration order. Members must not be reordered, inserted or removed unless the
    /// component changes to match. The DispId values serve only late-bound IDispatch callers.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("8D5FF46C-42A5-11d4-B97E-E46F9806A06B")]
    [ComImport]
    public interface IVCIWrap
    {
        /// <summary>
        /// The method takes nothing and returns nothing, so a failure can only appear as an
        /// exception that interop raises from a failing HRESULT.
        /// </summary>
        [DispId(1)]
        void VCI_Init();

        [DispId(2)]
        int VCI_Get_LibType();

        /// <summary>
        /// The component allocates the BSTR for the out string. The marshaller turns it into a
        /// managed string and then frees the native copy.
        /// </summary>
        [DispId(3)]
        int VCI_GetBrdNameByType(
            [In] int boardtype,
            [Out, MarshalAs(UnmanagedType.BStr)] out string boardname);

        [DispId(4)]
        int VCI_GetBrdTypeByName([In, MarshalAs(UnmanagedType.BStr)] string boardname);

        /// <summary>
        /// Both ref parameters travel by pointer: the component reads the values passed in and can
        /// overwrite them in the caller's variables.
        /// </summary>
        [DispId(5)]
        int VCI_SearchBoard([In] byte boardtype, [In, Out] ref byte int_num, [In, Out] ref int board_seg);

        [DispId(6)]
        void VCI_SetDownloadState([In] bool dld_on);

        [DispId(7)]
        int VCI_PrepareBoard(
            [In] int board_type,
            [In] int board_seg,
            [In] byte irq_num);

        [DispId(8)]
        int VCI_CancelBoard([In] int board_hdl);

        [DispId(9)]
        int VCI_ReadBoardInfo(
            [In] int board_hdl,
            out int hw_version,
            out int fw_version,
            out int dd_version,
            out int sw_version,
            out byte can_num,
            out int time_stamp_res,
            out int timeout_res,
            out int mem_pool_size,
            out byte irq_num,
            out int board_seg,
            [Out, MarshalAs(UnmanagedType.BStr)] out string serial_num,
            [Out, MarshalAs(UnmanagedType.BStr)] out string str_hw_type);

        [DispId(10)]
        int VCI_ReadBoardStatus(
            [In] int board_hdl,
            out byte status,
            out byte cpu_load);

        [DispId(11)]
        int VCI_ResetBoard([In] int board_hdl);

        [DispId(12)]
        int VCI_ReadCanInfo(
            [In] int board_hdl,
            [In] byte can_num,
            out byte can_type,
            out byte bt0,
            out byte bt1,
            out int acc_code,
            out int acc_mask);

        [DispId(13)]
        int VCI_ReadCanStatus(
            [In] int board_hdl,
            [In] byte can_num,
            out byte status,
            out byte bus_load);
        [DispId(14)]
        int VCI_InitCan(
            [In] int board_hdl,
            [In] byte can_num,
            [In] byte bt0,
            [In] byte bt1,
            [In] byte mode);

        [DispId(15)]
        int VCI_SetAccMask(
            [In] int board_hdl,
            [In] byte can_num,
            [In] int acc_code,
            [In] int acc_mask);

        [DispId(16)]
        int VCI_ResetCan(
            [In] int board_hdl,
            [In] byte can_num);

        [DispId(17)]
        int VCI_StartCan(
            [In] int board_hdl,
            [In] byte can_num);

        /// <summary>
        /// The new queue comes back through the que_hdl out parameter. The later calls that take an
        /// int named que_hdl expect that value as input.
        /// </summary>
        [DispId(18)]
        int VCI_ConfigQueue(
            [In] int board_hdl,
            [In] byte can_num,
            [In] byte que_type,
            [In] int que_size,
            [In] int int_limit,
            [In] int int_time,
            [In] int ts_res,
            out int que_hdl);
        [DispId(19)]
        int VCI_AssignRxQueObj(
            [In] int board_hdl,
            [In] int que_hdl,
            [In] byte mode,
            [In] int id,
            [In] int mask);

        [DispId(20)]
        int VCI_ResetTimeStamp([In] int board_hdl);

        [DispId(21)]
        int VCI_ConfigBuffer(
            [In] int board_hdl,
            [In] byte can_num,
            [In] byte Type,
            [In] int id,
            out int buf_hdl);

        [DispId(22)]
        int VCI_ReConfigBuffer(
            [In] int board_hdl,
            [In] int buf_hdl,
            [In] byte Type,
            [In] int id);

        [DispId(23)]
        int VCI_ReadQueStatus(
            [In] int board_hdl,
            [In] int que_hdl);

        /// <summary>
        /// UnmanagedType.Struct marshals data as a VARIANT, so the caller gets whatever managed
        /// type the component's VARIANT maps to and must cast it. The bool rtr uses the COM interop
        /// default, VARIANT_BOOL.
        /// </summary>
        [DispId(24)]
        int VCI_ReadQueObj(
            [In] int board_hdl,
            [In] int que_hdl,
            out int time_stamp,
            out int id,
            out byte len,
            out bool rtr,
            [Out, MarshalAs(UnmanagedType.Struct)] out object data,
            out byte status);

        [DispId(25)]
        int VCI_ReadBufStatus(
            [In] int board_hdl,
            [In] int buf_hdl);

        /// <summary>
        /// data follows the same VARIANT rule as in VCI_ReadQueObj. Its length is reported
        /// separately through len.
        /// </summary>
        [DispId(26)]
        int VCI_ReadBufData(
            [In] int board_hdl,
            [In] int buf_hdl,
            [Out, MarshalAs(UnmanagedType.Struct)] out object data,
            out byte len);
        /// <summary>
        /// The runtime type of the object passed as data decides which VARIANT type is sent. len is
        /// a separate argument and is not derived from data.
        /// </summary>
        [DispId(27)]
        int VCI_TransmitObj(
            [In] int board_hdl,
            [In] int que_hdl,
            [In] int id,
            [In] byte len,
            [In, MarshalAs(UnmanagedType.Struct)] object data);

        [DispId(28)]
        int VCI_RequestObj(
            [In] int board_hdl,
            [In] int que_hdl,
            [In] int id,
            [In] byte len);

        [DispId(29)]
        int VCI_UpdateBufObj(
            [In] int board_hdl,
            [In] int buf_hdl,
            [In] byte len,
            [In, MarshalAs(UnmanagedType.Struct)] object data);

        /// <summary>
        /// The method takes no inputs; all six results come back through out parameters, four of
        /// them as BSTR strings.
        /// </summary>
        [DispId(30)]
        int VCI_SelectHardware(
            out int board_no,
            out int board_type,
            [Out, MarshalAs(UnmanagedType.BStr)] out string brd_name,
            [Out, MarshalAs(UnmanagedType.BStr)] out string Manufacturer,
            [Out, MarshalAs(UnmanagedType.BStr)] out string brd_info,
            [Out, MarshalAs(UnmanagedType.BStr)] out string CardAddString);

        /// <summary>
        /// addinfo is copied into a BSTR for the call, and a null string becomes a null BSTR.
        /// </summary>
        [DispId(31)]
        int VCI2_PrepareBoard(
            [In] int board_type,
            [In] int board_index,
            [In, MarshalAs(UnmanagedType.BStr)] string addinfo);
    }

    //Event interface _IVCIWrapEvents
    [ComImport]
    [Guid("8D5FF46E-42A5-11D4-B97E-E46F9806A06B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IVCIWrapEvents
    {
        /// <summary>
        /// This interface is dispatch-only, so calls arrive through IDispatch::Invoke by DispId.
        /// These ids, not the member names or their order, bind each handler to the component's
        /// calls.
        /// </summary>
        [DispId(0x00000001)]
        void OnVCIRxEvent(
            [In] int board_hdl,
            [In] int que_hdl);

        [DispId(0x00000002)]
        void OnException(
            [In] int board_hdl,
            [In] int function_number,
            [In, MarshalAs(UnmanagedType.BStr)] string function_name,
            [In] int error_code,
            [In] int ext_error_code,
            [In, MarshalAs(UnmanagedType.BStr)] string bs_exception);
    }

    /// <summary>
    /// The delegate mirrors OnVCIRxEvent in _IVCIWrapEvents. ComVisible(false) keeps it out of any
    /// type library exported from this assembly.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IVCIWrapEvents_OnVCIRxEventEventHandler(
        [In] int board_hdl,
        [In] int que_hdl);

    /// <summary>
    /// The delegate mirrors OnException, including the BStr marshalling of both string arguments.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IVCIWrapEvents_OnExceptionEventHandler(
        [In] int board_hdl,
        [In] int function_number,
        [In, MarshalAs(UnmanagedType.BStr)] string function_name,
        [In] int error_code,
        [In] int ext_error_code,
        [In, MarshalAs(UnmanagedType.BStr)] string bs_exception);

    // Interface of the board enumerator class, as a type library import names it.
    [ComImport, Guid("57260D63-C0F1-11D7-868D-00E07DA28BEA"), CoClass(typeof(BoardCollectionClass))]
    public interface BoardCollection : IBoardEnum
    {
    }

    // Interface of the wrapper class, as a type library import names it.
    [ComImport, Guid("8D5FF46C-42A5-11D4-B97E-E46F9806A06B"), CoClass(typeof(CVCIWrapClass))]
    public interface CVCIWrap : IVCIWrap, _IVCIWrapEvents_Event
    {
    }

    // Events of _IVCIWrapEvents as .NET events; the provider connects them to the COM source.
    [ComEventInterface(typeof(_IVCIWrapEvents), typeof(_IVCIWrapEvents_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _IVCIWrapEvents_Event
    {
        /// <summary>
        /// ComEventInterface makes the runtime route each subscription to these events, and each
        /// removal, to the provider type named in the attribute.
        /// </summary>
        event _IVCIWrapEvents_OnVCIRxEventEventHandler OnVCIRxEvent;
        event _IVCIWrapEvents_OnExceptionEventHandler OnException;
    }
}
