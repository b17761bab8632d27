/*
 * Appends one time-stamped line to a file whose path comes from an environment variable. The
 * process scope is checked first, then the user scope. With no variable set, nothing is written.
 * Errors are printed to the console and never thrown to the caller.
 */
using System;
using System.IO;

using System.Web;

namespace DtoRest
{
  public class Logger
  {
    public Logger()
    {
    }

    public static void WriteLine(string line)
    {
      FileStream fs = null;
      StreamWriter writer = null;

      // Environment file
      // selveza_log_sw - default _user
      string logFile = null;
      String debugFileVar = "selveza_log_sw";

      try
      {
        logFile = Environment.GetEnvironmentVariable(debugFileVar);

        // The user-scope lookup runs only when the process-scope value is missing.
        if (logFile == null)
          logFile = Environment.GetEnvironmentVariable(debugFileVar, EnvironmentVariableTarget.User);
      }
      catch (Exception ex)
      {
        // To the console, like a write failure below: logging to the file would read the variable again.
        Console.WriteLine("Exception: " + ex.Message);
      }

      if (logFile == null)
        return;

      try
      {
        // Append mode creates the file if it is absent. FileShare.Read lets other readers open it
        // while this write is in progress.
        fs = new FileStream(logFile, FileMode.Append, FileAccess.Write, FileShare.Read);
        writer = new StreamWriter(fs);

        // Only the time of day is written, with no date, e.g. "14:03:07.1234567 --- message".
        writer.WriteLine(DateTime.Now.TimeOfDay.ToString() + " --- " + line);
        writer.Flush();

        fs.Close();
      }
      catch (Exception e1)
      {
        Console.WriteLine("Cannot write file: " + e1.Message);
      }
    }
  }
}
