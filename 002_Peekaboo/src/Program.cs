using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("Peekaboo.Classic.Tests")]

namespace Peekaboo
{
    static class Program
    {
        /// <summary>
        /// Opens the library, then shows the library window as the main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Library.InitLibrary();
            Library.ClearTestFilter();
            using (LoadWait loadWait = new LoadWait())
            {
                loadWait.Show();
                Library.LoadLibrary(loadWait);
            }
            LibrarySnapshot.LoadSnapshots();
            Application.Run(new ViewLibrary());
        }
    }
}
