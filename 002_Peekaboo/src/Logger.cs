/*
 * Appends lines to log.txt in Options.WorkingDirectory while a static flag is on. Creating an
 * instance deletes the old file and turns the flag off.
 */
using System.IO;

namespace Peekaboo
{
    class Logger
    {
        static bool _enabled;
        public Logger()
        {
            File.Delete(Options.WorkingDirectory + "log.txt");
            _enabled = false;
        }

        public static void Enable()
        {
            _enabled = true;
        }

        public static void Disable()
        {
            _enabled = false;
        }

        public static void Log(string logText)
        {
            if (_enabled)
            {
                string fileName = Options.WorkingDirectory + "log.txt";
                // Opened in append mode and closed after each line, so every Log call reopens the
                // file.
                StreamWriter sw = new StreamWriter(fileName, true);
                sw.WriteLine(logText);
                sw.Close();
            }
        }
    }
}
