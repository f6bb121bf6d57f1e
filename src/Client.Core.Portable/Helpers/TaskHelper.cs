/*
 * Blocks for a task's result, rethrowing its own exception unwrapped.
 */
using System.Threading.Tasks;

namespace Client.Core.Portable.Helpers
{
    public static class TaskHelper
    {
        public static T WaitResult<T>(Task<T> task)
        {
            return task.GetAwaiter().GetResult();
        }
    }
}
