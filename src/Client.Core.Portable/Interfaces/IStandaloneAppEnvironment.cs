/*
 * Extends the app environment with a file cache directory path and a Clear operation.
 */
namespace Client.Core.Portable.Interfaces
{
    public interface IStandaloneAppEnvironment : IAppEnvironment
    {
        string FileCacheDirectoryPath { get; }

        void Clear();
    }
}
