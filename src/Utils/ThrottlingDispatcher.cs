using System.Diagnostics.CodeAnalysis;

namespace DRATELIO.Common.Utils;

[Serializable]
[SuppressMessage("ReSharper", "PossibleMultipleEnumeration", Justification = "SupressMessage is suppresed because of false model as it never happens")]
public class ThrottlingDispatcher : IDisposable
{
    private SemaphoreSlim SemaphoreSlim { get; } = new SemaphoreSlim(1, 1);

    /// <summary>
    /// The semaphore has a single slot, so actions run one at a time. The slot is asked for at dispatch,
    /// so a WaitAsync called afterwards waits for this action. The result is false only when
    /// the action threw and throwOnError is false.
    /// </summary>
    public Task<bool> InvokeAsync(Action action, bool throwOnError = true)
    {
        var slot = SemaphoreSlim.WaitAsync();
        return Task.Run(async () =>
            {
                try
                {
                    await slot;
                    action();
                    return true;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);

                    if (throwOnError)
                    {
                        throw;
                    }

                    return false;
                }
                finally
                {
                    // Released in finally so a throwing action does not block the jobs queued
                    // after it.
                    SemaphoreSlim.Release();
                }
            }
        );
    }

    /// <summary>
    /// Allows to wait for other executions dispatched to complete
    /// </summary>
    /// <returns></returns>
    public async Task WaitAsync()
    {
        // Takes the slot and hands it straight back, so this completes once the actions dispatched
        // before it have finished.
        try
        {
            await SemaphoreSlim.WaitAsync();
        }
        finally
        {
            SemaphoreSlim.Release();
        }
    }

    public void Dispose()
    {
        SemaphoreSlim.Dispose();
    }
}
