using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Quatezo.DownloadManager
{
    /// <summary>
    /// The SIE viewer's start: one process, and one main window, per SIE file.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Opens the SIE file named by the first argument, or the one picked in an open dialog.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string filename = (args.Length > 0) ? args[0] : null;

            if (filename == null)
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    dialog.Filter = "SIE files (*.sie)|*.sie|All files (*.*)|*.*";
                    dialog.Title = "Open SIE File";

                    if (dialog.ShowDialog() != DialogResult.OK)
                        return;

                    filename = dialog.FileName;
                }
            }

            Application.Run(new SieFileDialog(filename));
        }

        /// <summary>
        /// Opens a SIE file in a new instance of this program.
        /// </summary>
        public static void LoadSieFile(string filename)
        {
            Process.Start(Application.ExecutablePath, "\"" + filename + "\"");
        }

        /// <summary>
        /// Opens a document or URL with the program the system has for it.
        /// </summary>
        public static void OpenDocument(string target)
        {
            // Mono's shell execute never reaches xdg-open, so on Unix it is started as a program.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start("xdg-open", "\"" + target + "\"");
            else
                Process.Start(target);
        }
    }
}
