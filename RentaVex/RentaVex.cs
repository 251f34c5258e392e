using System;
using System.Collections.Generic;
using System.Text;
using Briberix.CaldaRex;
using Microsoft.VisualBasic;

namespace RentaVex
{
    public class SimIo
    {
        /// <summary>
        /// This length matches the byte count of an Int32 from BitConverter, so IoWrite and
        /// IoOverrideSetValue send exactly one value.
        /// </summary>
        private const Int32 DEFAULTLENGTH = 4;  // default description length, in bytes
        //— the simulation i/o port
        private SimIoPort simIoPort;

        //— array of SIM i/o port handles
        private IOHandle[] handleArr;

        // struct to hold i/o information
        private IoInfo ioInfo;

        private LogIo logIo;

        public SimIo()
        {
            simIoPort = new SimIoPort();
            handleArr = new IOHandle[0];
        }

        /// <summary>
        /// Each get returns a new empty list, which callers fill before passing it to the SpecSize
        /// methods.
        /// </summary>
        public List<byte> NewDataList
        {
            get	
            {
                return new List<byte>();
            }
        }

        /// <summary>
        /// Each get returns a new empty list for building a port selection.
        /// </summary>
        public List<string> NewIoPortSel
        {
            get
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// This function calls the SimIoPort IoConnect function.
        /// </summary>
        public int IoConnect(String name)
        {
            // The handle index is the array position. Indices only grow, and IoDisconnectAll does
            // not reset handleArr, so old indices stay in it after a disconnect.
            int index = handleArr.Length;
            // The array grows by one on every connect, which copies the array each time.
            // Connecting the same name twice gives two different indices.
            Array.Resize(ref handleArr, index + 1);

            // With the default length, each connection takes 4 bytes, which fits one Int32 value.
            handleArr[index] = simIoPort.IoConnect(name, DEFAULTLENGTH);

            return index;
        }

        /// <summary>
        /// This function calls the SimIoPort IoConnect function.
        /// </summary>
        public int IoConnectSpecSize(String name, int size)
        {
            int index = handleArr.Length;
            Array.Resize(ref handleArr, index + 1);

            handleArr[index] = simIoPort.IoConnect(name, size);

            return index;
        }

        /// <summary>
        /// This function calls the SimIoPort IoDisconnectAll function.
        /// </summary>
        public void IoDisconnectAll()
        {
            simIoPort.IoDisconnectAll();
        }

        /// <summary>
        /// This function calls the SimIoPort IoGetInfo function.
        /// </summary>
        public Boolean IoGetInUseInfo(Int32 index)
        {
            // This overwrites the shared ioInfo field, so calls from more than one thread race on
            // it.
            ioInfo = new IoInfo();
            simIoPort.IoGetInfo(index, ref ioInfo);

            return ioInfo.inUse;
        }

        /// <summary>
        /// This function calls the SimIoPort IoGetInformation function.
        /// </summary>
        public Boolean IoGetInUseInformation(Int32 index)
        {
            StringBuilder name = new StringBuilder(256);
            Int32 size = 0;
            Boolean inUse = false;

            // The 256-character buffer limits the name length that can be returned. Only the inUse
            // result is used.
            simIoPort.IoGetInformation(index, name, 256, ref size, ref inUse);

            return inUse;
        }

        /// <summary>
        /// This function calls the SimIoPort IoGetInfo function.
        /// </summary>
        public String IoGetNameInfo(Int32 index)
        {
            ioInfo = new IoInfo();

            simIoPort.IoGetInfo(index, ref ioInfo);

            return ioInfo.name;
        }

        /// <summary>
        /// This function calls the SimIoPort IoGetInformation function.
        /// </summary>
        public String IoGetNameInformation(Int32 index, uint nameBufferLength)
        {
            // The capacity comes from the caller, normally IoGetNameLength, so that the full name
            // fits.
            StringBuilder name = new StringBuilder((int)nameBufferLength);
            Int32 size = 0;
            Boolean inUse = false;

            simIoPort.IoGetInformation(index, name, nameBufferLength, ref size, ref inUse);

            return name.ToString();
        }

        /// <summary>
        /// This function calls the SimIoPort IoGetNumEntries function.
        /// </summary>
        public  Int32 IoGetNumEntries()
        {
            return simIoPort.IoGetNumEntries();
        }

        /// <summary>
        /// This function calls the SimIoPort IoGetNameLength function.
        /// </summary>
        public  uint IoGetNameLength(Int32 index)
        {
            return simIoPort.IoGetNameLength(index);
        }

        /// <summary>
        /// This function calls the SimIoPort IoGetInfo function.
        /// </summary>
        public Int32 IoGetSizeInfo(Int32 index)
        {
            ioInfo = new IoInfo();

            simIoPort.IoGetInfo(index, ref ioInfo);

            return ioInfo.size;
        }

        /// <summary>
        /// This function calls the SimIoPort IoGetInformation function.
        /// </summary>
        public Int32 IoGetSizeInformation(Int32 index)
        {
            StringBuilder name = new StringBuilder(256);
            Int32 size = 0;
            Boolean inUse = false;

            simIoPort.IoGetInformation(index, name, 256, ref size, ref inUse);

            return size;
        }

        /// <summary>
        /// This function calls the SimIoPort IoOverrideDisable function.
        /// </summary>
        public void IoOverrideDisable(Int32 handle)
        {
            // handle is an index into handleArr from IoConnect, not a native handle. An index out
            // of range throws.
            simIoPort.IoOverrideDisable(handleArr[handle]);
        }

        /// <summary>
        /// This function calls the SimIoPort IoOverrideEnable function.
        /// </summary>
        public void IoOverrideEnable(Int32 handle)
        {
            simIoPort.IoOverrideEnable(handleArr[handle]);
        }

        /// <summary>
        /// This function calls the SimIoPort IoOverrideGetValue function.
        /// </summary>
        public byte[] IoOverrideGetValue(Int32 handle)
        {
            byte[] data = new byte[DEFAULTLENGTH];

            simIoPort.IoOverrideGetValue(handleArr[handle], data, DEFAULTLENGTH);

            return data;
        }

        /// <summary>
        /// This function calls the SimIoPort IoOverrideGetValue function.
        /// </summary>
        public byte[] IoOverrideGetValueSpecSize(Int32 handle, int size)
        {
            byte[] data = new byte[size];

            simIoPort.IoOverrideGetValue(handleArr[handle], data, size);

            return data;
        }

        /// <summary>
        /// This function calls the SimIoPort IoOverrideIsEnabled function.
        /// </summary>
        public Boolean IoOverrideIsEnabled(Int32 handle)
        {
            long enabled = simIoPort.IoOverrideIsEnabled(handleArr[handle]);

            // check if override is enabled
            if (enabled == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// This function calls the SimIoPort IoOverrideSetValue function.
        /// </summary>
        public void IoOverrideSetValue(Int32 handle, Int32 value)
        {
            // BitConverter uses the machine byte order. On little-endian hardware, 1 becomes the
            // bytes 01 00 00 00.
            byte[] data = BitConverter.GetBytes(value);

            simIoPort.IoOverrideSetValue(handleArr[handle], data, DEFAULTLENGTH);
        }

        /// <summary>
        /// This function calls the SimIoPort IoOverrideSetValue function.
        /// </summary>
        public void IoOverrideSetValueSpecSize(Int32 handle, List<byte> dataList ,int size)
        {
            byte[] data = dataList.ToArray();

            // The size passed here may differ from dataList.Count. The caller has to keep the two
            // consistent.
            simIoPort.IoOverrideSetValue(handleArr[handle], data, size);
        }

        /// <summary>
        /// This function calls the SimIoPort IoRead function.
        /// </summary>
        public byte[] IoRead(Int32 handle)
        {
            byte[] data = new byte[DEFAULTLENGTH];
            simIoPort.IoRead(handleArr[handle], ref data, DEFAULTLENGTH);

            return data;
        }

        /// <summary>
        /// This function calls the SimIoPort IoRead function.
        /// </summary>
        public byte[] IoReadSpecSize(Int32 handle ,int size)
        {
            byte[] data = new byte[size];
            simIoPort.IoRead(handleArr[handle], ref data, size);

            return data;
        }

        /// <summary>
        /// This function calls the SimIoPort IoWrite function.
        /// </summary>
        public void IoWrite(Int32 handle, Int32 value)
        {
            byte[] data = BitConverter.GetBytes(value);

            simIoPort.IoWrite(handleArr[handle], data, DEFAULTLENGTH);
        }

        /// <summary>
        /// This function calls the SimIoPort IoWrite function.
        /// </summary>
        public void IoWriteSpecSize(Int32 handle, List<byte> dataList, int size)
        {
            byte[] data = dataList.ToArray();

            simIoPort.IoWrite(handleArr[handle], data, size);
        }

        /// <summary>
        /// This function logs the values of IoPorts to a file
        /// </summary>
        public void IoLogExcl(String filePath, String nameId, List<String> ioPortSel)
        {
            // delete old file
            if (System.IO.File.Exists(filePath))
                System.IO.File.Delete(filePath);

            // get all ioPorts
            List<IoInfo> ioPorts = ListAllIoPorts();

            // Exclusive log. Log all ioPorts except the ioPorts in
            // the ioPortSel list
            List<IoInfo> exclPorts = new List<IoInfo>();
            foreach (IoInfo info in ioPorts)
            {
                // A selected port is never logged, whatever its name; nameId plays no part here.
                if (!ioPortSel.Contains(info.name))
                {
                    exclPorts.Add(info);
                }
            }
            ioPorts = exclPorts;
            
            // open new file for logging
            using (System.IO.StreamWriter logFile = new System.IO.StreamWriter(filePath))
            {
                // log all iopPorts to file
                for (int i = 0; i < ioPorts.Count; ++i)
                {
                    // A new handle is opened for each logged port and never stored in handleArr,
                    // so the index-based methods cannot use it.
                    IOHandle handle = simIoPort.IoConnect(ioPorts[i].name, ioPorts[i].size);
                    // At least four bytes, so that a smaller port reads as an Int32 with zeros above
                    // its own bytes.
                    byte[] data = new byte[Math.Max(ioPorts[i].size, 4)];
                    simIoPort.IoRead(handle, ref data, ioPorts[i].size);

                    // Only the first four bytes are written as an Int32.
                    logFile.WriteLine(" Name: {0}Value: {1}", ioPorts[i].name.PadRight(35), BitConverter.ToInt32(data, 0));
                    
                }
                logFile.Close();
            }
        }

        /// <summary>
        /// This function logs the values of IoPorts to a file
        /// </summary>
        public void IoLogIncl(String filePath, String nameId, List<String> ioPortSel)
        {
            // delete old file
            if (System.IO.File.Exists(filePath))
                System.IO.File.Delete(filePath);

            // get all ioPorts
            List<IoInfo> ioPorts = ListAllIoPorts();

            // Inclusive log. All ioPorts in ioPortSel list and all ioPorts
            // whith nameId will be logged.
            List<IoInfo> newPorts = new List<IoInfo>();
            foreach (IoInfo info in ioPorts)
            {
                if (ioPortSel.Contains(info.name))
                {
                    newPorts.Add(info);
                }
                else
                {
                    // When nameId is empty, every port matches, so the whole simulation is logged.
                    if (info.name.Contains(nameId))
                        newPorts.Add(info);
                }
            }
            ioPorts = newPorts;

            // open new file for logging
            using (System.IO.StreamWriter logFile = new System.IO.StreamWriter(filePath))
            {
                // log all iopPorts to file
                for (int i = 0; i < ioPorts.Count; ++i)
                {
                    IOHandle handle = simIoPort.IoConnect(ioPorts[i].name, ioPorts[i].size);
                    byte[] data = new byte[Math.Max(ioPorts[i].size, 4)];
                    simIoPort.IoRead(handle, ref data, ioPorts[i].size);

                    logFile.WriteLine(" Name: {0}Value: {1}", ioPorts[i].name.PadRight(35), BitConverter.ToInt32(data, 0));
                }
                logFile.Close();
            }
        }

        /// <summary>
        /// Internal function. Returns a list of all IoPorts
        /// </summary>
        private List<IoInfo> ListAllIoPorts()
        {
            // get number of ioPorts
            int numPorts = simIoPort.IoGetNumEntries();

            // read ioPorts to a list
            List<IoInfo> ports = new List<IoInfo>();
            // Entries are fetched by position from 0 to IoGetNumEntries minus 1. If the count is
            // zero, the result is an empty list.
            for (int i = 0; i < numPorts; ++i)
            {
                IoInfo info = new IoInfo();

                simIoPort.IoGetInfo(i, ref info);
                ports.Add(info);
            }

            return ports;
        }

        /// <summary>
        /// This function is starting a log thread.
        /// </summary>
        public void IoStartTimeLog(String filePath,List<String> ioPortSel, bool logTime)
        {
            // Each start replaces logIo, so a log that is still running is told to stop first.
            if (logIo != null)
                logIo.Log = false;
            logIo = new LogIo(ioPortSel, filePath, logTime);
            logIo.Log = true;
            // The thread is started and not kept, so nothing here waits for it to finish or tells
            // when the file is closed.
            System.Threading.Thread logThread = new System.Threading.Thread(logIo.IoLog);
            logThread.Start();
      }

        /// <summary>
        /// This function stops the log thread.
        /// </summary>
        public void IoStopTimeLog()
        {
            // The thread only sees this flag at the top of each pass, so the file stays open until
            // that pass ends and the sleep is over. This throws if no log was started.
            logIo.Log = false;
        }
    }


    public class LogIo
    {
        // this object is used to access all iofunctions, read ect..
        private SimIo simIo = new SimIo();

        // this object is used to get tikcount
        Microsoft.VisualBasic.Devices.Clock clock = new Microsoft.VisualBasic.Devices.Clock();

        // a list with ionames to log
        private List<String> ioPortSel;

        // variable saves number of ports to log.
        private int numOfPorts = 0;

        private bool log = false;

        private String filePath;

        // log time
        private bool logTime = false;

        // to create a object of the class, and send the parameters.
        public LogIo(List<String> selList, String file, bool logTime)
        {
            ioPortSel = selList;
            // The count is taken once. Changing the list after construction does not change how
            // many ports are logged, and shrinking it causes an index error.
            numOfPorts = selList.Count;
            filePath = file;
            this.logTime = logTime;
        }

        /// <summary>
        /// This function calls the SimIo IoConnect function.
        /// </summary>
        private List<Int32> IoConnect()
        {
            List<Int32> handles = new List<Int32>();

            for (int i = 0; i < numOfPorts; ++i)
                handles.Add(simIo.IoConnect(ioPortSel[i]));

            return handles;
        }

        /// <summary>
        /// This function calls the SimIo IoGetSizeInfo function.
        /// </summary>
        private List<Int32> IoGetSizeInfo(List<Int32> handles)
        {
            List<Int32> sizes = new List<Int32>();

            // IoGetSizeInfo takes a port entry index, not a handle index, so each selected
            // port's entry is found by its name.
            for (int i = 0; i < numOfPorts; ++i)
                for (int entry = 0; entry < simIo.IoGetNumEntries(); ++entry)
                    if (simIo.IoGetNameInfo(entry) == ioPortSel[i])
                    {
                        sizes.Add(simIo.IoGetSizeInfo(entry));
                        break;
                    }
            
            return sizes;
        }

        /// <summary>
        /// This function calls the SimIo IoReadSpecSize function.
        /// </summary>
        private List<byte[]> IoReadSpecSize(List<Int32> handles, List<Int32> sizes)
        {
            List<byte[]> data = new List<byte[]>();

            for (int i = 0; i < numOfPorts; ++i)
            {
                // A port smaller than four bytes is padded with zeros, so it reads as an Int32.
                byte[] value = simIo.IoReadSpecSize(handles[i], sizes[i]);
                Array.Resize(ref value, Math.Max(sizes[i], 4));
                data.Add(value);
            }
            
            return data;
        }

        // main function, this function holds the thread.
        public void IoLog()
        {
            // open a log file for writing
            using (System.IO.StreamWriter logFile = new System.IO.StreamWriter(filePath))
            {
                // Connect to all io in the simulation
                List<Int32> handles = IoConnect();
                List<Int32> sizes = IoGetSizeInfo(handles);
                // Read the current values of the io interfaces in the simulation.
                List<byte[]> oldValues = IoReadSpecSize(handles, sizes);
                // When logging start write the current value of all ioports to logfile.
                // before tick count.
                int startTicks = clock.TickCount;
                for (int i = 0; i < numOfPorts; ++i)
                {
                    if (logTime == true)
                        logFile.WriteLine(" Name: {0}Value: {1}Time: {2} ms", ioPortSel[i].PadRight(32),
                            BitConverter.ToInt32(oldValues[i], 0).ToString().PadRight(10), startTicks - startTicks);
                    else
                        logFile.WriteLine(" Name: {0}Value: {1}", ioPortSel[i].PadRight(32), BitConverter.ToInt32(oldValues[i], 0));
                        
                }

                // log everything after tick
                while(log == true)
                {
                    // The elapsed time is taken before the read, so each logged time is the start
                    // of that read pass and not the exact moment of the change.
                    int passTicks = clock.TickCount;
                    List<byte[]> tempValues = IoReadSpecSize(handles, sizes);
                    for (int i = 0; i < numOfPorts; ++i)
                    {
                        // Only a change in the first four bytes, read as an Int32, counts as a new
                        // value. Bytes past the fourth are ignored, so a change there is never
                        // logged.
                        if (BitConverter.ToInt32(oldValues[i], 0) != BitConverter.ToInt32(tempValues[i], 0))
                        {
                            oldValues[i] = tempValues[i];
                            if (logTime == true)
                                logFile.WriteLine(" Name: {0}Value: {1}Time: {2} ms", ioPortSel[i].PadRight(32),
                                    BitConverter.ToInt32(tempValues[i], 0).ToString().PadRight(10), passTicks - startTicks);
                            else
                                logFile.WriteLine(" Name: {0}Value: {1}", ioPortSel[i].PadRight(32), BitConverter.ToInt32(tempValues[i], 0));
                        }
                    }
                    // log every 10 ms
                    System.Threading.Thread.Sleep(10);
                }

                // close file and stop loging
                logFile.Close();
            }
        }

        public bool Log
        {
            set
            { log = value; }
        }
    }

}
