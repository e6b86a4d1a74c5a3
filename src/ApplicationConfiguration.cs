using System.Windows.Forms;

namespace UptimeMonitor
{
    /// <summary>
    /// The start-up call that Program.Main makes; on net48 no generator writes it, so it does by
    /// hand what that call does for a Windows Forms program.
    /// </summary>
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
