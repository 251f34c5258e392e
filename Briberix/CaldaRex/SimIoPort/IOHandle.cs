/*
 * Holds one mutable Int32 value, which starts at zero unless a constructor argument supplies it.
 */
using System;

namespace Briberix.CaldaRex{
    public class IOHandle{
		private Int32 val;
		public Int32 Value{
			get{return val;}
			set{val=value;}
		}
		public IOHandle(Int32 value){val=value;}
		public IOHandle(){val=0;}
	}
}
