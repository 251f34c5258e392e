/*
 * Declares an empty attribute type that carries no data or behavior.
 */
using System;
using System.Windows.Forms;

namespace Briberix.CaldaRex
{
    public sealed class AssemblyKeyFileAttribute : System.Attribute
    {
        public AssemblyKeyFileAttribute()
        {
        }
    }
}
