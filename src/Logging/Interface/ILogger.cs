namespace DRATELIO.Common.Logging.Interface;

/// <summary>
/// Logger handed in by the caller; the library writes no implementation of its own.
/// </summary>
public interface ILogger
{
    /// <summary>
    /// Logs an error raised in <paramref name="source"/> by the method named <paramref name="methodName"/>.
    /// </summary>
    void LogError(Type source, string message, Exception exception, string methodName);
}
