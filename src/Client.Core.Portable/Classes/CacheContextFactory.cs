/*
 * Gives each caller a fresh CacheContext, which reads cache.json anew when created. Every context
 * holds its own copy of the data, so when two are open at once, the one disposed last decides the
 * file's contents.
 */
using Client.Core.Portable.Interfaces;
using Client.Core.Portable.Interfaces.Cache;

namespace Client.Core.Portable.Classes
{
    public class CacheContextFactory : ICacheContextFactory
    {
        readonly IStandaloneAppEnvironment _appEnvironment;
        readonly IFileManager _fileManager;
        readonly IAppState _appState;

        public CacheContextFactory(IStandaloneAppEnvironment appEnvironment, IFileManager fileManager, IAppState appState)
        {
            _appEnvironment = appEnvironment;
            _fileManager = fileManager;
            _appState = appState;
        }

        public ICacheContext Create()
        {
            return new CacheContext(_appEnvironment, _fileManager, _appState);
        }
    }
}
