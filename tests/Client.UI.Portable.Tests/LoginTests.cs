/*
 * Checks login and logout through the files the app keeps under the harness data folder:
 * state.json, a credentials file per user, and the Cache directory. The tests cover a remembered
 * login, a rejected password, cleanup on logout, a logout whose state save fails, and a restart
 * that reuses the saved token.
 */
using System.IO;
using Client.UI.Portable.ViewModels;
using Portable.Localization;
using Xunit;

namespace Client.UI.Portable.Tests
{
    public class LoginTests
    {
        [Fact]
        public void LoginSavesStateAndCredentialsAndShowsCollection()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();

                // rememberMe is passed so that a credentials file for the user is expected.
                h.Login(rememberMe: true);

                Assert.True(h.State.IsUserLoggedIn);
                Assert.Equal("anna", h.State.CurrentUserName);
                var saved = File.ReadAllText(Path.Combine(h.DataFolder, "Client.UI.Portable", "state.json"));
                Assert.Contains("\"IsUserLoggedIn\":true", saved);
                Assert.True(File.Exists(Path.Combine(h.DataFolder, "Client.UI.Portable", "Credentials", "anna.json")));
            }
        }

        [Fact]
        public void EmptyOrWrongPasswordKeepsUserLoggedOut()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                var login = h.WaitPage<LoginViewModel>();

                login.UserName = "anna";
                // With only a user name set, login is disabled; a wrong but non-empty password
                // enables it, and the server then rejects it.
                Assert.False(login.LoginCommand.CanExecute());
                login.Password = "wrong";
                login.LoginCommand.Execute();

                var error = h.WaitError(ErrorMessages.AtAuthorization);
                Assert.Contains("Неверное имя пользователя или пароль", error);
                AppHarness.Wait(() => !login.IsLoginProcess);
                Assert.False(h.State.IsUserLoggedIn);
                // The same login page instance stays current.
                Assert.Same(login, h.Main.Page);
            }
        }

        [Fact]
        public void LogoutClearsUserDataAndShowsLogin()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                var collection = h.Login(rememberMe: true);
                var appFolder = Path.Combine(h.DataFolder, "Client.UI.Portable");
                Assert.True(Directory.Exists(Path.Combine(appFolder, "Cache")));

                collection.LogoutRequestCommand.Execute();

                h.WaitPage<LoginViewModel>();
                // Logout also clears the loaded groups on the old collection page.
                Assert.Null(collection.SourceCollectionGroups);
                Assert.False(File.Exists(Path.Combine(appFolder, "Credentials", "anna.json")));
                Assert.False(Directory.Exists(Path.Combine(appFolder, "Cache")));
                Assert.Contains("\"IsUserLoggedIn\":false", File.ReadAllText(Path.Combine(appFolder, "state.json")));
            }
        }

        [Fact]
        public void LogoutThatFailsShowsErrorAndStopsLoading()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                var collection = h.Login();
                var state = Path.Combine(h.DataFolder, "Client.UI.Portable", "state.json");
                // Replacing state.json with a directory of the same name makes saving the state
                // fail, so logout must report the error and still clear IsLoading.
                File.Delete(state);
                Directory.CreateDirectory(state);

                collection.LogoutRequestCommand.Execute();

                h.WaitError(ErrorMessages.AtLoggingOut);
                Assert.False(collection.IsLoading);
            }
        }

        [Fact]
        public void RestartKeepsUserLoggedInWithSavedToken()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                h.Login();

                h.StartApp();
                var collection = h.WaitPage<CollectionViewModel>(c => c.CollectionGroups != null);
                // IsLoaded is reset by hand so the wait below passes only after this refresh
                // completes. A load with no errors and two groups shows the saved token still
                // works.
                collection.IsLoaded = false;
                collection.RefreshCommand.Execute();

                AppHarness.Wait(() => collection.IsLoaded);
                Assert.Empty(h.Errors);
                Assert.Equal(2, collection.CollectionGroups.Count);
            }
        }
    }
}
