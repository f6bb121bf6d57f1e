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
            if (userName != null && _fileManager.Exists(GetPath(userName)))
            {
                _fileManager.Delete(GetPath(userName));
            }
        }

        string GetPath(string userName)
        {
            return _appEnvironment.MapPath(Path.Combine("Credentials", Uri.EscapeDataString(userName) + ".json"));
        }
    }
}
