/*
 * Holds one integer in a mutable object, set through the constructor or the Value property.
 */
using System.Windows.Forms;

namespace DrasaBex.JalneVio
{
    public class IOHandle
    {
        private int val;

        public int Value
        {
            get { return val; }
            set { val = value; }
        }

        public IOHandle(int value)
        {
            val = value;
        }

        //Default Constructor
        public IOHandle()
        {
            // Zero matches the field's own default.
            val = 0;
        }
    }
}
