/*
 * Stores each user's credentials as one JSON file, Credentials/<escaped user name>.json, in the
 * data folder, through the shared JsonObjectStorage lock. Saving again overwrites that user's
 * file, and removing a user without a file does nothing.
 */
using System;
using System.IO;
using Client.Core.Portable.Interfaces;
using Client.Core.Portable.Models;

namespace Client.Core.Portable.Classes
{
    public class UserCredentialsManager : JsonObjectStorage, IUserCredentialsManager
    {
        readonly IAppEnvironment _appEnvironment;
        readonly IFileManager _fileManager;

        public UserCredentialsManager(IAppEnvironment appEnvironment, IFileManager fileManager)
            : base(fileManager)
        {
            _appEnvironment = appEnvironment;
            _fileManager = fileManager;
        }

        public void SaveCredentials(UserCredentials credentials)
        {
            SaveObject(GetPath(credentials.UserName), credentials);
        }

        public void RemoveCredentials(string userName)
        {
            // A null user name is ignored here, as no path can be built from it.
            if (userName == null)
            {
                return;
            }

            var path = GetPath(userName);
            if (_fileManager.Exists(path))
            {
                _fileManager.Delete(path);
            }
        }

        string GetPath(string userName)
        {
            // Escaping keeps any user name a single file name, for example "a/b" becomes
            // "a%2Fb.json".
            return _appEnvironment.MapPath(Path.Combine("Credentials", Uri.EscapeDataString(userName) + ".json"));
        }
    }
}
