/*
 * Appends timestamped lines for one source to a log file in the program's folder and can echo each
 * line to the console; IBaseLogger is the one-method contract it fulfils.
 */
using System;
using System.IO;

namespace Rendalor.SELNOVAN.CombiTest.Log
{
    public interface IBaseLogger
    {
        void Log(string message);
    }

    /// <summary>
    /// Writes an application's messages to a log file beside the program, named after the source
    /// and the log ("CombiTest.TestPlanTreeUI.log").
    /// </summary>
    public class ApplicationEventLogger : IBaseLogger, IDisposable
    {
        private readonly string source;
        private readonly string fileName;
        private readonly bool echoToConsole;
        /// <summary>
        /// Serializes appends from several threads, so lines do not interleave in the file.
        /// </summary>
        private readonly object padlock = new object();

        public ApplicationEventLogger(string source, string logName, bool echoToConsole)
        {
            this.source = source;
            this.echoToConsole = echoToConsole;
            // Example: logName "App" and source "Runner" give "App.Runner.log".
            this.fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, logName + "." + source + ".log");
        }

        public void Log(string message)
        {
            string line = string.Format("{0:u} {1}: {2}", DateTime.Now, source, message);
            lock (padlock)
            {
                try
                {
                    // Opens and closes the file on each call; IO and access failures are
                    // swallowed, so Log does not throw for them.
                    File.AppendAllText(fileName, line + Environment.NewLine);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            if (echoToConsole)
            {
                Console.WriteLine(line);
            }
        }

        /// <summary>
        /// No file stays open between calls, so nothing is released here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
