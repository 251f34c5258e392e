/*
 * Wraps one Briberix.CaldaRex.SimMemory, created in the constructor, and turns each library call
 * into a plain result, with the success flag kept in OpStatus. A caller opens a memory module to
 * get an integer handle, then passes that handle to the erase, block-query, read, write and close
 * methods. Module info read from a file is cached in memType, memName, memSize and memBlockCount.
 * The bytes from the latest read are kept in readData. Each call overwrites this shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briberix;

namespace TCSimMem
{
    public class SimMem
    {
        private Briberix.CaldaRex.MemType memType;
        private bool opStatus;
        private uint memSize;
        private uint memBlockCount;
        private string memName = "";
        /// <summary>
        /// Each access builds a new empty list, so items added to the returned list are not kept by
        /// this object.
        /// </summary>
        public List<uint> NewBlockSizeList => new List<uint>();
        public List<byte> NewDataList => new List<byte>();
        /// <summary>
        /// Replaced on every SimMemoryRead and null until the first one.
        /// </summary>
        private byte[] readData;
        public byte[] ReadData => readData;
        public Briberix.CaldaRex.MemType MemType => memType;
        public string MemName => memName;
        public uint MemSize => memSize;
        public uint MemBlockCount => memBlockCount;
        /// <summary>
        /// The library status of the last call other than SimMemoryOpen. The block getters return 0
        /// on failure, which only this tells apart from block 0 or address 0.
        /// </summary>
        public bool OpStatus => opStatus;
        Briberix.CaldaRex.SimMemory simMemory;
        public SimMem()
        {
            simMemory = new Briberix.CaldaRex.SimMemory();
        }
        public bool SimMemoryClose(int memHandle)
        {
            opStatus = simMemory.SimMemoryClose(memHandle);
            return opStatus;
        }
        public bool SimMemoryErase(int memHandle)
        {
            opStatus = simMemory.SimMemoryErase(memHandle);
            return opStatus;
        }
        public bool SimMemoryEraseBlock(int memHandle, uint blockIndex)
        {
            opStatus =  simMemory.SimMemoryEraseBlock(memHandle, blockIndex);
            return opStatus;
        }
        /// <summary>
        /// A failed lookup returns 0, as block index 0 does; OpStatus is false then.
        /// </summary>
        public UInt32 SimMemoryGetBlockIndex(int memHandle, UInt32 memAddress)
        {
            UInt32 blockIndex = 0;
            opStatus = simMemory.SimMemoryGetBlockIndex(memHandle, memAddress, ref blockIndex);
            return blockIndex;
        }
        /// <summary>
        /// Size and address come from the same block-info call; on failure each getter returns 0
        /// and OpStatus is false.
        /// </summary>
        public UInt32 SimMemoryGetBlockSize(int memHandle, UInt32 blockIndex)
        {
            UInt32 memAddress = 0, blockSize = 0;
            opStatus = simMemory.SimMemoryGetBlockInfo(memHandle, blockIndex, ref memAddress, ref blockSize);
            return blockSize;
        }
        public UInt32 SimMemoryGetBlockAddress(int memHandle, UInt32 blockIndex)
        {
            UInt32 memAddress = 0, blockSize = 0;
            opStatus = simMemory.SimMemoryGetBlockInfo(memHandle, blockIndex, ref memAddress, ref blockSize);
            return memAddress;
        }
        public bool SimMemoryGetMemModuleInfo(string fileName)
        {
            // Zeroed before the call so values from an earlier module are not kept by this step;
            // memName is passed in as it stands and is not reset.
            memType = 0;
            memSize = 0;
            memBlockCount = 0;
            opStatus = simMemory.SimMemoryGetMemModuleInfo(fileName, ref memType, ref memName, ref memSize, ref memBlockCount);
            return opStatus;
        }

        /// <summary>
        /// memType picks the library type: 1 gives ROM8, 2 gives RAM8, and any other value, such as
        /// 0 or 3, gives EEPROM8. The handle is returned as the library gives it, and OpStatus is
        /// not updated.
        /// </summary>
        public int SimMemoryOpen(string fileName, int memType, string memName, UInt32 memSize, UInt32 memBlockCount, List<uint> memBlockSizeList)
        {
            // A null memBlockSizeList throws here, before the library is called.
            uint[] blockSize =  memBlockSizeList.ToArray();
            if (memType == 1)
            {
                return simMemory.SimMemoryOpen(fileName, Briberix.CaldaRex.MemType.ROM8, memName, memSize, memBlockCount, blockSize);
            }
            if (memType == 2)
            {
                return simMemory.SimMemoryOpen(fileName, Briberix.CaldaRex.MemType.RAM8, memName, memSize, memBlockCount, blockSize);
            }
            else
            {
                return simMemory.SimMemoryOpen(fileName, Briberix.CaldaRex.MemType.EEPROM8, memName, memSize, memBlockCount, blockSize);
            }
        }
        public bool SimMemoryRead(int memHandle, UInt32 memAddress, UInt32 length)
        {
            // A new array of the requested length is passed by ref, so ReadData shows whatever
            // array the call leaves there, even when it fails.
            readData = new byte[length];
            opStatus = simMemory.SimMemoryRead(memHandle, memAddress, ref readData, length);
            return opStatus;
        }
        public bool SimMemoryWrite(int memHandle, UInt32 memAddress, List<byte> dataList, UInt32 length)
        {
            // length is passed apart from the array built from dataList, and the two are not
            // checked against each other here.
            byte[] writeData = dataList.ToArray();
            opStatus = simMemory.SimMemoryWrite(memHandle, memAddress, writeData, length);
            return opStatus;
        }
    }
}
