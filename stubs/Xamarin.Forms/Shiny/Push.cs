// Stand-in for Shiny.Push: registering a push delegate hands it the device's token, as the push service does.
using System.Threading.Tasks;
using Shiny.Push;

namespace Shiny.Push
{
    public class PushNotification
    {
    }

    public interface IPushDelegate
    {
        Task OnEntry(PushNotification notification);
        Task OnReceived(PushNotification notification);
        Task OnNewToken(string token);
        Task OnUnRegistered(string token);
    }
}

namespace Shiny
{
    public static class ShinyHost
    {
        internal static string Token = "device-token";

        public static void UsePush<TDelegate>() where TDelegate : IPushDelegate, new()
        {
            new TDelegate().OnNewToken(Token);
        }
    }
}
