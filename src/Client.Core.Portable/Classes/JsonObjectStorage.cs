/*
 * Reads and writes objects as JSON text through IFileManager for AppEnvironment, CacheContext and
 * UserCredentialsManager.
 */
using System.IO;
using Client.Core.Portable.Interfaces;
using Newtonsoft.Json;

namespace Client.Core.Portable.Classes
{
    /// <summary>
    /// Keeps objects as JSON files.
    /// </summary>
    public class JsonObjectStorage
    {
        /// <summary>
        /// Static, so one lock covers every subclass and instance: no two JSON reads or writes in
        /// the process overlap.
        /// </summary>
        static readonly object Locker = new object();
        readonly IFileManager _fileManager;

        public JsonObjectStorage(IFileManager fileManager)
        {
            _fileManager = fileManager;
        }

        protected T GetObject<T>(string path)
        {
            lock (Locker)
            {
                return JsonConvert.DeserializeObject<T>(_fileManager.ReadAllText(path));
            }
        }

        protected void SaveObject<T>(string path, T value)
        {
            lock (Locker)
            {
                // The parent directory is created first so a write to a new folder succeeds.
                _fileManager.CreateDirectoryIfNotExists(Path.GetDirectoryName(path));
                _fileManager.WriteAllText(path, JsonConvert.SerializeObject(value));
            }
        }
    }
}
