// Stand-in for OneSignalSDK.Xamarin (not served here): there is no push service here, so starting it
// does nothing and the prompt answers that notifications are not allowed.
using System.Threading.Tasks;

namespace OneSignalSDK.Xamarin
{
    public sealed class OneSignal
    {
        public static OneSignal Default { get; } = new OneSignal();

        private OneSignal()
        {
        }

        public void Initialize(string appId)
        {
        }

        public Task<bool> PromptForPushNotificationsWithUserResponse()
        {
            return Task.FromResult(false);
        }
    }
}
