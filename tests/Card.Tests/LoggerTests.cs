/*
 * Checks that both logger calls append their text to the fixed log file.
 */
using System.IO;
using Xunit;

namespace Card.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void WriteLineAndWriteAppendToTheLog()
        {
            Logger.WriteLine("line entry");
            Logger.Write("plain entry");

            string log = File.ReadAllText(@"F:\log.txt");
            // Dropping carriage returns lets this match either line ending; Write adds no newline,
            // so its text ends the log.
            Assert.Contains("]\nline entry\n", log.Replace("\r", ""));
            Assert.EndsWith("plain entry", log);
        }
    }
}
