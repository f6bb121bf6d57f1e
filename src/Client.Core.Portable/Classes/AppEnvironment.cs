/*
 * Settings come from settings.json in the application's base directory. The state and all cached
 * data live under a Client.UI.Portable folder in local application data, addressed through
 * MapPath. The state file is created the first time it is asked for, so later runs keep the same
 * device serial number.
 */
using System;
using System.IO;
using Client.Core.Portable.Interfaces;
using Newtonsoft.Json;

namespace Client.Core.Portable.Classes
{
    /// <summary>
    /// Settings from settings.json beside the application; the state and all data in the user's
    /// local application-data folder.
    /// </summary>
    public class AppEnvironment : JsonObjectStorage, IStandaloneAppEnvironment
    {
        readonly IFileManager _fileManager;
        readonly string _dataPath;

        public AppEnvironment(IFileManager fileManager)
            : base(fileManager)
        {
            _fileManager = fileManager;
            // The Create option makes the folder if it is missing. MapPath("state.json") then
            // gives the state file inside it.
            _dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Client.UI.Portable");
        }

        public string FileCacheDirectoryPath
        {
            // A relative path, so callers pass it through MapPath to reach the data folder.
            get { return "Cache"; }
        }

        public IAppSettings GetSettings()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "settings.json");
            // Read from the base directory, not from the data folder; a missing file throws from
            // ReadAllText.
            return JsonConvert.DeserializeObject<AppSettings>(_fileManager.ReadAllText(path));
        }

        public IAppState GetState()
        {
            if (_fileManager.Exists(MapPath("state.json")))
            {
                return GetObject<AppState>(MapPath("state.json"));
            }

            // "N" gives 32 hex digits without hyphens. Saving at once makes every later GetState
            // read this same serial.
            var state = new AppState { DeviceSerialNumber = Guid.NewGuid().ToString("N") };
            SaveState(state);
            return state;
        }

        public void SaveState(IAppState state)
        {
            SaveObject(MapPath("state.json"), state);
        }

        public string MapPath(string path)
        {
            return Path.Combine(_dataPath, path);
        }

        public void Clear()
        {
            // Deletes the whole Cache folder, which holds cache.json and the Covers images; a
            // missing folder is skipped.
            _fileManager.DeleteDirectory(MapPath(FileCacheDirectoryPath));
        }
    }
}
