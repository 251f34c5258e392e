/*
 * Lists the attached CAN adapters through a native library and keeps them in a shared static
 * binding list that a UI can bind to. hwUpdate rebuilds the list in place: it opens a device
 * enumerator, opens each device to read its capabilities, and adds one adapter entry per device,
 * naming its channels by number. A placeholder entry keeps the list from ever becoming empty while
 * it is rebuilt or when no device is found. getNumberOfAttachedDevices reads that list, so
 * hwUpdate must run before it.
 */
using SimCanConfigurator;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.ComponentModel;

namespace SimCanConfigurator
{
    static partial class IXXATv4
    {
        /// <summary>
        /// Byte-packed so the 4+2+2+8 bytes of the fields fill exactly the declared 16 bytes that
        /// the native code expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 16)]
        public struct GUID
        {
            public UInt32 Data1;
            public UInt16 Data2;
            public UInt16 Data3;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
            public string Data4;
        }

        /// <summary>
        /// Field sizes add up to the declared 304 bytes: 8 + 16 + 1 + 1 + 2 + 4 + 16 + 128 + 126 +
        /// 2.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 304)]
        public struct VCIDEVICEINFO
        {
            public Int64 VciObjectId;
            public GUID DeviceClass;
            public byte DriverMajorVersion;
            public byte DriverMinorVersion;
            public UInt16 DriverBuildVersion;
            public byte HardwareBranchVersion;
            public byte HardwareMajorVersion;
            public byte HardwareMinorVersion;
            public byte HardwareBuildVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string UniqueHardwareId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string Description;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 126)]
            public string Manufacturer;
            public UInt16 DriverReleaseVersion;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 66)]
        public struct VCIDEVICECAPS
        {
            public UInt16 BusCtrlCount;
            public Blob BusCtrlTypes;
        }


        /// <summary>
        /// Every native call here returns an Int32, and the code treats only 0 as success.
        /// </summary>
        [DllImport("vcinpl", CharSet = CharSet.Ansi)]
        static extern Int32 vciEnumDeviceOpen(out IntPtr hEnum);

        [DllImport("vcinpl", CharSet = CharSet.Ansi)]
        static extern Int32 vciEnumDeviceClose(IntPtr hEnum);

        [DllImport("vcinpl", CharSet = CharSet.Ansi)]
        static extern Int32 vciEnumDeviceNext(IntPtr hEnum, out VCIDEVICEINFO pInfo);

        [DllImport("vcinpl", CharSet = CharSet.Ansi)]
        static extern Int32 vciDeviceOpen(ref Int64 rVciid, out IntPtr phDevice);

        [DllImport("vcinpl", CharSet = CharSet.Ansi)]
        static extern Int32 vciDeviceClose(IntPtr hDevice);

        [DllImport("vcinpl", CharSet = CharSet.Ansi)]
        static extern Int32 vciDeviceGetCaps(IntPtr hDevice, out VCIDEVICECAPS pCaps);


        public class IXXATv4Adapter
        {
            public String Id { get; set; }
            public String Name { get; set; }
            public BindingList<String> Channels { get; set; }

            /// <summary>
            /// A channels value of -1 gives a single placeholder entry. Any other value gives
            /// labels counting from 1, so 2 gives "1" and "2", and 0 leaves the list empty.
            /// </summary>
            public IXXATv4Adapter(int id, String name, int channels) {
                Name = name;
                Id = id.ToString();

                Channels = new BindingList<string>();


                if (channels == -1)
                {
                    Channels.Add("No Channel Available");
                    return;
                }

                for (int i = 0; i < channels; i++)
                {
                    Channels.Add((i+1).ToString());
                }
            }

            
        }

        /// <summary>
        /// Shared by every caller and updated in place rather than replaced, so bindings made to it
        /// keep seeing its changes.
        /// </summary>
        public static BindingList<IXXATv4Adapter> belrilorAdapters { get; set; }


        static IXXATv4()
        {
            belrilorAdapters = new BindingList<IXXATv4Adapter>();
        }

        public static void hwUpdate()
        {
            Int32 retVal;
            IntPtr hEnum;
            VCIDEVICEINFO hwInfo;
            VCIDEVICECAPS capInfo;

            // The placeholder is added before the old entries are removed, so the list is never
            // empty. With two old adapters the count becomes 3, the loop removes the first 2, and
            // only the placeholder is left.
            belrilorAdapters.Add(new IXXATv4Adapter(-1, "No Adapter Attached", -1));

            int count = belrilorAdapters.Count;
            for (int i = 0; i < count-1; i++)
            {
                belrilorAdapters.Remove(belrilorAdapters[0]);
            }

            retVal = vciEnumDeviceOpen(out hEnum);

            if (retVal == 0)
            {
                while ((retVal = vciEnumDeviceNext(hEnum, out hwInfo)) == 0)
                {
                    IntPtr phDevice;
                    
                    // A device is listed only if both opening it and reading its capabilities
                    // succeed. A device that opened is closed again, whether or not the capability
                    // read worked.
                    retVal = vciDeviceOpen(ref hwInfo.VciObjectId, out phDevice);
                    if (retVal == 0)
                    {
                        retVal = vciDeviceGetCaps(phDevice, out capInfo);
                        if (retVal == 0)
                        {
                            int intId;
                            // TrimStart strips any leading 'H', 'W' or '0' characters, so
                            // "HW012345" becomes "12345" and parses to 12345. If parsing fails,
                            // the VCI object id cast to int is used instead.
                            String Id = hwInfo.UniqueHardwareId.TrimStart(new char[]{'H','W','0'}); //NOTE: assumes IDs starting with HWxxxxxxx

                            if (!(int.TryParse(Id, out intId))) {
                                intId = (int)hwInfo.VciObjectId;
                            }
                            belrilorAdapters.Add(new IXXATv4Adapter(intId, hwInfo.Description + ", s/n:" + hwInfo.UniqueHardwareId, capInfo.BusCtrlCount));
                        }
                        vciDeviceClose(phDevice);
                    }
                }
                vciEnumDeviceClose(hEnum);
            }

            // Any count above 1 means at least one real adapter was added after the placeholder,
            // which sits at index 0 and is removed here.
            if (belrilorAdapters.Count > 1)
            {
                belrilorAdapters.Remove(belrilorAdapters[0]);
            }
        }

        public static int getNumberOfAttachedDevices()
        {
            // Reads index 0, so the list must already hold an entry from hwUpdate. On an empty
            // list the indexer throws.
            if (belrilorAdapters[0].Name == "No Adapter Attached")
            {
                return 0;
            }

            return belrilorAdapters.Count;
        }


    }
}
