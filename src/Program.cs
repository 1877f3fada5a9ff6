using System;
using System.Windows.Forms;

namespace WindowsFormsApp1
{
    /// <summary>
    /// This is the Windows Forms entry point. STAThread is required because Forms and COM run on a
    /// single-threaded apartment.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
            
        }
    }
}
