using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Net;

namespace Briberix.CaldaRex
{
    /// <summary>
    /// Managed wrapper around the unmanaged simDHCP functions
    /// </summary>
    public class SimDHCP : IDisposable
    {
        //Constant defining several Socket specific defaults
        private const int SIM_DEFAULT_BUFLEN = 256;
        /// <summary>
        /// Every import in this class binds to this file name. It is looked up when the first
        /// imported function is called, not when SimDHCP is constructed.
        /// </summary>
        private const string SIM_SOCKET_DLL = "SimSocketDll.dll";

        /// <summary>
        /// The finalizer only calls Dispose(false), which releases nothing. The class itself holds
        /// no native handles.
        /// </summary>
        ~SimDHCP()
        {
            Dispose(false);
        }

        /// <summary>
        /// Releases unmanaged ressources.
        /// /// </summary>
        public void Dispose()
        {
            // Dispose does not call into the native library and does not clear the DHCP table.
            Dispose(true);
        }

        /// <summary>
        /// With bDisposing false (finalizer path) this does nothing. A subclass that owns native
        /// resources should release them here for both values.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
            if (bDisposing)
            {
                // Stops the finalizer from running after an explicit Dispose. A second Dispose
                // call is harmless.
                GC.SuppressFinalize(this);
            }
        }


