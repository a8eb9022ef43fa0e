/*
 * Appends log text to one fixed file, opening and closing it on every call. A lock on the Logger
 * type serializes writers within the process. WriteLine creates the directory if needed and puts a
 * bracketed timestamp line before the message. Write appends the raw text with no timestamp and no
 * line break. A failure in either method goes only to Debug output and never reaches the caller.
 */
using System;
using System.IO;
using System.Text;
namespace Card
{
    public class Logger
    {
        private static readonly string defaultLogFilePath = @"F:\log.txt";

        private static string LogFilePath { get { return defaultLogFilePath; } }

        private static readonly bool logEnabled = true;

        public static void WriteLine(string message)
        {
            if (!logEnabled)
                return;

            StreamWriter sw = null;

            lock (typeof(Logger))
            {
                try
                {
                    string path = Path.GetDirectoryName(LogFilePath);
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    // The true argument opens the file for appending, so earlier entries are kept.
                    sw = new StreamWriter(LogFilePath, true, Encoding.UTF8);
                    sw.WriteLine("[" + DateTime.Now.ToString() + "]");
                    sw.WriteLine(message);
                }
                catch (Exception ex)
                {
                    // The exception is swallowed here, so a log write that fails leaves the
                    // caller's work unaffected.
                    System.Diagnostics.Debug.Write(ex.Message);
                }
                finally
                {
                    // The close runs in finally so the file is released even when a write throws.
                    if (sw != null)
                    {
                        sw.Close();
                    }
                }
            }

        }

        public static void Write(string message)
        {
            if (!logEnabled)
                return;

            lock (typeof(Logger))
            {
                StreamWriter sw = null;
                try
                {
                    // Write does not create the directory. If it is missing, this constructor
                    // throws and the message is lost to Debug output.
                    sw = new StreamWriter(LogFilePath, true, Encoding.UTF8);
                    sw.Write(message);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.Write(ex.Message);
                }
                finally
                {
                    if (sw != null)
                    {
                        sw.Close();
                    }
                }
            }
        }
    }

}
