using System;
using System.IO;
using System.Threading;

/// <summary>
/// One log file, opened by Start and closed by End; lines written while it is closed are dropped.
/// </summary>
internal sealed class LogFile
{
    private readonly string fileName;
    private StreamWriter writer;

    public LogFile(string fileName)
    {
        this.fileName = fileName;
    }

    public void Start(string directory)
    {
        lock (this)
        {
            Directory.CreateDirectory(directory);
            writer = new StreamWriter(Path.Combine(directory, fileName), true) { AutoFlush = true };
        }
    }

    public void Write(string line)
    {
        lock (this)
        {
            if (writer != null)
            {
                writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t" + line);
            }
        }
    }

    public void End()
    {
        lock (this)
        {
            if (writer != null)
            {
                writer.Close();
                writer = null;
            }
        }
    }
}

/// <summary>
/// The error log: every caught exception, with the object and method that caught it.
/// </summary>
public static class ErrorManager
{
    private static readonly LogFile Errors = new LogFile("ErrorLog.txt");

    /// <summary>
    /// Opens the log in the given folder, which ends in a separator; the Betdaq build writes its
    /// own file beside the Betfair one.
    /// </summary>
    public static void StartLog(string directory, bool betdaq)
    {
        Errors.Start(betdaq ? Path.Combine(directory, "Betdaq") : directory);
    }

    public static void EndLog()
    {
        Errors.End();
    }

    public static void LogException(object sender, string method, Exception exception)
    {
        string source = sender as string ?? (sender == null ? "" : sender.GetType().FullName);
        Errors.Write(source + "\t" + method + "\t" + exception);
    }

    public static void OnThreadException(object sender, ThreadExceptionEventArgs e)
    {
        LogException(sender, "OnThreadException", e.Exception);
    }

    public static void OnCurrentDomainException(object sender, UnhandledExceptionEventArgs e)
    {
        LogException(sender, "OnCurrentDomainException", e.ExceptionObject as Exception);
    }
}

/// <summary>
/// The API log, on when the program is started with the argument ApiLogger.
/// </summary>
public static class ApiLogger
{
    private static readonly LogFile Api = new LogFile("ApiLog.txt");

    public static void StartLog(string directory)
    {
        Api.Start(directory);
    }

    public static void EndLog()
    {
        Api.End();
    }

    public static void LogApiError(string task, string status, string message)
    {
        Api.Write(task + "\t" + status + "\t" + message);
    }
}

/// <summary>
/// The bet log, on when the program is started with the argument BetLogger: one line a bet
/// call, with the exchange's raw answer when LogResponse is set.
/// </summary>
public static class BetLogger
{
    private static readonly LogFile Bets = new LogFile("BetLog.txt");

    public static bool LogResponse = false;

    public static void StartLog(string directory)
    {
        Bets.Start(directory);
    }

    public static void EndLog()
    {
        Bets.End();
    }

    public static void LogBet(DateTime requestTime, DateTime responseTime, TimeSpan betfairTimeSpan, DateTime timestamp, string call, string status, long betId, string source, string rawResponse)
    {
        Bets.Write(string.Join("\t", requestTime.ToString("HH:mm:ss.fff"), responseTime.ToString("HH:mm:ss.fff"), betfairTimeSpan, timestamp.ToString("HH:mm:ss.fff"), call, status, betId, source, LogResponse ? rawResponse : ""));
    }
}
