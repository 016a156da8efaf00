/*
 * Chooses the app's first page at startup from locally buffered data and sets up push
 * notifications. configureInitialScreen reads the buffered data and sends users with no selected
 * app or no earlier login to format_selection. Users with no stored credentials go to login, and
 * stored credentials are checked again against the API before checkout opens. A failed re-login
 * clears the push external user id and the stored user data, so the next start goes to login.
 * OnStart launches this page choice, then initialises OneSignal and version tracking.
 */
using lorviZo.view;
using lorviZo.view.cartaoPontos;
using lorviZo.view.checkout;
using lorviZo.view.user;
using System;
using System.Threading.Tasks;
using OneSignalSDK.Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static lorviZo.helper.APIClient;

namespace lorviZo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        private const string OneSignalAppId = "YOUR_ONESIGNAL_APP_ID";


        public App()
        {
            InitializeComponent();


        }
        public static async Task configureInitialScreen()
        {

            try
            {
                var localData = await BufferedInMemoryData.BufferedInMemoryData.GetDataAsync();

                // A SelectedAppId of -1 means no app has been chosen yet, so the format selection
                // screen comes first.
                if (localData.SelectedAppId == -1)
                {
                    Current.MainPage = new NavigationPage(new format_selection());

                }
                else
                {
                    if (localData.UserData == null)
                    {
                        // With no stored user, a LastLoginType of -1 means there was no earlier
                        // login, so the user starts at format selection instead of login.
                        if (localData.LastLoginType == -1)
                        {
                            Current.MainPage = new NavigationPage(new format_selection());
                        }
                        else
                        {
                            Current.MainPage = new NavigationPage(new login());
                        }
                    }
                    else
                    {
                        // The stored email and password are sent again with Settings.appName, and
                        // only a successful result opens checkout in main mode.
                        var loginResult = await getAPIClient().LoginWithPassword(localData.UserData.Email, localData.UserData.Password, Settings.appName);
                        if (loginResult.IsSuccess)
                        {
                            Current.MainPage = new NavigationPage(new checkout("main"));
                        }
                        else
                        {
                            OneSignal.Current.SetExternalUserId("");
                            BufferedInMemoryData.BufferedInMemoryData.updateUserData(null);
                            Current.MainPage = new NavigationPage(new login());
                        }

                    }
                }


            }
            catch (Exception)
            {
                // An error before any page is set falls back to the selection screen before the alert.
                if (Current.MainPage == null)
                {
                    Current.MainPage = new NavigationPage(new format_selection());
                }
                await Current.MainPage.DisplayAlert("error", "error", "ok");
            }
        }
        protected override void OnStart()
        {
            // The returned task is not awaited, so the OneSignal setup below runs while the first
            // page is still being chosen.
            configureInitialScreen();
            // Handle when your app starts
            OneSignal.Current.StartInit(OneSignalAppId).EndInit();
            OneSignal.Current.SetLocationShared(false);
            OneSignal.Current.RegisterForPushNotifications();
            Xamarin.Essentials.VersionTracking.Track();
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {

            // Handle when your app resumes
        }


    }
}
