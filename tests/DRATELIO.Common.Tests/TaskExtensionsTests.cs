/*
 * Tests fire-and-forget error reporting, a timeout wrapper and a cancellation wrapper. Completed,
 * faulted and never-completing TaskCompletionSource tasks make each outcome deterministic, with no
 * timing beyond one short timeout.
 */
using DRATELIO.Common.Extensions;
using DRATELIO.Common.Logging.Interface;

namespace DRATELIO.Common.Tests;

public class TaskExtensionsTests
{
    /// <summary>
    /// Keeps the source type with each exception, so a test can check which type reported the
    /// failure.
    /// </summary>
    private class RecordingLogger : ILogger
    {
        public List<(Type Source, Exception Exception)> Errors { get; } = [];

        public void LogError(Type source, string message, Exception exception, string methodName) => Errors.Add((source, exception));
    }

    // Completed tasks make the awaits inside FireAndForgetSafeAsync finish synchronously.
    [Fact]
    public void FireAndForgetSafeAsync_LogsAndCallsBackOnlyOnFailure()
    {
        var failure = new InvalidOperationException("failed");
        var logger = new RecordingLogger();
        var callbacks = new List<Exception>();

        Task.CompletedTask.FireAndForgetSafeAsync(logger, callbacks.Add);
        Assert.Empty(logger.Errors);
        Assert.Empty(callbacks);

        Task.FromException(failure).FireAndForgetSafeAsync(logger, callbacks.Add);
        // The logged source is TaskExtensions itself, and the callback receives the very exception
        // instance.
        Assert.Equal((typeof(DRATELIO.Common.Extensions.TaskExtensions), failure), Assert.Single(logger.Errors));
        Assert.Same(failure, Assert.Single(callbacks));
    }

    [Fact]
    public async Task TimeoutAfter_ReturnsResultRethrowsOrTimesOut()
    {
        var longTimeout = TimeSpan.FromMinutes(1);

        Assert.Equal(5, await Task.FromResult(5).TimeoutAfter(longTimeout));
        await Assert.ThrowsAsync<InvalidOperationException>(() => Task.FromException<int>(new InvalidOperationException()).TimeoutAfter(longTimeout));
        // The TaskCompletionSource is never completed, so the 50 ms limit expires and
        // TimeoutException is raised.
        await Assert.ThrowsAsync<TimeoutException>(() => new TaskCompletionSource<int>().Task.TimeoutAfter(TimeSpan.FromMilliseconds(50)));
    }

    [Fact]
    public async Task WithCancellation_CancelsPendingTaskAndReturnsCompletedOne()
    {
        using var cancellation = new CancellationTokenSource();
        var pending = new TaskCompletionSource<int>().Task.WithCancellation(cancellation.Token);
        cancellation.Cancel();

        // Cancelling after wrapping must cancel the returned task. The one-minute WaitAsync keeps
        // a hang from stalling the run.
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => pending.WaitAsync(TimeSpan.FromMinutes(1)));
        Assert.True(pending.IsCanceled);

        var completed = Task.FromResult(1);
        // An already completed task comes back as the same instance, even with the token
        // cancelled.
        Assert.Same(completed, completed.WithCancellation(cancellation.Token));
    }
}
