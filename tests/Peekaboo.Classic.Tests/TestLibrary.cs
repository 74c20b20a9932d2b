using System.IO;
using Peekaboo;
using Xunit;

// Library is one static instance, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Peekaboo.Classic.Tests
{
    /// <summary>
    /// Starts each test on an empty library in the working folder (under the HOME the runner is
    /// started with), as the program's Main does.
    /// </summary>
    static class TestLibrary
    {
        public static void Fresh()
        {
            Directory.Delete(Options.LibraryDirectory, true);
            Library.InitLibrary();
            Library.ClearTestFilter();
        }

        /// <summary>
        /// Drops the people in memory and loads them back from disk, as Main does, after the
        /// empty library has been listed once (so loading must mark that list stale).
        /// </summary>
        public static void Reload()
        {
            Library.InitLibrary();
            Library.ClearTestFilter();
            Library.SelectPeople(PerfType.ALPHA, DisplayType.COMPLETE);
            using (LoadWait loadWait = new LoadWait())
                Library.LoadLibrary(loadWait);
        }
    }
}