        /// <summary>
        /// Import for the simSetHostName function.
        /// </summary>
        /// <param name="name">The new host name of the network host represented.</param>
        /// <returns></returns>
        /// <exception cref="System.DllNotFoundException">Thrown when a non resolvable DLL import is detected.</exception>
        /// <exception cref="System.Exception">Thrown when an exceptional event occurs.</exception>
        [DllImport(SIM_SOCKET_DLL, EntryPoint = "simSetHostName", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool simSetHostNameDLL(string name);

        /// <summary>
        /// Sets the host name of the network namespace the caller process is running in.
        /// </summary>
        /// <param name="name">The new host name of the network host represented.</param>
        /// <returns></returns>
        /// <exception cref="System.DllNotFoundException">Thrown when a non resolvable DLL import is detected.</exception>
        /// <exception cref="System.Exception">Thrown when an exceptional event occurs.</exception>
        public bool SetHostName(string name)
        {
            // The specific catches must stay ahead of the general one; C# rejects a catch for a
            // derived type placed after catch (Exception). A missing DLL or entry point surfaces
            // here on the first call, not when the class is loaded.
            try
            {
                // SetLastError = true keeps the native error code for Marshal.GetLastWin32Error
                // right after this call. None of these wrappers read it.
                return simSetHostNameDLL(name);
            }
            catch (DllNotFoundException ex)
            {
                Console.WriteLine(ex.ToString());
                // MessageBox.Show blocks the calling thread until the user closes the box,
                // including when it is called off the UI thread.
                System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                // The bare throw keeps the original stack trace. Every handler in this class logs,
                // warns and rethrows, so callers always still see the exception.
                throw;
            }
            catch (EntryPointNotFoundException ex)
            {
                System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Console.WriteLine(ex.ToString());
                throw;
            }
            catch (Exception ex)
            {
                // Catches anything from the native call or its marshalling that is not a missing
                // DLL or entry point.
                System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Import for the simSetHostIp function.
        /// </summary>
        /// <param name="ipAddr">The new IP address of the network host represented.</param>
        /// <returns></returns>
        /// <exception cref="System.DllNotFoundException">Thrown when a non resolvable DLL import is detected.</exception>
        /// <exception cref="System.Exception">Thrown when an exceptional event occurs.</exception>
        [DllImport(SIM_SOCKET_DLL, EntryPoint = "simSetHostIp", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool simSetHostIpDLL(string ipAddr);

        /// <summary>
        /// Sets the IP of the network namespace the caller process is running in.
        /// </summary>
        /// <param name="ipAddr">The new IP address of the network host represented.</param>
        /// <returns></returns>
        /// <exception cref="System.DllNotFoundException">Thrown when a non resolvable DLL import is detected.</exception>
        /// <exception cref="System.Exception">Thrown when an exceptional event occurs.</exception>
        public bool SetHostIp(IPAddress ipAddr)
        {
            try
            {
                // ipAddr.ToString() runs inside the try, so a null ipAddr throws
                // NullReferenceException. That exception lands in the general catch, which shows
                // the box and rethrows.
                return simSetHostIpDLL(ipAddr.ToString());
            }
            catch (DllNotFoundException ex)
            {
                Console.WriteLine(ex.ToString());
                System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                throw;
            }
            catch (EntryPointNotFoundException ex)
            {
                System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Console.WriteLine(ex.ToString());
                throw;
            }
            catch (Exception ex)
            {
                // Reached for any exception not caught above, including the null-argument case.
                System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Import for the simGethostname function.
        /// </summary>
        /// <param name="name">The buffer in that to retrieve the name into.</param>
        /// <param name="namelen">The length of the receiving buffer.</param>
        /// <returns></returns>
        /// <exception cref="System.DllNotFoundException">Thrown when a non resolvable DLL import is detected.</exception>
        /// <exception cref="System.Exception">Thrown when an exceptional event occurs.</exception>
        [DllImport(SIM_SOCKET_DLL, EntryPoint = "simGethostname", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int simGethostnameDLL(System.Text.StringBuilder name, int namelen);

        /// <summary>
        /// Retrieves the name of the network namespace the caller process is running in.
        /// </summary>
        /// <param name="name">Receives the host name, or null on failure.</param>
        /// <returns></returns>
        /// <exception cref="System.DllNotFoundException">Thrown when a non resolvable DLL import is detected.</exception>
        /// <exception cref="System.Exception">Thrown when an exceptional event occurs.</exception>
        public int GetHostName(out string name)
        {
            try
            {
                // Capacity 256 is passed as the buffer length, so the native side may write up to
                // that many characters. The StringBuilder is marshalled as an in/out ANSI buffer
                // by default.
                System.Text.StringBuilder Buffer = new System.Text.StringBuilder(SIM_DEFAULT_BUFLEN);
                int result = simGethostnameDLL(Buffer, Buffer.Capacity);
                // Only a 0 result counts as success. Any other code leaves name null and is
                // returned as-is for the caller to inspect.
                if (result == 0)
                    name = Buffer.ToString();
                else
                    name = null;

                // The raw native code is passed through. Success is 0, as checked above.
                return result;
            }
            catch (DllNotFoundException ex)
            {
                Console.WriteLine(ex.ToString());
                System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                throw;
            }
            catch (EntryPointNotFoundException ex)
            {
                System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Console.WriteLine(ex.ToString());
                throw;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Console.WriteLine(ex.ToString());
                throw;
            }
        }


        /// <summary>
        /// Import for the simGethostbyname function.
        /// </summary>
        /// <param name="name">The host name to resolve to an IP address.</param>
        /// <returns></returns>
        /// <exception cref="System.DllNotFoundException">Thrown when a non resolvable DLL import is detected.</exception>
        /// <exception cref="System.Exception">Thrown when an exceptional event occurs.</exception>
        [DllImport(SIM_SOCKET_DLL, EntryPoint = "simGethostbyname", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr simGethostbynameDLL(string name);


        /// <summary>
        /// Import for the simGethostbyname architecture independent struct expression.
        /// </summary>
        [Serializable(), StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Size = 16)]
        private struct hostent
        {
            // Fields    
            [MarshalAs(UnmanagedType.LPStr)]
            public string h_name;

            /// <summary>
            /// Not read; Aliases in the result is always an empty array.
            /// </summary>
            public IntPtr h_aliases;

            /// <summary>
            /// Copied into HostEntry.AddressType unchanged. Field order here must match the native
            /// struct, because PtrToStructure maps fields sequentially.
            /// </summary>
            public short h_addrtype;

            /// <summary>
            /// Copied into HostEntry.Length unchanged. The loop does not use it and always builds
            /// addresses from 4 bytes.
            /// </summary>
            public short h_length;

            /// <summary>
            /// A list of pointer-sized elements ended by a zero element. The loop below converts
            /// each element's own value into address bytes and does not follow it as a pointer.
            /// </summary>
            public IntPtr h_addr_list;
        }

        /// <summary>
        /// Resolve a host name to the caller.
        /// </summary>
        public class HostEntry
        {
            /// <value>A string that specifies the host name.</value>
            /// <returns>A string that specifies the host name.</returns>
            public string Name { get; set; }
            /// <value>An array of string objects that specify host names.</value>
            /// <returns>An array of string objects that specify host names.</returns>
            public string[] Aliases { get; set; }

            /// <value>The IP address type.</value>
            /// <returns>A short that specifies the IP address type.</returns>
            public short AddressType { get; set; }


            /// <value>The length of each address.</value>
            /// <returns>A short that specifies the address length.</returns>
            public short Length { get; set; }

            /// <value>An IP address list.</value>
            /// <returns>An array of type IPAddress set with the IP addresses.</returns>
            public IPAddress[] AddressList { get; set; }
        }

        /// <summary>
        /// Resolves a host name or IP address to a HostEntry instance.
        /// </summary>
        /// <param name="name">A string that contains a host name or an IP address in dotted-decimal format.</param>
        /// <returns>A HostEntry instance that holds the IP resolved IP address list and an Alias list. </returns>
        /// <exception cref="System.DllNotFoundException">Thrown when a non resolvable DLL import is detected.</exception>
        /// <exception cref="System.Exception">Thrown when an exceptional event occurs.</exception>
        public HostEntry GetHostByName(string name)
        {
            try
            {
                // The returned pointer is only read here, and this code never frees it.
                // IntPtr.Zero means the name did not resolve, and the method returns null instead
                // of throwing.
                IntPtr ent = simGethostbynameDLL(name);

                // PtrToStructure copies the fields into managed memory, and h_name is copied as an
                // ANSI string. Later changes to the native struct do not affect the returned
                // HostEntry.
                if (ent != IntPtr.Zero)
                {
                    // Marshall the pointer back into a managed struct.
                    hostent IPHost = (hostent)Marshal.PtrToStructure(ent, typeof(hostent));

                    // Worked example of the loop below on a little-endian machine: an element
                    // whose low 32 bits are 0x0100007F gives bytes 7F 00 00 01 from
                    // BitConverter.GetBytes, so the address is 127.0.0.1. Only the low 32 bits of
                    // each element are used.
                    List<IPAddress> localIPAddresses = new List<IPAddress>();

                    // Next get the array of associated addresses.
                    IntPtr adrList = IPHost.h_addr_list;
                    
                    // A zero list pointer is not an error. The entry is still returned, with an
                    // empty AddressList.
                    if (adrList != IntPtr.Zero)
                    {
                        //Get the first element
                        IntPtr curAddr = Marshal.ReadIntPtr(adrList);
                        //Read all elements until a zero pointer is returned
                        while (curAddr != IntPtr.Zero)
                        {
                            //Convert the retrieved int pointer to an IP address instance
                            IPAddress ip = new IPAddress(BitConverter.GetBytes((int)curAddr.ToInt64()));
                            //Add the IP address to a list
                            localIPAddresses.Add(ip);
                            //Increment the adress pointer container by the size of IntPtr to point to the next element
                            adrList = new IntPtr(adrList.ToInt64() + IntPtr.Size);
                            //Read the current element
                            curAddr = Marshal.ReadIntPtr(adrList);
                        }
                    }
                    
                    // Aliases is always set to a new empty array and never to null, so callers can
                    // enumerate it without a null check.
                    HostEntry entry = new HostEntry();
                    //Apply the IP list
                    entry.AddressList = localIPAddresses.ToArray();
                    //Apply the address type
                    entry.AddressType = IPHost.h_addrtype;
                    //Apply an empty alias list
                    entry.Aliases = new string[0];
                    //Apply the length
                    entry.Length = IPHost.h_length;
                    //Apply the host name
                    entry.Name = IPHost.h_name;
                    // The returned HostEntry holds only managed copies, so it stays valid after
                    // later native calls reuse the native result.
                    return entry;
                }
                else
                    return null;

            }
            catch (DllNotFoundException ex)
            {
                Console.WriteLine(ex.ToString());
                System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                throw;
            }
            catch (EntryPointNotFoundException ex)
            {
                System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Console.WriteLine(ex.ToString());
                throw;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Import for the simGethostbynameEx function.
        /// </summary>
        /// <param name="ipNet"></param>
        /// <param name="name">The host name to resolve to an IP address.</param>
        /// <returns></returns>
        /// <exception cref="System.DllNotFoundException">Thrown when a non resolvable DLL import is detected.</exception>
        /// <exception cref="System.Exception">Thrown when an exceptional event occurs.</exception>
        [DllImport(SIM_SOCKET_DLL, EntryPoint = "simGethostbynameEx", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr simGethostbynameExDLL(byte ipNet, string name);

        /// <summary>
        /// Resolves a host name or IP address to a HostEntry instance.
        /// </summary>
        /// <param name="ipNet">
        /// The ip net of the virtual network namespace.
        /// </param>
        /// <param name="name">A string that contains a host name or an IP address in dotted-decimal format.</param>
        /// <returns>A HostEntry instance that holds the IP resolved IP address list and an Alias list. </returns>
        /// <exception cref="System.DllNotFoundException">Thrown when a non resolvable DLL import is detected.</exception>
        /// <exception cref="System.Exception">Thrown when an exceptional event occurs.</exception>
        public HostEntry GetHostByName(byte ipNet, string name)
        {
            try
            {
                // The single byte picks which virtual network namespace is searched. The result is
                // handled exactly like the overload without ipNet, so changes to one decoding
                // block must be made in both.
                IntPtr ent = simGethostbynameExDLL(ipNet, name);

                // IntPtr.Zero means the name did not resolve in that namespace, and null is
                // returned.
                if (ent != IntPtr.Zero)
                {
                    // Marshall the pointer back into a managed struct.
                    hostent IPHost = (hostent)Marshal.PtrToStructure(ent, typeof(hostent));
                    
                    List<IPAddress> localIPAddresses = new List<IPAddress>();

                    // Next get the array of associated addresses.
                    IntPtr adrList = IPHost.h_addr_list;
                    // A zero list pointer gives an empty AddressList, not null.
                    if (adrList != IntPtr.Zero)
                    {
                        //Get the first element
                        IntPtr curAddr = Marshal.ReadIntPtr(adrList);
                        //Read all elements until a zero pointer is returned
                        while (curAddr != IntPtr.Zero)
                        {
                            //Convert the retrieved int pointer to an IP address instance
                            IPAddress ip = new IPAddress(BitConverter.GetBytes((int)curAddr.ToInt64()));
                            //Add the IP address to a list
                            localIPAddresses.Add(ip);
                            //Increment the adress pointer container by the size of IntPtr to point to the next element
                            adrList = new IntPtr(adrList.ToInt64() + IntPtr.Size);
                            //Read the current element
                            curAddr = Marshal.ReadIntPtr(adrList);
                        }
                    }

                    // Aliases is always an empty array here as well; h_aliases is never read.
                    HostEntry entry = new HostEntry();
                    //Apply the IP list
                    entry.AddressList = localIPAddresses.ToArray();
                    //Apply the address type
                    entry.AddressType = IPHost.h_addrtype;
                    //Apply an empty alias list
                    entry.Aliases = new string[0];
                    //Apply the length
                    entry.Length = IPHost.h_length;
                    //Apply the host name
                    entry.Name = IPHost.h_name;
                    // Same managed-only result as the single-argument overload.
                    return entry;
                }
                else
                    return null;

            }
            catch (DllNotFoundException ex)
            {
                Console.WriteLine(ex.ToString());
                System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                throw;
            }
            catch (EntryPointNotFoundException ex)
            {
                System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Console.WriteLine(ex.ToString());
                throw;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Import for the simGetOwnIP function.
        /// </summary>
        /// <param name="addr">The pointer to the uint representation of the IP address</param>
        /// <returns>0 if successful. Otherwise -1. Call simGetLastError for details</returns>
        [DllImport(SIM_SOCKET_DLL, EntryPoint = "simGetOwnIP", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int simGetOwnIP(ref uint addr);

        /// <summary>
        /// Retrieves the IP of the network namespace the caller process is running in.
        /// </summary>
        /// <param name="ipAddr">The IP address of the host represented.</param>
        /// <returns>0 if successful. Otherwise -1. Call simGetLastError for details</returns>
        /// <exception cref="System.DllNotFoundException">Thrown when a non resolvable DLL import is detected.</exception>
        /// <exception cref="System.Exception">Thrown when an exceptional event occurs.</exception>
        public int GetOwnIP(out IPAddress ipAddr)
        {
            try
            {
                // Set to zero before the call because a ref argument must be definitely assigned.
                // The value is only used when the call returns 0.
                uint addr = 0;
                int result = simGetOwnIP(ref addr);
                // On success the uint's bytes are taken in memory order. On a little-endian
                // machine, 0x0100A8C0 becomes C0 A8 00 01, which is 192.168.0.1. On failure ipAddr
                // is null and the nonzero code is returned unchanged.
                if (result == 0)
                    ipAddr = new IPAddress(BitConverter.GetBytes(addr));
                else
                    ipAddr = null;

                // Returns the native code, so callers must check for 0 before using ipAddr.
                return result;
            }
            catch (DllNotFoundException ex)
            {
                Console.WriteLine(ex.ToString());
                System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                throw;
            }
            catch (EntryPointNotFoundException ex)
            {
                System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Console.WriteLine(ex.ToString());
                throw;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Import for the simDHCPAddTableEntry function.
        /// </summary>
        /// <param name="addr">The uint representation of the IP address</param>
        /// <returns>true if successful. Otherwise false. </returns>
        [DllImport(SIM_SOCKET_DLL, EntryPoint = "simDHCPAddTableEntry", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool simDHCPAddTableEntryDLL(string name, uint addr);

        /// <summary>
        /// Import for the simDHCPAddTableEntryEx function.
        /// </summary>
        /// <param name="net">ip net of the virtual network namespace.</param>
        /// <param name="name">The referenced name.</param>
        /// <param name="addr">The uint representation of the IP address</param>
        /// <returns>true if successful. Otherwise false.</returns>
        [DllImport(SIM_SOCKET_DLL, EntryPoint = "simDHCPAddTableEntryEx", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool simDHCPAddTableEntryDLL(byte net, string name, uint addr);

        /// <summary>
        /// Adds the Hostname-IP pair to the DHCP name-to-IP resolver table.
        /// </summary>
        /// <param name="name">The referenced name.</param>
        /// <param name="ipAddr">The IP address assigned.</param>
        /// <returns>true if successful. Otherwise false. Call simGetLastError for details</returns>
        public bool AddDHCPTableEntry(string name, IPAddress ipAddr)
        {
            //Convert the IP address to unsigned int32
            uint addr = BitConverter.ToUInt32(ipAddr.GetAddressBytes(), 0);
            // The address conversion above runs before this try, so a null ipAddr throws
            // NullReferenceException without logging or a warning box. Only 4-byte IPv4 addresses
            // fit the uint; GetAddressBytes on an IPv6 address yields 16 bytes and only the first
            // four are read.
            try
            {
                // The two-argument call binds to the simDHCPAddTableEntry entry point. The native
                // bool is returned unchanged, and failure is reported only through false.
                return simDHCPAddTableEntryDLL(name, addr);
            }
            catch (DllNotFoundException ex)
            {
                Console.WriteLine(ex.ToString());
                System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                throw;
            }
            catch (EntryPointNotFoundException ex)
            {
                System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Console.WriteLine(ex.ToString());
                throw;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Adds the Hostname-IP pair to the DHCP name-to-IP resolver table.
        /// </summary>
        /// <param name="net">ip net of the virtual network namespace.</param>
        /// <param name="name">The referenced name.</param>
        /// <param name="ipAddr">The IP address assigned.</param>
        /// <returns>true if successful. Otherwise false.</returns>
        public bool AddDHCPTableEntry(byte net, string name, IPAddress ipAddr)
        {
            uint addr = BitConverter.ToUInt32(ipAddr.GetAddressBytes(), 0);
            try
            {
                // The leading byte argument selects the simDHCPAddTableEntryEx import by overload
                // resolution.
                return simDHCPAddTableEntryDLL(net, name, addr);
            }
            catch (DllNotFoundException ex)
            {
                Console.WriteLine(ex.ToString());
                System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                throw;
            }
            catch (EntryPointNotFoundException ex)
            {
                System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Console.WriteLine(ex.ToString());
                throw;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Import for the simDHCPClearTable function.
        /// </summary>
        /// <returns>true if successful. Otherwise false. Call simGetLastError for details</returns>
        [DllImport(SIM_SOCKET_DLL, EntryPoint = "simDHCPClearTable", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool simDHCPClearDLL();

        /// <summary>
        /// Clears all name-to-ip pairs from the DHCP resolver table.
        /// </summary>
        public void ClearDHCPTable()
        {
            try
            {
                // The bool result is discarded, so callers of ClearDHCPTable get no failure signal
                // except an exception.
                simDHCPClearDLL();
            }
            catch (DllNotFoundException ex)
            {
                Console.WriteLine(ex.ToString());
                System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                throw;
            }
            catch (EntryPointNotFoundException ex)
            {
                System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Console.WriteLine(ex.ToString());
                throw;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                Console.WriteLine(ex.ToString());
                throw;
            }
        }
    }
}
