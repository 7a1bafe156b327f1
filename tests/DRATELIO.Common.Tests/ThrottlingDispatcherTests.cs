/*
 * Tests ThrottlingDispatcher's one-at-a-time execution, its error handling and WaitAsync. Each
 * test owns a dispatcher disposed by using. The dispatched actions are synchronous, so
 * TaskCompletionSource signals that an action has started and ManualResetEventSlim blocks inside
 * an action. Bounded WaitAsync calls stop a failure from hanging the run.
 */
using DRATELIO.Common.Utils;

namespace DRATELIO.Common.Tests;

public class ThrottlingDispatcherTests
{
    // The second action is dispatched while the first holds the slot; the first then gives it
    // two seconds to start, which it must not.
    [Fact]
    public async Task InvokeAsync_RunsActionsOneAtATime()
    {
        using var dispatcher = new ThrottlingDispatcher();
        using var secondStarted = new ManualResetEventSlim();
        var firstStarted = new TaskCompletionSource();
        // Starts true, so the test passes only if the first action's two-second wait times out and
        // stores false.
        var overlapped = true;

        var first = dispatcher.InvokeAsync(() =>
        {
            firstStarted.SetResult();
            overlapped = secondStarted.Wait(TimeSpan.FromSeconds(2));
        });
        await firstStarted.Task;
        var second = dispatcher.InvokeAsync(secondStarted.Set);
        await Task.WhenAll(first, second);

        Assert.False(overlapped);
    }

    [Fact]
    public async Task InvokeAsync_ThrowingActionRethrowsOrGivesFalseAndNextStillRuns()
    {
        using var dispatcher = new ThrottlingDispatcher();

        // By default the action's exception is rethrown to the caller.
        await Assert.ThrowsAsync<InvalidOperationException>(() => dispatcher.InvokeAsync(() => throw new InvalidOperationException()));
        // With throwOnError false the failure becomes a false result. The next dispatch then still
        // runs and yields true.
        Assert.False(await dispatcher.InvokeAsync(() => throw new InvalidOperationException(), throwOnError: false).WaitAsync(TimeSpan.FromMinutes(1)));
        Assert.True(await dispatcher.InvokeAsync(() => { }));
    }

    [Fact]
    public async Task WaitAsync_CompletesAfterRunningActionFinishes()
    {
        using var dispatcher = new ThrottlingDispatcher();
        using var gate = new ManualResetEventSlim();
        var started = new TaskCompletionSource();
        var finished = false;

        var action = dispatcher.InvokeAsync(() =>
        {
            started.SetResult();
            gate.Wait();
            finished = true;
        });
        await started.Task;

        var wait = dispatcher.WaitAsync();
        // The first action is blocked on the gate, so WaitAsync must still be pending.
        Assert.False(wait.IsCompleted);

        gate.Set();
        await wait.WaitAsync(TimeSpan.FromMinutes(1));
        Assert.True(finished);
        await action;

        // Waiting straight after a dispatch still waits for that action.
        var ran = false;
        var next = dispatcher.InvokeAsync(() => ran = true);
        await dispatcher.WaitAsync().WaitAsync(TimeSpan.FromMinutes(1));
        Assert.True(ran);
        await next;
    }
}
