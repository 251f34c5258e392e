/*
 * Holds one mutable integer, read and written through Value, which starts at zero unless the
 * constructor supplies one.
 */
namespace DordaTro.JalneVio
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
        public IOHandle()
        {
            this.val = 0;
        }
    }
}
