namespace SimSchedCS
{
	/// <summary>
	/// Summary description for task.
	/// </summary>
	 public  struct Task
	{
		 /// <summary>
		 /// The fields are private, so the struct's contents cannot be read from managed code.
		 /// </summary>
		 int taskHandle;
		 int timeToDeadline; //time until next deadline
		 int priority; //priority of task
		 int cet;  //computation execution time: is counted down to 0
	}   

}//end SimSchedCS
