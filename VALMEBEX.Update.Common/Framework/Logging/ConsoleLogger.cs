/*
 * Writes each message to standard output as one line, without changing it.
 */
using System;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class ConsoleLogger : IConsoleLogger
    {
        public void WriteLine(string message)
        {
            Console.WriteLine(message);
        }
    }
}
