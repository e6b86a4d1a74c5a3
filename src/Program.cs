/*
 * Applies the WinForms application configuration, then runs the uptime window until it is closed.
 */
using System;
using System.Windows.Forms;

namespace UptimeMonitor
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            ApplicationConfiguration.Initialize();
            Application.Run(new Form1());
        }
    }
}
