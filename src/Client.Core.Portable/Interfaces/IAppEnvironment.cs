/*
 * Settings, saved state, and mapping of relative paths into the data folder.
 */
namespace Client.Core.Portable.Interfaces
{
    public interface IAppEnvironment
    {
        IAppSettings GetSettings();

        IAppState GetState();

        void SaveState(IAppState state);

        string MapPath(string path);
    }
}
