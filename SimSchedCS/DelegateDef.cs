using System;

namespace SimSchedCS
{
	/// <summary>
	/// Summary description for DelegateDef.
	/// </summary>
///  This file contains the definition of all delegates, 
/// which are used to register and implement the callback methods
   
	///<summary>
	///<para>Callback function to assembly_Scheduler</para>
	///<para>This delegate ist used to register the scheduler_Parallel callback from DLL</para>
	///</summary>
	public delegate int schedCallback([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, SizeConst = 32)] Task[] tasks); 	
	
	///<summary> 
	///<para>Callback function to assembly_OSTask without argument</para>
	///<para>This delegate ist used to register the callback from DLL</para>
	///</summary>	
	public delegate void TaskNoArg(); 
	
	///<summary> 
	///<para>Callback function to assembly_OSTask with argument</para>
	///<para>This delegate ist used to register the callback from DLL</para>
	///</summary>
	public delegate void TaskArg(IntPtr arg);

	///<summary> 
	///<para>Callback function to assembly_OSTask</para>
	///<para>This delegate ist used to register the callback from DLL</para>
	///</summary>
	public delegate void OSTask(IntPtr arg);
}
