namespace SimSchedCS
{
	/// <summary>
	/// Summary description for task.
	/// </summary>
	 public  struct Task
	{
		 public int taskHandle;
		 public int timeToDeadline; //time until next deadline
		 public int priority; //priority of task
		 public int cet;  //computation execution time: is counted down to 0
	}   

}//end SimSchedCS
