/*
 * Runs one MainForm window on the application's message loop until it closes.
 */
using System;
using System.Windows.Forms;

namespace Graphics_App
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
