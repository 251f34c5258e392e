/*
 * Wraps a native socket library, reached through P/Invoke, in a managed class shaped like a socket
 * API: create, bind, connect, listen and accept, send and receive, multicast membership, shutdown,
 * polling and blocking mode. Each instance owns one native handle in m_hSocket, with -1 meaning
 * none; Accept wraps the handles it receives in new instances, and Dispose, Close or the finalizer
 * closes the handle. Before each native call, addresses and ports are converted into the sockaddr
 * layout, and results are converted back afterwards. Every wrapper calls native code and returns
 * on success; on SOCKET_ERROR it reads the last native error and throws either a SocketException
 * or a plain Exception. Loader and other exceptions are shown in a warning box, written to the
 * console and rethrown, except in Dispose.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace Briberix.CaldaRex
{
	public class SimSocket : IDisposable
	{
		/// <summary>
		/// Every import below loads this library name, so a DllNotFoundException from any wrapper
		/// means the library could not be loaded when that first call was made.
		/// </summary>
		private const string SIM_SOCKET_DLL = "SimSocketDll.dll"; 
		/// <summary>
		/// Capacity of the handle array in sim_fd_set, and also the SizeConst used to marshal that
		/// array, so the two stay in step; Poll only ever fills one slot.
		/// </summary>
		private const int SIM_FD_SETSIZE = 16;
		private static readonly IPAddress m_unassignedIPAddress = new IPAddress(0);
		/// <summary>
		/// Native calls report failure with this value, and each wrapper compares against it before
		/// reading the last native error; Poll compares simSelect's count to it too.
		/// </summary>
		public const int SOCKET_ERROR = -1;
		
		/// <summary>
		/// Codes that GetSpecificException turns into a plain Exception with a readable message;
		/// IsSocketException sends every code not listed here to SocketException instead.
		/// ErrorSuccess is listed but has no case, so a failure reporting code 0 surfaces as
		/// "Unknown error: 0".
		/// </summary>
		public enum ErrorCode
		{
			SocketError = SOCKET_ERROR,
			ErrorSuccess = 0,
			ErrorInvalidHandle = 6,
			ErrorInvalidParameter = 87,
			ErrorBadPathName = 161,			
			ErrorNoLicense = 7936,
			ErrorBridgeNotStarted = 7937,
			ErrorBridgeNotSent = 7938
		}

		/// <summary>
		/// Passed as the type argument when a native socket is created; both public constructors
		/// pair it with AddressFamily.InterNetwork and protocol 0.
		/// </summary>
		public enum SocketType
		{
			SOCK_STREAM = 1,
			SOCK_DGRAM = 2
		}

		/// <summary>
		/// The integer handed to simShutdown; Shutdown(ShutdownHow) rejects every value except Both
		/// before the call.
		/// </summary>
		public enum ShutdownHow
		{
			Receive = 0x00,
			Send = 0x01,
			Both = 0x02				
		}	

		/// <summary>
		/// Chooses which of the three sets in Poll's simSelect call holds this socket's handle; the
		/// other two are passed empty.
		/// </summary>
		public enum SelectMode
		{
			SelectRead,
			SelectWrite,
			SelectError
		}		
		#region interop declarations

		/// <summary>
		/// Every import uses StdCall and SetLastError=true, so the marshaler captures the native
		/// error right after the call and Marshal.GetLastWin32Error in the wrappers returns that
		/// code.
		/// </summary>
		[DllImport(SIM_SOCKET_DLL, EntryPoint="simSetDefaultIPNet", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
		private static extern int simSetDefaultIPNetDLL( byte ipNet );

		[DllImport(SIM_SOCKET_DLL, EntryPoint="simSocket", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
		private static extern IntPtr simSocketDLL( int af, int type, int protocol );
		
		/// <summary>
		/// Same as simSocket with a leading net byte, which the SimSocket(byte, SocketType)
		/// constructor passes straight through.
		/// </summary>
		[DllImport(SIM_SOCKET_DLL, EntryPoint="simSocketEx", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
		private static extern IntPtr simSocketExDLL( byte net, int af, int type, int protocol );
                
		/// <summary>
		/// Callers always pass len as Marshal.SizeOf(typeof(sockaddr)), the marshaled size of the
		/// structure passed by reference.
		/// </summary>
		[DllImport(SIM_SOCKET_DLL, EntryPoint="simBind", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
		private static extern int simBindDLL( IntPtr s, ref sockaddr addr, int len );
		
		/// <summary>
		/// optval is a byte image of the option structure built by StructureToByteArray, and optlen
		/// is the size of that structure.
		/// </summary>
		[DllImport(SIM_SOCKET_DLL, EntryPoint="simSetsockopt", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
		private static extern int simSetsockoptDLL( IntPtr s, int level, int optname,  byte[] optval, int optlen );
		
		[DllImport(SIM_SOCKET_DLL, EntryPoint="simSendto", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
		private static extern int simSendtoDLL( IntPtr s, byte[] buf, int len, int flags, ref sockaddr to, int tolen );
		
		[DllImport(SIM_SOCKET_DLL, EntryPoint="simShutdown", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
		private static extern int simShutdownDLL( IntPtr s, int how );
		
		/// <summary>
		/// buf is unmanaged memory the caller allocates and frees; from receives the sender address
		/// in the sockaddr layout.
		/// </summary>
		[DllImport(SIM_SOCKET_DLL, EntryPoint="simRecvfrom", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
        private static unsafe extern int simRecvfromDLL(IntPtr s, IntPtr buf, int len, int flags,
            out sockaddr from, int fromlen);

		[DllImport(SIM_SOCKET_DLL, EntryPoint="simClosesocket", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
		private static extern int simClosesocketDLL( IntPtr s );
	
		/// <summary>
		/// The string is marshaled as ANSI (LPStr), and SetRoutingDll passes path.Length, the count
		/// of managed characters, as len.
		/// </summary>
		[DllImport(SIM_SOCKET_DLL, EntryPoint="setRoutingDll", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
		private static extern int setRoutingDll_DLL( [MarshalAs(UnmanagedType.LPStr)]string path, int len );

		[DllImport(SIM_SOCKET_DLL, EntryPoint="simRecv", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
		private static extern int simRecvDLL( IntPtr s, IntPtr buf, int len, int flags );
		
		[DllImport(SIM_SOCKET_DLL, EntryPoint="simSend", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
		private static extern int simSendDLL( IntPtr s, byte[] buf, int len, int flags );
		
		[DllImport(SIM_SOCKET_DLL, EntryPoint="simConnect", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
		private static extern int simConnectDLL( IntPtr s, ref sockaddr addr, int nameLen );
		
		[DllImport(SIM_SOCKET_DLL, EntryPoint="simListen", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
		private static extern int simListenDLL( IntPtr s, int backlog );
		
		/// <summary>
		/// The returned handle is wrapped by Accept and checked with IsValid; addr receives the
		/// peer address.
		/// </summary>
		[DllImport(SIM_SOCKET_DLL, EntryPoint="simAccept", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
		private static extern IntPtr simAcceptDLL( IntPtr s, out sockaddr addr, int fromLen);

		/// <summary>
		/// Only the Blocking setter calls this, with FIONBIO; arg is passed by reference.
		/// </summary>
		[DllImport(SIM_SOCKET_DLL, EntryPoint="simIoctlsocket", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
		private static extern int simIoctlsocket( IntPtr s, uint cmd, ref uint arg );

		/// <summary>
		/// Poll passes nfds as 0; each sim_fd_set carries its own fd_count, and the timeout travels
		/// as a timeval by reference.
		/// </summary>
		[DllImport(SIM_SOCKET_DLL, EntryPoint="simSelect", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
		private static extern int simSelect( uint nfds, ref sim_fd_set readfds, ref sim_fd_set writefds, ref sim_fd_set errorfds, ref timeval time );
	
		#endregion interop declarations
		
		/// <summary>
		/// Native handle owned by this instance, where -1 means no socket is open or it has been
		/// closed; Dispose only closes when it is not -1, and IsValid treats anything not above 0
		/// as invalid.
		/// </summary>
		private IntPtr m_hSocket = (System.IntPtr)(-1);	
		/// <summary>
		/// Cached blocking mode that starts true and changes only after a successful FIONBIO call,
		/// so the getter reports the last mode set through this class rather than querying the
		/// native side.
		/// </summary>
		private bool m_blocking = true;
		/// <summary>
		/// Command passed to simIoctlsocket by the Blocking setter; its argument is 1 to turn
		/// blocking off and 0 to turn it on.
		/// </summary>
		private const uint FIONBIO = 0x8004667E; 

		#region data structures

		/// <summary>
		/// IPv4 address layout used by bind, sendto, recvfrom, connect and accept, with sin_port
		/// and sin_addr holding network-order values. The declared fields take 16 bytes, but
		/// Size=18 makes Marshal.SizeOf report 18, and that is the length every caller passes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size=18)]
			[Serializable()] 
			private struct sockaddr
			{
				public UInt16	sin_family;
				public UInt16   sin_port;
				public UInt32   sin_addr;       /* IP address */
				[MarshalAs(UnmanagedType.ByValArray,SizeConst=8)]
				public byte[]	sin_zero;
			};

			/// <summary>
			/// Holds one 32-bit address in the same byte order that ipToUInt32 produces.
			/// </summary>
			[StructLayout(LayoutKind.Sequential,Pack=4)]
			[Serializable()] 
			private struct in_addr
			{
				public UInt32 s_addr;
			};

			/// <summary>
			/// Option value for the membership calls: the group address, then the interface
			/// address, which both callers set to 0; it marshals to 8 bytes.
			/// </summary>
			[StructLayout(LayoutKind.Sequential,Pack=4)]
			[Serializable()] 
			private struct ip_mreq
			{
				public in_addr imr_multiaddr;
				public in_addr imr_interface;
			};

			/// <summary>
			/// Handle set for simSelect: fd_count says how many leading entries of fd_array are in
			/// use, and the array is always marshaled with SIM_FD_SETSIZE entries.
			/// </summary>
			[StructLayout(LayoutKind.Sequential)]			
			[Serializable()]
			private struct sim_fd_set
			{
				public UInt32 fd_count;
				[MarshalAs(UnmanagedType.ByValArray, SizeConst=SIM_FD_SETSIZE)]
				public IntPtr[] fd_array;
			
				/// <summary>
				/// The array is created at full size even for an empty set, so every marshaled set
				/// has all SIM_FD_SETSIZE slots, with the unused ones zero.
				/// </summary>
				public sim_fd_set( uint count )
				{
					fd_count = count;
					fd_array = new IntPtr[SIM_FD_SETSIZE];
				}		
			}

			/// <summary>
			/// Both fields are 32-bit, as the native timeval's longs are.
			/// </summary>
			struct timeval {
				public int tv_sec;
				public int tv_usec;
			};

		#endregion data structures
	
		#region properties
		/// <summary>
		/// Makes a native call only when the requested value differs from the cached one, so
		/// setting the current mode does nothing.
		/// </summary>
		public bool Blocking
		{
			get{ return m_blocking; } 
			set
			{
				if ( value != m_blocking )
				{
					// Convert.ToUInt32(!value) gives arg 1 when Blocking is set to false
					// (non-blocking) and 0 when it is set to true.
					uint arg = Convert.ToUInt32(!value);
					int returnValue = simIoctlsocket( m_hSocket, FIONBIO, ref arg ); 
					// Only a return of zero counts as success here, not merely anything other than
					// SOCKET_ERROR; any non-zero return leaves m_blocking unchanged and throws.
					if ( returnValue == 0  )
					{
						m_blocking = value;
					}
					else
					{
						// Same translation every wrapper uses: codes listed in ErrorCode become a
						// plain Exception with a message, and all others become a SocketException
						// carrying the code.
						int errorCode = Marshal.GetLastWin32Error();
						if ( IsSocketException(errorCode) ) 
							throw new SocketException(errorCode);
						else
							throw GetSpecificException(errorCode);	
					}
				}
			}
		}
		
		/// <summary>
		/// True only for a handle above 0, so the -1 sentinel, 0 and other negative values all
		/// count as invalid; the constructors and Accept use this to choose between returning and
		/// throwing.
		/// </summary>
		public bool IsValid
		{
			get { return m_hSocket.ToInt32() > 0; }
		}
		#endregion properties

		#region construction and disposal
		/// <summary>
		/// Wraps a handle that already exists, with no native call and no validity check; Accept
		/// uses it for the handles simAccept returns, and the new instance then owns and closes
		/// that handle.
		/// </summary>
		protected SimSocket( IntPtr hSocket )
		{
			m_hSocket = hSocket;
		}
		
		/// <summary>
		/// A valid handle returns at once. An invalid one leaves the try without an exception and
		/// falls through to read the native error and throw, so a constructed instance always holds
		/// a valid handle.
		/// </summary>
		public SimSocket(SocketType type)
		{
			try
			{
				// Convert.ToInt16 turns the enum into its number, 1 or 2, which widens to the int
				// parameter.
				this.m_hSocket = SimSocket.simSocketDLL( (int)AddressFamily.InterNetwork, Convert.ToInt16(type), 0 ); 
					
				if (IsValid)
					return;
			}
			catch ( System.DllNotFoundException dllNotFoundException )
			{
				// Loader failures are reported twice, in a warning box and on the console, then
				// rethrown unchanged so the caller still sees the original exception type; the
				// same three catch blocks surround the native calls throughout this class.
				System.Console.WriteLine(dllNotFoundException.ToString());
				System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				throw;
			}
			catch ( System.EntryPointNotFoundException dllEntryPointException )
			{
				System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine(dllEntryPointException.ToString());
				throw;
			}
			catch ( System.Exception exception )
			{
				// This catch also sees any other exception raised inside the try, and reports it
				// the same way before rethrowing.
				System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine( exception.ToString() );
				throw;
			}	

			// Reached only when simSocket returned normally but gave a handle that IsValid
			// rejects.
			int error = Marshal.GetLastWin32Error();
		
			if ( IsSocketException(error) ) 
				throw new SocketException(error);
			else
				throw GetSpecificException(error);
		}
	
		/// <summary>
		/// Works like the other constructor, but creates the socket through simSocketEx with net
		/// passed first; the error handling is identical.
		/// </summary>
		public SimSocket(byte net, SocketType type)
		{
			try
			{
				this.m_hSocket = SimSocket.simSocketExDLL( net, (int)AddressFamily.InterNetwork, Convert.ToInt16(type), 0 ); 
					
				if (IsValid)
					return;
			}
			catch ( System.DllNotFoundException dllNotFoundException )
			{
				System.Console.WriteLine(dllNotFoundException.ToString());
				System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				throw;
			}
			catch ( System.EntryPointNotFoundException dllEntryPointException )
			{
				System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine(dllEntryPointException.ToString());
				throw;
			}
			catch ( System.Exception exception )
			{
				System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine( exception.ToString() );
				throw;
			}	

			int error = Marshal.GetLastWin32Error();
		
			if ( IsSocketException(error) ) 
				throw new SocketException(error);
			else
				throw GetSpecificException(error);
		}

		/// <summary>
		/// Finalizer path: closes the handle if it is still open. Because bDisposing is false,
		/// finalization is not suppressed here.
		/// </summary>
		~SimSocket()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			// Passing true lets Dispose(bool) suppress finalization once the handle is closed.
			Dispose(true); 
		}

		/// <summary>
		/// Closes the handle only when it is not -1, and resets it to -1 only when simClosesocket
		/// succeeds. After a failed close the handle is kept, so a later Dispose or the finalizer
		/// tries again. The catch blocks here report without rethrowing, so a loader failure during
		/// close does not escape Dispose or the finalizer.
		/// </summary>
		protected virtual void Dispose(bool bDisposing)
		{
			if ( m_hSocket != (System.IntPtr)(-1) )
			{
				try
				{
					int returnValue = SimSocket.simClosesocketDLL( m_hSocket ); 
					
					if ( returnValue != SimSocket.SOCKET_ERROR)
					{
						m_hSocket = (System.IntPtr)(-1);
					}
				}
				catch ( System.DllNotFoundException dllNotFoundException )
				{
					System.Console.WriteLine(dllNotFoundException.ToString());
					System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				}
				catch ( System.EntryPointNotFoundException dllEntryPointException )
				{
					System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
					System.Console.WriteLine(dllEntryPointException.ToString());
				}
				catch ( System.Exception exception )
				{
					System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
					System.Console.WriteLine( exception.ToString() );
				}	
			}
			if (bDisposing && m_hSocket == (System.IntPtr)(-1)) 
			{
				// Only the explicit Dispose path suppresses finalization, and only once the handle
				// is closed.
				GC.SuppressFinalize(this);
			}
		}
		#endregion construction and disposal
		
		#region Socket Methods

		public void Close()
		{
			// Takes the finalizer's path, so the object stays registered for finalization; when
			// the finalizer later runs, it finds -1 and does nothing.
			Dispose(false);
		}

		/// <summary>
		/// Static and needs no socket. It returns the native result as it comes, with no
		/// SOCKET_ERROR check and no error translation; only exceptions are reported and rethrown.
		/// </summary>
		public static int SetDefaultIPNet( byte ipNet )
		{
			try
			{
				return SimSocket.simSetDefaultIPNetDLL( ipNet );
			}
			catch ( System.DllNotFoundException dllNotFoundException )
			{
				System.Console.WriteLine(dllNotFoundException.ToString());
				System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				throw;
			}
			catch ( System.EntryPointNotFoundException dllEntryPointException )
			{
				System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine(dllEntryPointException.ToString());
				throw;
			}
			catch ( System.Exception exception )
			{
				System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine( exception.ToString() );
				throw;
			}
		}
		
		public void Bind(IPEndPoint localEndPoint)
		{
			if(localEndPoint.Address != null && !localEndPoint.Address.Equals(m_unassignedIPAddress))
				Bind(localEndPoint.Address, (ushort)localEndPoint.Port);
			else
				Bind((ushort)localEndPoint.Port);
		}
	
		public void Bind(IPAddress ipAddr, ushort port)
		{		
			sockaddr sockAddr; // ip_sockaddr
			int ret;
			try
			{
				sockAddr = new sockaddr();
				// On a little-endian host this swaps the bytes, so port 5000 (0x1388) is stored as
				// 0x8813. A port above 32767 turns negative as Int16 but keeps its bit pattern, so
				// the swap still gives the right bytes.
				sockAddr.sin_port = (UInt16)IPAddress.HostToNetworkOrder((Int16)port);
				// Yields a value whose bytes in memory are the address octets in order, which is
				// the network order sin_addr needs; see ipToUInt32.
				sockAddr.sin_addr = ipToUInt32(ipAddr);
				
				ret = SimSocket.simBindDLL( m_hSocket, ref sockAddr, Marshal.SizeOf(typeof(sockaddr)) );
				
				if ( ret != SimSocket.SOCKET_ERROR)
				{
					return;
				}
			}
			catch ( System.DllNotFoundException dllNotFoundException )
			{
				System.Console.WriteLine(dllNotFoundException.ToString());
				System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				throw;
			}
			catch ( System.EntryPointNotFoundException dllEntryPointException )
			{
				System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine(dllEntryPointException.ToString());
				throw;
			}
			catch ( System.Exception exception )
			{
				System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine( exception.ToString() );
				throw;
			}	

			// Reached only when simBind returned SOCKET_ERROR, because every catch above rethrows.
			int error = Marshal.GetLastWin32Error();
		
			if ( IsSocketException(error) ) 
				throw new SocketException(error);
			else
				throw GetSpecificException(error);
		}
		
		public void Bind(ushort port)
		{
			int ret;
			sockaddr sockAddr;
			try
			{
				sockAddr = new sockaddr();
				sockAddr.sin_port = (ushort)IPAddress.HostToNetworkOrder( (Int16)port );
				sockAddr.sin_addr = 0;
				
				ret = SimSocket.simBindDLL( m_hSocket, ref sockAddr, Marshal.SizeOf(typeof(sockaddr)) );
				if ( ret != SimSocket.SOCKET_ERROR)
				{
					return;
				}
			}
			catch ( System.DllNotFoundException dllNotFoundException )
			{
				System.Console.WriteLine(dllNotFoundException.ToString());
				System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				throw;
			}
			catch ( System.EntryPointNotFoundException dllEntryPointException )
			{
				System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine(dllEntryPointException.ToString());
				throw;
			}
			catch ( System.Exception exception )
			{
				System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine( exception.ToString() );
				throw;
			}	
						
			int error = Marshal.GetLastWin32Error();
		
			if ( IsSocketException(error) ) 
				throw new SocketException(error);
			else
				throw GetSpecificException(error);
		}
	
		
		public void AddGroupMembership(IPAddress groupIpaddr)
		{
			int ret;
			ip_mreq mreq;
			byte[] data;

			try
			{
				mreq = new ip_mreq();
				// Builds the option from the group address with interface 0, marshals it to bytes
				// and passes it to simSetsockopt with the level and option numbers below; any
				// return except SOCKET_ERROR counts as success.
				mreq.imr_multiaddr.s_addr = ipToUInt32(groupIpaddr);
				mreq.imr_interface.s_addr = 0;
				data = StructureToByteArray(mreq);

				ret = SimSocket.simSetsockoptDLL( m_hSocket, 0, 5, data, Marshal.SizeOf(typeof(ip_mreq)) );
			
				if ( ret != SimSocket.SOCKET_ERROR )
				{
					return;
				}
			}
			catch ( System.DllNotFoundException dllNotFoundException )
			{
				System.Console.WriteLine(dllNotFoundException.ToString());
				System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				throw;
			}
			catch ( System.EntryPointNotFoundException dllEntryPointException )
			{
				System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine(dllEntryPointException.ToString());
				throw;
			}
			catch ( System.Exception exception )
			{
				System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine( exception.ToString() );
				throw;
			}	

			int error = Marshal.GetLastWin32Error();
		
			if ( IsSocketException(error) ) 
				throw new SocketException(error);
			else
				throw GetSpecificException(error);
		}

		public void DropGroupMembership(IPAddress groupIpaddr)
		{
			int ret;

			ip_mreq mreq;
			// Same as AddGroupMembership apart from the option number. The structure is built
			// outside the try, so a failure in ipToUInt32, such as a null address, propagates
			// without the warning box.
			mreq = new ip_mreq();
			mreq.imr_multiaddr.s_addr = ipToUInt32(groupIpaddr);
			mreq.imr_interface.s_addr = 0;
			byte[] data = StructureToByteArray(mreq);

			try
			{
				ret = SimSocket.simSetsockoptDLL( m_hSocket, 0, 6, data, Marshal.SizeOf(typeof(ip_mreq)) );
				
				if ( ret != SimSocket.SOCKET_ERROR )
				{
					return;
				}
			}
			catch ( System.DllNotFoundException dllNotFoundException )
			{
				System.Console.WriteLine(dllNotFoundException.ToString());
				System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				throw;
			}
			catch ( System.EntryPointNotFoundException dllEntryPointException )
			{
				System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine(dllEntryPointException.ToString());
				throw;
			}
			catch ( System.Exception exception )
			{
				System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine( exception.ToString() );
				throw;
			}	

			int error = Marshal.GetLastWin32Error();
		
			if ( IsSocketException(error) ) 
				throw new SocketException(error);
			else
				throw GetSpecificException(error);
		}

		public int SendTo(IPEndPoint remoteEndPoint, byte[] buffer)
		{
			// The int port is cast to ushort as in Bind; remoteEndPoint must not be null.
			return SendTo(remoteEndPoint.Address, (ushort)remoteEndPoint.Port, buffer);
		}
	
		public int SendTo(IPAddress destIpaddr, ushort destPort, byte[] buffer)
		{
			sockaddr dest;
			// Address and port are converted before the try, so a null address throws without the
			// warning box. A null buffer fails at buffer.Length inside the try and is reported by
			// the general catch.
			dest = new sockaddr();
			dest.sin_addr = ipToUInt32(destIpaddr);
			dest.sin_port = (ushort)IPAddress.HostToNetworkOrder((Int16)destPort);
			
			int ret;
			try
			{
				ret = SimSocket.simSendtoDLL( m_hSocket, buffer, buffer.Length, 0, ref dest, Marshal.SizeOf(typeof(sockaddr)) );
			
				if ( ret != SimSocket.SOCKET_ERROR )
				{
					// Returns the count the native call reports for the whole buffer sent as one
					// datagram.
					return ret;
				}
			}
			catch ( System.DllNotFoundException dllNotFoundException )
			{
				System.Console.WriteLine(dllNotFoundException.ToString());
				System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				throw;
			}
			catch ( System.EntryPointNotFoundException dllEntryPointException )
			{
				System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine(dllEntryPointException.ToString());
				throw;
			}
			catch ( System.Exception exception )
			{
				System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine( exception.ToString() );
				throw;
			}
			
			int error = Marshal.GetLastWin32Error();
		
			if ( IsSocketException(error) ) 
				throw new SocketException(error);
			else
				throw GetSpecificException(error);
		}

		public int RecvFrom(out byte[] buffer, out IPAddress fromIpAddr, out ushort fromPort)
		{
			// Receives at most 100 bytes.
			return RecvFrom(out buffer, out fromIpAddr, out fromPort, 100);
		}

		public int RecvFrom(out byte[] buffer, out IPEndPoint remoteEndPoint, int maxBufferLength = 100)
		{
			IPAddress fromIpAddr;
			ushort fromPort;
			// remoteEndPoint is set only when bytes arrived; when the call returns 0 it is null.
			int ret = RecvFrom(out buffer, out fromIpAddr, out fromPort, maxBufferLength);
			if ( ret > 0 )
				remoteEndPoint = new IPEndPoint(fromIpAddr, fromPort);
			else
				remoteEndPoint = null;
			return ret;
		}

		public int RecvFrom(out byte[] buffer, out IPAddress fromIpAddr, out ushort fromPort, int maxBufferLength = 100)
		{
			// Outputs start as null, null and 0, and stay that way when 0 bytes are received,
			// which is then also the return value.
			buffer = null;
			fromIpAddr = null;
			fromPort = 0;
			int ret;			
			sockaddr fromSockAddr = new sockaddr();

			unsafe
			{
				IntPtr pBuffer;

				try
				{
					// A byte's size is 1, so this allocates maxBufferLength bytes, and the native
					// side is given the same length as its limit.
					pBuffer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(byte)) * maxBufferLength);
				
					ret = simRecvfromDLL(m_hSocket, pBuffer, maxBufferLength, 0, out fromSockAddr, Marshal.SizeOf(typeof(sockaddr)) );
			
					if ( ret != SOCKET_ERROR )
					{
						if ( ret > 0 )
					{
							buffer = new byte[ret];
							// Copies exactly the received count, so the managed buffer's length
							// equals the return value.
							Marshal.Copy(pBuffer, buffer, 0, ret);
							
							// UInt32ToIp undoes ipToUInt32, so the octets come back in the order
							// they were received.
							fromIpAddr = UInt32ToIp(fromSockAddr.sin_addr);
							// The byte swap is its own inverse, so HostToNetworkOrder here turns
							// the network-order port back into host order: a stored 0x8813 gives
							// 5000.
							fromPort = (ushort)IPAddress.HostToNetworkOrder((Int16)fromSockAddr.sin_port);
					}
					
					Marshal.FreeCoTaskMem(pBuffer);
						return ret;
				}
					
					// Frees the buffer on the SOCKET_ERROR path before falling through to the
					// error translation below.
					Marshal.FreeCoTaskMem(pBuffer);
				}
				catch ( System.DllNotFoundException dllNotFoundException )
				{
					System.Console.WriteLine(dllNotFoundException.ToString());
					System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
					throw;
				}
				catch ( System.EntryPointNotFoundException dllEntryPointException )
				{
					System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
					System.Console.WriteLine(dllEntryPointException.ToString());
					throw;
				}
				catch ( System.Exception exception )
				{
					System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
					System.Console.WriteLine( exception.ToString() );
					throw;
				}

				int error = Marshal.GetLastWin32Error();
		
				if ( IsSocketException(error) ) 
					throw new SocketException(error);
				else
					throw GetSpecificException(error);
			}
		}
	
		public void Shutdown()
		{
			// Shuts down both directions, exactly like Shutdown(ShutdownHow.Both).
			int ret;
			try
			{
				ret = SimSocket.simShutdownDLL( m_hSocket, (int)ShutdownHow.Both );
				if ( ret != SimSocket.SOCKET_ERROR) 
				{
					return;
				}
			}
			catch ( System.DllNotFoundException dllNotFoundException )
			{
				System.Console.WriteLine(dllNotFoundException.ToString());
				System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				throw;
			}
			catch ( System.EntryPointNotFoundException dllEntryPointException )
			{
				System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine(dllEntryPointException.ToString());
				throw;
			}
			catch ( System.Exception exception )
			{
				System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine( exception.ToString() );
				throw;
			}	

			int error = Marshal.GetLastWin32Error();
	
			if ( IsSocketException(error) ) 
				throw new SocketException(error);
			else
				throw GetSpecificException(error);
		}
		
		public void Shutdown(ShutdownHow how)
		{
			int ret;

			// Receive-only and send-only values are refused before any native call; this exception
			// is thrown outside the try, so no warning box appears.
			if ( how != ShutdownHow.Both )
				throw new NotImplementedException("Only ShutdownHow.Both is currently supported.");

			try
			{
				ret = SimSocket.simShutdownDLL( m_hSocket, (int) how );
				
				if ( ret != SimSocket.SOCKET_ERROR) 
				{
					return;
				}
			}
			catch ( System.DllNotFoundException dllNotFoundException )
			{
				System.Console.WriteLine(dllNotFoundException.ToString());
				System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				throw;
			}
			catch ( System.EntryPointNotFoundException dllEntryPointException )
			{
				System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine(dllEntryPointException.ToString());
				throw;
			}
			catch ( System.Exception exception )
			{
				System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine( exception.ToString() );
				throw;
			}	

			int error = Marshal.GetLastWin32Error();
		
			if ( IsSocketException(error) ) 
				throw new SocketException(error);
			else
				throw GetSpecificException(error);
		}

		/// <summary>
		/// Static and needs no socket. Returns true only when the native call returns 0; any other
		/// result, SOCKET_ERROR included, gives false with no native error read. A null path fails
		/// at path.Length and is reported by the general catch, then rethrown.
		/// </summary>
		public static bool SetRoutingDll(String path)
		{
			try
			{
				int ret = SimSocket.setRoutingDll_DLL( path, path.Length );
				return ret == 0;
			}
			catch ( System.DllNotFoundException dllNotFoundException )
			{
				System.Console.WriteLine(dllNotFoundException.ToString());
				System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				throw;
			}
			catch ( System.EntryPointNotFoundException dllEntryPointException )
			{
				System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine(dllEntryPointException.ToString());
				throw;
			}
			catch ( System.Exception exception )
			{
				System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine( exception.ToString() );
				throw;
			}	
		}

		public int Receive( out byte[] buffer )
		{
			// Receives at most 100 bytes.
			return Receive(out buffer, 100);
		}

		public int Receive( out byte[] buffer, int maxBufferLength = 100 )
		{
			// Same pattern as RecvFrom but without a sender address: the buffer stays null and 0
			// is returned when the native call reports 0 bytes.
			buffer = null;
			int ret;
			unsafe
			{
				IntPtr pBuffer;

				try
				{
					pBuffer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(byte)) * maxBufferLength);
				
					ret = SimSocket.simRecvDLL( m_hSocket, pBuffer, maxBufferLength, 0 );
			
					if ( ret != SimSocket.SOCKET_ERROR )
					{
						if ( ret > 0 )
						{
							buffer = new byte[ret];
							Marshal.Copy(pBuffer, buffer, 0, ret);
						}
						
						Marshal.FreeCoTaskMem(pBuffer);
						return ret;
					}
					
					Marshal.FreeCoTaskMem(pBuffer);
				}
				catch ( System.DllNotFoundException dllNotFoundException )
				{
					System.Console.WriteLine(dllNotFoundException.ToString());
					System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
					throw;
				}
				catch ( System.EntryPointNotFoundException dllEntryPointException )
				{
					System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
					System.Console.WriteLine(dllEntryPointException.ToString());
					throw;
				}
				catch ( System.Exception exception )
				{
					System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
					System.Console.WriteLine( exception.ToString() );
					throw;
				}	
			
				int error = Marshal.GetLastWin32Error();
	
				if ( IsSocketException(error) ) 
					throw new SocketException(error);
				else
					throw GetSpecificException(error);
			}
		}

		public int Send( byte[] buffer )
		{
			int ret;
			try
			{
				// Returns the count the native call reports, which may be less than buffer.Length;
				// this method does not resend any bytes left over.
				ret = SimSocket.simSendDLL( m_hSocket, buffer, buffer.Length, 0 );
			
				if ( ret != SimSocket.SOCKET_ERROR )
				{
					return ret;
				}
			}
			catch ( System.DllNotFoundException dllNotFoundException )
			{
				System.Console.WriteLine(dllNotFoundException.ToString());
				System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				throw;
			}
			catch ( System.EntryPointNotFoundException dllEntryPointException )
			{
				System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine(dllEntryPointException.ToString());
				throw;
			}
			catch ( System.Exception exception )
			{
				System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine( exception.ToString() );
				throw;
			}	
			
			int error = Marshal.GetLastWin32Error();
	
			if ( IsSocketException(error) ) 
				throw new SocketException(error);
			else
				throw GetSpecificException(error);
		}

		public void Connect(IPEndPoint remoteEndPoint)
		{
			// The int port is cast to ushort as in Bind.
			Connect(remoteEndPoint.Address, (ushort)remoteEndPoint.Port);
		}

		public void Connect(IPAddress ipAddr, ushort port)
		{		
			sockaddr sockAddr; // ip_sockaddr
			int ret;
			try
			{
				// Address and port are converted the same way as in Bind, and any return except
				// SOCKET_ERROR counts as connected.
				sockAddr = new sockaddr();
				sockAddr.sin_port = (UInt16)IPAddress.HostToNetworkOrder((Int16)port);
				sockAddr.sin_addr = ipToUInt32(ipAddr);
				
				ret = SimSocket.simConnectDLL( m_hSocket, ref sockAddr, Marshal.SizeOf(typeof(sockaddr)) );
				
				if ( ret != SimSocket.SOCKET_ERROR)
				{
					return;
				}
			}
			catch ( System.DllNotFoundException dllNotFoundException )
			{
				System.Console.WriteLine(dllNotFoundException.ToString());
				System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				throw;
			}
			catch ( System.EntryPointNotFoundException dllEntryPointException )
			{
				System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine(dllEntryPointException.ToString());
				throw;
			}
			catch ( System.Exception exception )
			{
				System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine( exception.ToString() );
				throw;
			}	
			
			int error = Marshal.GetLastWin32Error();
		
			if ( IsSocketException(error) ) 
				throw new SocketException(error);
			else
				throw GetSpecificException(error);
		}

		public void Listen()
		{
			// Uses a backlog of 100.
			Listen(100);
		}


		public void Listen(int backlog = 100 )
		{
			int ret;
			try
			{
				// The backlog is passed on unchanged, with no range check here.
				ret = SimSocket.simListenDLL( m_hSocket, backlog );
			
				if ( ret != SimSocket.SOCKET_ERROR)
				{
					return;
				}
			}
			catch ( System.DllNotFoundException dllNotFoundException )
			{
				System.Console.WriteLine(dllNotFoundException.ToString());
				System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				throw;
			}
			catch ( System.EntryPointNotFoundException dllEntryPointException )
			{
				System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine(dllEntryPointException.ToString());
				throw;
			}
			catch ( System.Exception exception )
			{
				System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine( exception.ToString() );
				throw;
			}	

			int error = Marshal.GetLastWin32Error();
	
			if ( IsSocketException(error) ) 
				throw new SocketException(error);
			else
				throw GetSpecificException(error);
		}
		
		public SimSocket Accept()
		{
			// These starting values are overwritten through the out parameters, so the peer
			// address is simply discarded.
			IPAddress fromIpAddr = new IPAddress(0);
			ushort fromPort = 0;
			return Accept(out fromIpAddr, out fromPort);
		}

		public SimSocket Accept(out IPEndPoint remoteEndPoint)
		{
			IPAddress fromIpAddr;
			ushort fromPort;
			// The three-argument Accept throws rather than return an invalid socket, so the
			// endpoint is built from the accepted peer's address and port.
			SimSocket sock = Accept(out fromIpAddr, out fromPort);
			if ( sock.IsValid )
				remoteEndPoint = new IPEndPoint(fromIpAddr, fromPort);
			else
				remoteEndPoint = null;
			return sock;
		}

		public SimSocket Accept(out IPAddress fromIpAddr, out ushort fromPort)
		{
	
			// Takes a connection through simAccept and wraps the returned handle in a new
			// SimSocket, which the caller then owns and must dispose. The peer address and port
			// are filled from the returned sockaddr; an invalid handle leads to the error path
			// instead.
			sockaddr sockAddr = new sockaddr();

			SimSocket sock;
			IntPtr result;
			try
			{
				result = SimSocket.simAcceptDLL( m_hSocket, out sockAddr, Marshal.SizeOf(typeof(sockaddr)) );

				sock = new SimSocket(result);

				if ( sock.IsValid )
				{
					// Uses the same conversions as RecvFrom: the address octets come back in
					// order, and the port is swapped back to host order.
					fromIpAddr = UInt32ToIp(sockAddr.sin_addr);
					fromPort = (ushort)IPAddress.HostToNetworkOrder((Int16)sockAddr.sin_port);
					
					return sock;
				}
			}
			catch ( System.DllNotFoundException dllNotFoundException )
			{
				System.Console.WriteLine(dllNotFoundException.ToString());
				System.Windows.Forms.MessageBox.Show("Dll not found!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				throw;
			}
			catch ( System.EntryPointNotFoundException dllEntryPointException )
			{
				System.Windows.Forms.MessageBox.Show("Entry Point Not Found in Dll!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine(dllEntryPointException.ToString());
				throw;
			}
			catch ( System.Exception exception )
			{
				System.Windows.Forms.MessageBox.Show("An exceptional event occured!", "Trace", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
				System.Console.WriteLine( exception.ToString() );
				throw;
			}	

			int error = Marshal.GetLastWin32Error();
	
			if ( IsSocketException(error) ) 
				throw new SocketException(error);
			else
				throw GetSpecificException(error);
		}

		public bool Poll(int microSeconds, SelectMode selectionMode)
		{
			// Puts this socket's handle alone in one set and passes the other two empty. Returns
			// true when simSelect reports a non-zero count, false when it reports 0 (a timeout),
			// and throws on SOCKET_ERROR.
			int nReturn = 0;
			sim_fd_set emptySet = new sim_fd_set(0);
			// checkSet holds only this socket's handle with a count of 1; emptySet has a count of
			// 0 and fills both of the remaining set parameters.
			sim_fd_set checkSet = new sim_fd_set(1) ;
			checkSet.fd_array[0] = m_hSocket;

			timeval time;
			time = new timeval();

			// Splits microseconds into whole seconds and a remainder: 2,500,000 gives tv_sec 2 and
			// tv_usec 500000, and 999 gives 0 and 999.
			time.tv_sec = microSeconds / 1000000;
			time.tv_usec = microSeconds % 1000000;			

			int error;

			// A SelectMode outside the three named values matches no case, so nReturn stays 0 and
			// Poll returns false without any native call.
			switch ( selectionMode )
			{
				case SelectMode.SelectRead:
					nReturn = SimSocket.simSelect( 0, ref checkSet, ref emptySet, ref emptySet, ref time );
					break;
				case SelectMode.SelectWrite:
					nReturn = SimSocket.simSelect( 0, ref emptySet, ref checkSet, ref emptySet, ref time );
					break;
				case SelectMode.SelectError:
					nReturn = SimSocket.simSelect( 0, ref emptySet, ref emptySet, ref checkSet, ref time );
					break;
			}

			if ( nReturn == SOCKET_ERROR )
			{
				error = Marshal.GetLastWin32Error();
		
				if ( IsSocketException(error) ) 
					throw new SocketException(error);
				else
					throw GetSpecificException(error);
			}
			else if (nReturn != 0 )
				return true;
			else
				return false;
		}

		#endregion Socket Methods

		#region inner helper methods
		
		/// <summary>
		/// Maps a code listed in ErrorCode to an Exception with a fixed message. Unlisted codes,
		/// and ErrorSuccess, which has no case, give "Unknown error: " followed by the number.
		/// Every caller checks IsSocketException first, so only listed codes arrive here.
		/// </summary>
		private Exception GetSpecificException( int errorCode )
		{
			if ( Enum.IsDefined(typeof(ErrorCode), errorCode ))
				switch( (ErrorCode) errorCode)
				{
					case ErrorCode.SocketError:
						 return new Exception("Socket error.");
					case ErrorCode.ErrorInvalidHandle:
						 return new Exception("The handle is invalid.");
					case ErrorCode.ErrorBadPathName:
						return new Exception("The specified path is invalid.");
					case ErrorCode.ErrorNoLicense:
						return new Exception("No valid CaldaRex license found.");
					case ErrorCode.ErrorBridgeNotStarted:
						return new Exception("The SimSocket bridge has not been started, only local communication possible.");
					case ErrorCode.ErrorBridgeNotSent:
						return new Exception("Failed to forward data to the SimSocket bridge.");
					case ErrorCode.ErrorInvalidParameter:
						return new Exception("The parameter is incorrect.");
					default:
						return new Exception("Unknown error: "+errorCode);
				}
			else
				return new Exception("Unknown error: "+errorCode);
		}

		/// <summary>
		/// Decides between SocketException and GetSpecificException: 7936 is listed and returns
		/// false, while an unlisted code such as 10054 returns true and becomes
		/// SocketException(10054).
		/// </summary>
		private bool IsSocketException( int errorCode )
		{
			if ( Enum.IsDefined( typeof(ErrorCode), errorCode) )
				return false;
			else
				return true;
		}

		private UInt32 ipToUInt32(IPAddress IpAddr)
		{			
			return BitConverter.ToUInt32(IpAddr.GetAddressBytes(), 0);
		}

		private IPAddress UInt32ToIp(UInt32 addr)
		{
			// new IPAddress(long) reads the value's bytes in the same machine order, so a value
			// from ipToUInt32 or from a sockaddr yields the original octets: on a little-endian
			// host, 0x0100A8C0 becomes 192.168.0.1.
			return new IPAddress(addr);
		}

		private static byte[] StructureToByteArray(object obj)
		{
			// Marshals the structure into a new unmanaged block, copies the bytes into a managed
			// array and frees the block, giving the byte image simSetsockopt takes; for ip_mreq
			// this is 8 bytes.
			int len = Marshal.SizeOf(obj);

			byte[] arr = new byte[len];

			IntPtr ptr = Marshal.AllocHGlobal(len);

			Marshal.StructureToPtr(obj, ptr, true);

			Marshal.Copy(ptr, arr, 0, len);

			Marshal.FreeHGlobal(ptr);

			return arr;
		}
		#endregion inner helper methods
	}
}
