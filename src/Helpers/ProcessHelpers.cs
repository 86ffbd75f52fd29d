using System.Diagnostics;

namespace VSPaintMVVM.Helpers
{
    public static class ProcessHelpers
    {
        /// <summary>
        /// Opens the address or program for the signed-in user through the shell (on Linux, xdg-open).
        /// </summary>
        public static void RunAsUser(string target)
        {
            Process.Start(new ProcessStartInfo(target) { UseShellExecute = true });
        }
    }
}
