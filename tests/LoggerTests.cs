/*
 * Checks that Logger.WriteLine appends one line per call to the file named by the selveza_log_sw
 * environment variable, and that it creates no file once the variable is cleared.
 */
using System;
using System.IO;
using Xunit;

namespace DtoRest.Tests
{
  public class LoggerTests
  {
    [Fact]
    public void WriteLineAppendsToTheFileNamedByTheEnvironmentAndWritesNoneWithoutIt()
    {
      string logFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
      // The variable is shared by the whole process, so its earlier value is kept here and
      // restored in the finally block for later tests.
      string before = Environment.GetEnvironmentVariable("selveza_log_sw");
      try
      {
        Environment.SetEnvironmentVariable("selveza_log_sw", logFile);
        Logger.WriteLine("first line");
        Logger.WriteLine("second line");
        string[] lines = File.ReadAllLines(logFile);
        Assert.Equal(2, lines.Length);
        Assert.EndsWith(" --- second line", lines[1]);

        File.Delete(logFile);
        Environment.SetEnvironmentVariable("selveza_log_sw", null);
        Logger.WriteLine("not written");
        Assert.False(File.Exists(logFile));
      }
      finally
      {
        Environment.SetEnvironmentVariable("selveza_log_sw", before);
        File.Delete(logFile);
      }
    }
  }
}
