using System;
using System.Windows.Forms;

namespace SimCanConfigurator
{
    static class Program
    {
        /// <summary>
        /// With arguments (-profile n, -auto, -help) the command-line constructor does the job and
        /// closes the form itself, so no message loop is started; without, the editor window runs.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (args.Length > 0)
            {
                new Form1(args);
            }
            else
            {
                Application.Run(new Form1());
            }
        }
    }
}
