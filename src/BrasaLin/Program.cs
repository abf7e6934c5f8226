using System;
using System.Windows.Forms;

namespace BrasaLin
{
    static class Program
    {
        /// <summary>
        /// BrasaLin.exe [PORT]: the window on that serial port.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new Form1(args.Length > 0 ? args[0] : ""));
        }
    }
}
