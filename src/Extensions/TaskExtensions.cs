using DRATELIO.Common.Logging.Interface;

namespace DRATELIO.Common.Extensions;

[Serializable]
public static class TaskExtensions
{
    /// <summary>
    /// Global mutable default, read on each call where continueOnCapturedContext is null.
    /// </summary>
    public static bool DefaultContinueOnCapturedContext = true;

    /// <summary>
    /// Safe version of "fire and forget"; will log exception instead of crash.
    /// Exceptions are caught and the error is logged. Optionally, a callback method can be provided to be called with the caught exception.
    /// </summary>
    /// <param name="task">Target task. Cannot be null</param>
    /// <param name="logger">Optional logger. If null, no logging will take place</param>
    /// <param name="exceptionCallback">Optional error callback. Can be null</param>
    /// <param name="continueOnCapturedContext">If true, any continuation to the task returned from this method is scheduled on the captured synchronization context</param>
    public static async void FireAndForgetSafeAsync(
        this Task task,
        ILogger? logger = default,
        Action<Exception>? exceptionCallback = default,
        bool? continueOnCapturedContext = default)
    {
        // async void, so the caller cannot await this. Exceptions from the task are caught here,
        // but one thrown by the logger or the callback escapes to the captured context.
        try
        {
            // Also decides which context the catch block runs on.
            await task.ConfigureAwait(continueOnCapturedContext ?? DefaultContinueOnCapturedContext);
        }
        catch (Exception ex)
        {
            // log the exception
            logger?.LogError(typeof(TaskExtensions), "An error occurred during FireAndForgetSafeAsync", ex, "FireAndForgetSafeAsync");

            // give the caller a chance to handle the exception
            exceptionCallback?.Invoke(ex);
        }
    }

    public static async Task<T> TimeoutAfter<T>(this Task<T> task, TimeSpan timeout)
    {
        using (var timeoutCancellationTokenSource = new CancellationTokenSource())
        {
            // On timeout the original task keeps running; only the wait is abandoned.
            var completedTask = await Task.WhenAny(task, Task.Delay(timeout, timeoutCancellationTokenSource.Token));
            if (completedTask == task)
            {
                // Cancels the delay so its timer does not outlive a task that finished first.
                timeoutCancellationTokenSource.Cancel();
                return await task;  // Very important in order to propagate exceptions
            }

            // Thrown when the delay wins; the original task is left running, not cancelled.
            throw new TimeoutException();
        }
    }
    
    public static Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
    {
        // An already completed task is returned as is, and the token is ignored.
        if (!task.IsCompleted)
        {
            // The token cancels only this continuation. The returned task becomes canceled while
            // the original task keeps running. GetResult rethrows the original exception
            // unwrapped.
            return task.ContinueWith(
                completedTask => completedTask.GetAwaiter().GetResult(),
                cancellationToken,
                TaskContinuationOptions.ExecuteSynchronously,
                TaskScheduler.Default);
        }

        return task;
    }
}
