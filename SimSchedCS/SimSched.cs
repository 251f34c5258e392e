/*
 * Exposes a native scheduling library to managed code as static methods, each a thin wrapper
 * around one private P/Invoke import. The caller's arguments, enum values and delegates go
 * straight to the native entry point, and its int result comes straight back. When the call
 * throws, the wrapper writes the exception to the console, shows a modal dialog naming the kind of
 * exception, then a second dialog naming the operation, and returns 0. The class holds no fields,
 * so nothing here tracks scheduler or task state, and no order of calls is checked on the managed
 * side.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace SimSchedCS
{
	/// <summary>
	/// Summary description for SimSched.
	/// </summary>
	public class SimSched
	{
		/// <summary>
		/// Values start at 1, so FPS is 1, EDF is 2 and USER is 3. InitSceduler casts the value to
		/// int, so policy.EDF reaches the native side as 2; reordering the members or dropping the
		/// explicit 1 changes the numbers sent.
		/// </summary>
		public enum policy 
		{FPS = 1, EDF, USER};		

		// Definition of the native functions operating the dll-file SimSchedDLL.dll
		// Its provides the communication to the UML simulator

		[DllImport("SimSchedDLL", EntryPoint="InitSchedulerDLL", CallingConvention=CallingConvention.StdCall)]
		private static extern int InitSchedulerDLL(int policy, int preemptive, schedCallback s);
		/// <summary>
		/// Every import uses StdCall and the exact entry point name; a mismatch in name, calling
		/// convention or parameter list surfaces as an exception caught by the wrapper below.
		/// The imports are private, so callers must go through the wrappers, which turn load
		/// failures into dialogs and a return value of 0.
		/// </summary>
		[DllImport("SimSchedDLL", EntryPoint="InitOSTaskDLL", CallingConvention=CallingConvention.StdCall)]
		private static extern int InitOSTaskDLL(OSTask s, System.IntPtr arg);
		/// <summary>
		/// The eight parameters are marshaled in this order: six ints, a pointer-sized IntPtr, then
		/// a function pointer built from the TaskArg delegate. The order and the types must match
		/// the native signature.
		/// </summary>
		[DllImport("SimSchedDLL", EntryPoint="InitTaskArgDLL", CallingConvention=CallingConvention.StdCall)]
		private static extern int InitTaskArgDLL(int priority, 
										 int wcet, 
										 int deadline, 
										 int offset, 
										 int start_time, 
										 int period, 
										 System.IntPtr arg,
										 TaskArg t);
		/// <summary>
		/// Matches InitTaskArgDLL without the IntPtr, and the callback is a TaskNoArg, whose
		/// delegate type takes no argument.
		/// </summary>
		[DllImport("SimSchedDLL", EntryPoint="InitTaskNoArgDLL", CallingConvention=CallingConvention.StdCall)]
		private static extern int InitTaskNoArgDLL(int priority, 
										   int wcet, 
											int deadline, 
											int offset, 
											int start_time, 
											int period, 
											TaskNoArg t);
		[DllImport("SimSchedDLL", EntryPoint="RemoveTaskDLL", CallingConvention=CallingConvention.StdCall)]
		private static extern int RemoveTaskDLL(int handle);		
		[DllImport("SimSchedDLL", EntryPoint="StartSchedulerDLL", CallingConvention=CallingConvention.StdCall)]
		private static extern int StartSchedulerDLL(int timer_ticks); 
		[DllImport("SimSchedDLL", EntryPoint="SetTimerTickDLL", CallingConvention=CallingConvention.StdCall)]
		private static extern int SetTimerTickDLL(int milliseconds); 
		[DllImport("SimSchedDLL", EntryPoint="StopSchedulerDLL", CallingConvention=CallingConvention.StdCall)]
		private static extern int StopSchedulerDLL();
		/// <summary>
		/// taskStatus has sequential layout and eight int fields, so passing it by ref gives the
		/// native side the address of a block whose fields line up in declaration order. Adding,
		/// removing or reordering fields breaks that match.
		/// </summary>
		[DllImport("SimSchedDLL", EntryPoint="GetTaskStatusDLL", CallingConvention=CallingConvention.StdCall)]
		private static extern int GetTaskStatusDLL(int handle, ref taskStatus stat);
		[DllImport("SimSchedDLL", EntryPoint="ResetTaskStatusDLL", CallingConvention=CallingConvention.StdCall)]
		private static extern int ResetTaskStatusDLL(int handle);
		[DllImport("SimSchedDLL", EntryPoint="DelayDLL", CallingConvention=CallingConvention.StdCall)]
		private static extern int DelayDLL(int milliseconds);
        [DllImport("SimSchedDLL", EntryPoint="RemoveAllTasksDLL", CallingConvention=CallingConvention.StdCall)]
        private static extern int RemoveAllTasksDLL();


        /// <summary>
        /// The policy arrives as an enum and the preemptive flag as a plain int. The runtime keeps
        /// the schedCallback delegate alive only for the length of this call, so if the library
        /// stores the pointer and invokes it later, the caller must hold its own reference to the
        /// delegate for as long as calls can arrive.
        /// </summary>
        public static int InitSceduler(policy p, int preemptive, schedCallback s) 
		{
			// The library is located by name on the first call to any import, not when the class
			// loads. A missing library therefore shows up as DllNotFoundException inside whichever
			// wrapper runs first, and a missing entry point shows up on the first call to that
			// import.
			try
			{
				return InitSchedulerDLL((int)p, preemptive, s);
			}
			catch (System.DllNotFoundException de)
			{
				// ToString gives the type, message and stack trace for the console, while the
				// dialog only names the kind of failure.
				Console.WriteLine(de.ToString());
				MessageBox.Show("Dll not found!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation); 
			}
			catch (System.EntryPointNotFoundException pe)
			{
				Console.WriteLine(pe.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation); 
			}
			catch (System.Exception gene)
			{
				// The general catch must come last, because C# rejects a specific catch placed
				// after a catch for its base type. Here it picks up any remaining failure, such as
				// a marshaling error.
				Console.WriteLine(gene.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation); 
			}
			// This is reached after any of the three catch blocks, so each failure shows two modal
			// dialogs in turn, and each blocks the calling thread until it is dismissed.
			Console.WriteLine("Unable to perform InitScheduler!");
			MessageBox.Show("Unable to perform InitScheduler!", "Trace", 
				MessageBoxButtons.OK, 
				MessageBoxIcon.Exclamation); 
			// 0 is returned for every caught exception, whatever its kind; the dialogs and the
			// console text are the only record of which one occurred.
			return 0;
		}

		/// <summary>
		/// The OSTask delegate takes an IntPtr, and arg is passed through unchanged beside it. The
		/// same delegate lifetime rule as for InitSceduler applies if the native side keeps the
		/// callback.
		/// </summary>
		public static int InitOSTask(OSTask s, System.IntPtr arg)
		{
			try
			{
				return InitOSTaskDLL(s, arg);
			}
			catch (System.DllNotFoundException de)
			{
				Console.WriteLine(de.ToString());
					MessageBox.Show("Dll not found!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation); 
			}
			catch (System.EntryPointNotFoundException pe)
			{
				Console.WriteLine(pe.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation); 
			}
			catch (System.Exception gene)
			{
				Console.WriteLine(gene.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation); 
			}
			Console.WriteLine("Unable to perform InitOSTask!");
			MessageBox.Show("Unable to perform InitOSTask!", "Trace", 
				MessageBoxButtons.OK, 
				MessageBoxIcon.Exclamation); 
			return 0;
		}


		/// <summary>
		/// The six timing ints, the opaque pointer and the TaskArg callback are passed in the order
		/// the import declares. No range or sign check is made, so a value such as a negative
		/// period reaches the native side as given.
		/// </summary>
		public static int InitTaskArg(int priority, 
									  int wcet, 
									  int deadline, 
									  int offset, 
									  int start_time, 
									  int period, 
									  System.IntPtr arg, 
									  TaskArg t)
		{
			try
			{
	
				return InitTaskArgDLL(priority,
								   wcet,
								   deadline,
								   offset,
								   start_time,
								   period,
								   arg,
								   t);
			}
			catch (System.DllNotFoundException de)
			{
				Console.WriteLine(de.ToString());
				MessageBox.Show("Dll not found!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			catch (System.EntryPointNotFoundException pe)
			{
				Console.WriteLine(pe.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			catch (System.Exception gene)
			{
				Console.WriteLine(gene.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			Console.WriteLine("Unable to perform InitTaskArg!");
			MessageBox.Show("Unable to perform InitTaskArg!", "Trace", 
				MessageBoxButtons.OK, 
				MessageBoxIcon.Exclamation);
			return 0;
		}

		/// <summary>
		/// This differs from InitTaskArg only in having no IntPtr and in taking a TaskNoArg
		/// callback, whose delegate type takes no argument.
		/// </summary>
		public static int InitTaskNoArg(int priority, 
									  int wcet, 
									  int deadline, 
									  int offset, 
									  int start_time, 
									  int period, 
									  TaskNoArg t)
		{
			try
			{
				return InitTaskNoArgDLL(priority,
					wcet,
					deadline,
					offset,
					start_time,
					period,
					t);
			}
			catch (System.DllNotFoundException de)
			{
				Console.WriteLine(de.ToString());
				MessageBox.Show("Dll not found!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			catch (System.EntryPointNotFoundException pe)
			{
				Console.WriteLine(pe.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			catch (System.Exception gene)
			{
				Console.WriteLine(gene.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			Console.WriteLine("Unable to perform InitTaskNoArg!");
			MessageBox.Show("Unable to perform InitTaskNoArg!", "Trace", 
				MessageBoxButtons.OK, 
				MessageBoxIcon.Exclamation);
			return 0;
		}

		/// <summary>
		/// handle is forwarded as a plain int; whether it names a live task is left entirely to the
		/// native side.
		/// </summary>
		public static int RemoveTask(int handle)									   
		{
			try
			{
				return RemoveTaskDLL(handle);
			}
			catch (System.DllNotFoundException de)
			{
				Console.WriteLine(de.ToString());
				MessageBox.Show("Dll not found!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			catch (System.EntryPointNotFoundException pe)
			{
				Console.WriteLine(pe.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			catch (System.Exception gene)
			{
				Console.WriteLine(gene.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			Console.WriteLine("Unable to perform RemoveTask!");
			MessageBox.Show("Unable to perform RemoveTask!", "Trace", 
				MessageBoxButtons.OK, 
				MessageBoxIcon.Exclamation);
			return 0;
		}

		/// <summary>
		/// timer_ticks goes straight through with no range check, so zero or negative values reach
		/// the native library as given.
		/// </summary>
		public static int StartScheduler(int timer_ticks)
		{
			try
			{
				return StartSchedulerDLL(timer_ticks);
			}
			catch (System.DllNotFoundException de)
			{
				Console.WriteLine(de.ToString());
				MessageBox.Show("Dll not found!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			catch (System.EntryPointNotFoundException pe)
			{
				Console.WriteLine(pe.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			catch (System.Exception gene)
			{
				Console.WriteLine(gene.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			Console.WriteLine("Unable to perform StartScheduler!");
			MessageBox.Show("Unable to perform StartScheduler!", "Trace", 
				MessageBoxButtons.OK, 
				MessageBoxIcon.Exclamation);
			return 0;
		}
	
		/// <summary>
		/// milliseconds is passed as given, with no conversion or bounds check on the managed side.
		/// </summary>
		public static int SetTimerTick(int milliseconds)
		{
			try
			{
				return SetTimerTickDLL(milliseconds);
			}
			catch (System.DllNotFoundException de)
			{
				Console.WriteLine(de.ToString());
				MessageBox.Show("Dll not found!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			catch (System.EntryPointNotFoundException pe)
			{
				Console.WriteLine(pe.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			catch (System.Exception gene)
			{
				Console.WriteLine(gene.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			Console.WriteLine("Unable to perform SetTimerTicks!");
			MessageBox.Show("Unable to perform SetTimerTicks!", "Trace", 
				MessageBoxButtons.OK, 
				MessageBoxIcon.Exclamation);
			return 0;
		}
		/// <summary>
		/// Because MessageBox.Show is modal, a failure while stopping blocks the calling thread
		/// until both dialogs are closed.
		/// </summary>
		public static int StopScheduler()
		{
			try
			{
				return StopSchedulerDLL();
			}
			catch (System.DllNotFoundException de)
			{
				Console.WriteLine(de.ToString());
				MessageBox.Show("Dll not found!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			catch (System.EntryPointNotFoundException pe)
			{
				Console.WriteLine(pe.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			catch (System.Exception gene)
			{
				Console.WriteLine(gene.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			Console.WriteLine("Unable to perform StopSceduler!");
			MessageBox.Show("Unable to perform StopScheduler!", "Trace", 
				MessageBoxButtons.OK, 
				MessageBoxIcon.Exclamation);
			return 0;
		}
		/// <summary>
		/// stat is passed by reference, so the native call writes into the caller's struct. When 0
		/// comes back from a caught exception, no native call has completed, so stat has not been
		/// filled by one.
		/// </summary>
		public static int GetTaskStatus(int handle, ref taskStatus stat)
		{
			
			try
			{
				return GetTaskStatusDLL(handle, ref stat);
			}
			catch (System.DllNotFoundException de)
			{
				Console.WriteLine(de.ToString());
				MessageBox.Show("Dll not found!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			catch (System.EntryPointNotFoundException pe)
			{
				Console.WriteLine(pe.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			catch (System.Exception gene)
			{
				Console.WriteLine(gene.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			Console.WriteLine("Unable to perform GetTaskStatus!");
			MessageBox.Show("Unable to perform GetTaskStatus!", "Trace", 
				MessageBoxButtons.OK, 
				MessageBoxIcon.Exclamation);
			return 0;
		}
		/// <summary>
		/// Only the handle is passed; no managed taskStatus is touched by this call.
		/// </summary>
		public static int ResetTaskStatus(int handle)
		{
			try
			{
				return ResetTaskStatusDLL(handle);
			}
			catch (System.DllNotFoundException de)
			{
				Console.WriteLine(de.ToString());
				MessageBox.Show("Dll not found!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			catch (System.EntryPointNotFoundException pe)
			{
				Console.WriteLine(pe.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			catch (System.Exception gene)
			{
				Console.WriteLine(gene.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			Console.WriteLine("Unable to perform ResetTaskStatus!");
			MessageBox.Show("Unable to perform ResetTaskStatus!", "Trace", 
				MessageBoxButtons.OK, 
				MessageBoxIcon.Exclamation);
			return 0;
		}

		/// <summary>
		/// Any wait happens inside the native call, so the calling thread is held for its length.
		/// On a caught failure the method returns 0 as soon as both dialogs are closed.
		/// </summary>
		public static int Delay(int milliseconds)
		{
			try
			{
				return DelayDLL(milliseconds);
			}
			catch (System.DllNotFoundException de)
			{
				Console.WriteLine(de.ToString());
				MessageBox.Show("Dll not found!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			catch (System.EntryPointNotFoundException pe)
			{
				Console.WriteLine(pe.ToString());
				MessageBox.Show("Entry Point Not Found in Dll!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			catch (System.Exception gene)
			{
				Console.WriteLine(gene.ToString());
				MessageBox.Show("An exceptional event occured!", "Trace", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation);
			}
			Console.WriteLine("Unable to perform Delay!");
			MessageBox.Show("Unable to perform Delay!", "Trace", 
				MessageBoxButtons.OK, 
				MessageBoxIcon.Exclamation);
			return 0;
		}

        /// <summary>
        /// No handle is taken, so the call acts on whatever tasks the native side holds. The class
        /// keeps no managed task list that would also need clearing.
        /// </summary>
        public static int RemoveAllTasks()
        {
            try
            {
                return RemoveAllTasksDLL();
            }
            catch (System.DllNotFoundException de)
            {
                Console.WriteLine(de.ToString());
                MessageBox.Show("Dll not found!", "Trace",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
            }
            catch (System.EntryPointNotFoundException pe)
            {
                Console.WriteLine(pe.ToString());
                MessageBox.Show("Entry Point Not Found in Dll!", "Trace",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
            }
            catch (System.Exception gene)
            {
                Console.WriteLine(gene.ToString());
                MessageBox.Show("An exceptional event occured!", "Trace",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
            }
            Console.WriteLine("Unable to perform RemoveAllTasks!");
            MessageBox.Show("Unable to perform RemoveAllTasks!", "Trace",
                MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation);
            // A 0 result comes either from a caught exception or from the native call itself, so a
            // caller that treats 0 as failure also treats a native 0 that way.
            return 0;
        }
    }
}
