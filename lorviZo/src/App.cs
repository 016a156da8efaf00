/*
 * Sets up the app at startup by filling shared settings in classModulo, opening the local SQLite
 * database, starting OneSignal push notifications and creating tables. It then picks the first
 * page from the stored configuration and version.
 */
using Xamarin.Forms;
using lorviZo.views;

using OneSignalSDK.Xamarin;
using Xamarin.Essentials;

namespace lorviZo
{
    public partial class App : Application
    {

        /// <summary>
        /// Static value holding the width of the current screen.
        /// </summary>
        public static double ScreenWidth { get; internal set; }

        /// <summary>
        /// Static value holding the height of the current screen.
        /// </summary>
        public static double ScreenHeight { get; internal set; }
        public App()
        {
            InitializeComponent();

            // The environment variable overrides the default web service base URL when it is set.
            classesAPP.classModulo.gblWebService = System.Environment.GetEnvironmentVariable("LORVIZO_WEBSERVICE") ?? "http://loyalty-api.example:8181/LoyaltyAPIWeb/";
            classesAPP.classModulo.filialDefault = 1;
            classesAPP.classModulo.constversao = string.Format("Versão: {0}", VersionTracking.CurrentVersion);
            classesAPP.classModulo.gblNomeBanco = "banco6.sqlite";
            classesAPP.classModulo.abrirConexaoGeral();
           
            OneSignal.Default.Initialize("YOUR_ONESIGNAL_APP_ID");
            OneSignal.Default.PromptForPushNotificationsWithUserResponse();
            // Tables are created only after abrirConexaoGeral has opened the connection.
            classesAPP.classModulo.criarTabelas();
            classesAPP.classConfig configAPP = new classesAPP.classConfig();
            if (configAPP.obter())
            {
               
                // A stored version older than gblNumeroVersao sends the user back to login. For
                // example, stored 3 and current 4 shows loginView, while stored 4 opens
                // menuPrincipal.
                if (configAPP.numeroVersao < classesAPP.classModulo.gblNumeroVersao)
                    MainPage = new NavigationPage(new loginView());
                else
                {
                    MainPage = new menuPrincipal(true);
                    
                }
            }
            else
                MainPage = new NavigationPage(new loginView());

        }
        void IdsAvailable(string userID, string pushToken)
        {
            // Keeps only the OneSignal user id, and pushToken is ignored.
            classesAPP.classModulo.gblOneSignalPlayerID = userID;
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }


    }
}
