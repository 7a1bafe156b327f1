using DRATELIO.Common.Attributes;
using DRATELIO.Common.Extensions;
using DRATELIO.Common.Logging.Interface;
using DRATELIO.Common.Utils;

// Enum display texts: the attribute on a member, a registered mapping for the rest.
EnumTextProvider.RegisterEnumTexts<Weekday>(d => $"day {(int)d}");
Console.WriteLine($"Texts: {Weekday.Monday.ToText()}, {Weekday.Tuesday.ToText()}");

// Pairs: an odd count leaves the last item bare.
Console.WriteLine($"Pairs: {string.Join(" | ", new[] { "a", "b", "c" }.ToPairsOrSingle())}");

// Progress over an enumeration.
var reports = new List<double?>();
var total = new[] { 1, 2, 3, 4 }.WithProgress(new SyncProgress(reports.Add)).Sum();
Console.WriteLine($"Sum {total}, progress: {string.Join(", ", reports)}");

// Actions dispatched one at a time.
using var dispatcher = new ThrottlingDispatcher();
var done = await dispatcher.InvokeAsync(() => Console.WriteLine("Dispatched action ran"));
var failed = await dispatcher.InvokeAsync(() => throw new InvalidOperationException("dispatched failure"), throwOnError: false);
Console.WriteLine($"Dispatcher results: {done}, {failed}");

// A task that finishes in time.
Console.WriteLine($"TimeoutAfter: {await Task.FromResult(42).TimeoutAfter(TimeSpan.FromSeconds(5))}");

// Fire and forget: the failure reaches the caller's logger and callback.
var handled = new TaskCompletionSource<Exception>();
Task.Run(() => throw new InvalidOperationException("background work failed"))
    .FireAndForgetSafeAsync(new ConsoleLogger(), ex => handled.SetResult(ex));
Console.WriteLine($"Callback got: {(await handled.Task).Message}");

internal enum Weekday
{
    [ToText("Mon")]
    Monday = 1,
    Tuesday = 2,
}

/// <summary>
/// The caller's logger, handed in to FireAndForgetSafeAsync.
/// </summary>
internal class ConsoleLogger : ILogger
{
    public void LogError(Type source, string message, Exception exception, string methodName)
    {
        Console.WriteLine($"Logged error from {source.Name}.{methodName}: {message}: {exception.Message}");
    }
}

/// <summary>
/// Reports synchronously, unlike Progress, which posts each report.
/// </summary>
internal class SyncProgress(Action<double?> report) : IProgress<double?>
{
    public void Report(double? value) => report(value);
}
