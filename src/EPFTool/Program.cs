using System;
using System.Windows.Forms;

namespace EPFTool
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Visual styles must be enabled before any window is created for themed controls to
            // apply.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault( false );
            Application.Run( new MainWindow() );
        }
    }
}
