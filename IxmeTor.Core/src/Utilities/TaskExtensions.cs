/*
 * Helpers for chaining tasks. ContinueOnCurrentThread schedules the callback on the caller's
 * synchronization context, so it must be called on a thread that has one, or
 * FromCurrentSynchronizationContext throws. The ContinueWith overloads wait for the first task and
 * then expose a second task that was passed in.
 */
namespace IxmeTor.Core.Utilities
{
    using System;
    using System.Threading.Tasks;

    public static class TaskExtensions
    {
        public static Task ContinueOnCurrentThread(this Task task,
            Action<Task> callback)
        {
            return task.ContinueWith(
                callback,
                TaskScheduler.FromCurrentSynchronizationContext());
        }

        public static Task<T> ContinueOnCurrentThread<T>(this Task<T> task,
            Func<Task<T>, T> callback)
        {
            return task.ContinueWith(
                callback, TaskScheduler
                    .FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// The continuation is not started here; the returned task completes once task has finished
        /// and continuation has completed, and a fault in task does not carry over to the returned
        /// task.
        /// </summary>
        public static Task ContinueWith(this Task task, Task continuation)
        {
            return task.ContinueWith(t => continuation).Unwrap();
        }

        public static Task<T> ContinueWith<T>(this Task task, Task<T> continuation)
        {
            return task.ContinueWith(t => continuation).Unwrap();
        }
    }
}
