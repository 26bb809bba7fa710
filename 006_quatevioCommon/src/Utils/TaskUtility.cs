/*
 * Wraps a task so that awaiting it ends with the task's own outcome or, if a token fires first,
 * with an OperationCanceledException. RunWithTimeout makes a self-cancelling token, and the core
 * methods race the task against a completion source set by the token's callback.
 */
using System.Threading;
using System.Threading.Tasks;

namespace quatevio.Common.Utils
{
    public partial class TaskUtility : ITaskUtility
    {
        public TaskUtility()
        {
        }

        public Task<T> RunWithTimeout<T>(Task<T> task, int durationInMillis)
        {
            var cancellationTokenSource = new CancellationTokenSource(durationInMillis);
            return RunWithCancellation<T>(task, cancellationTokenSource.Token);
        }

        public Task RunWithCancellation(Task task, CancellationToken cancellationToken)
        {
            // A token that can never cancel, or a task already done, leaves nothing to race, so
            // the task is returned unchanged.
            if (!cancellationToken.CanBeCanceled || task.IsCompleted)
                return task;

            if (cancellationToken.IsCancellationRequested)
                return Task.FromCanceled(cancellationToken);

            return RunWithCancellationCoreAsync(task, cancellationToken);
        }

        private static async Task<T> RunWithCancellationCoreAsync<T>(Task<T> task, CancellationToken cancellationToken)
        {
            await WaitForCompletionOrCancellationAsync(task, cancellationToken);
            return await task.ConfigureAwait(false);
        }

        private static async Task RunWithCancellationCoreAsync(Task task, CancellationToken cancellationToken)
        {
            await WaitForCompletionOrCancellationAsync(task, cancellationToken);
            await task.ConfigureAwait(false);
        }

        private static async Task WaitForCompletionOrCancellationAsync(Task task, CancellationToken cancellationToken)
        {
            var cancellationSource = new TaskCompletionSource<bool>();

            // Disposing the registration detaches the callback once the wait ends; the raced task
            // is only abandoned on cancellation, never stopped.
            using (cancellationToken.Register(state => ((TaskCompletionSource<bool>)state).TrySetResult(true), cancellationSource))
            {
                Task completedTask = await Task.WhenAny(task, cancellationSource.Task).ConfigureAwait(false);

                // The source completes only from the cancel callback, so losing the race means the
                // token fired and this throws.
                if (task != completedTask)
                    cancellationToken.ThrowIfCancellationRequested();
            }
        }
    }
}
