using System;
using System.Windows.Forms;

namespace SimTecLic
{
    static class Program
    {
        /// <summary>The licensing tool: shows, requests, imports and checks out licenses.</summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
