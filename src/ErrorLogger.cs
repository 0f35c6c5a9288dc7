using System;

namespace Gartetix.GartetixX.Log
{
    /// <summary>
    /// Writes each entry to Console.Error, so a caller can redirect it with Console.SetError.
    /// StaticLogger is the one shared instance.
    /// </summary>
    public class ErrorLogger
    {
        private static readonly ErrorLogger _staticLogger = new ErrorLogger();

        public static ErrorLogger StaticLogger { get { return _staticLogger; } }

        /// <summary>
        /// Writes one entry: the level, the source, the message and, where there is one, the exception.
        /// </summary>
        public void Log(ErrorLogLevel p_level, string p_source, string p_message, Exception p_exception)
        {
            string entry = p_level + " " + p_source + ": " + p_message;
            if (p_exception != null)
            {
                entry = entry + Environment.NewLine + p_exception.ToString();
            }
            Console.Error.WriteLine(entry);
        }
    }
}
