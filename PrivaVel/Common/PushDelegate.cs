/*
 * Implements Shiny's push callbacks for entry, new token, received message and unregistration, and
 * each one returns a completed task without acting, so every push event is accepted and ignored.
 */
using Shiny.Push;
using System.Threading.Tasks;

public class PushDelegate : IPushDelegate
{
    public Task OnEntry(PushNotification notification)
    {
        return Task.CompletedTask;
    }


    public Task OnNewToken(string token)
    {
        return Task.CompletedTask;
    }

    public Task OnReceived(PushNotification notification)
    {
        return Task.CompletedTask;
    }

    public Task OnUnRegistered(string token)
    {
        return Task.CompletedTask;
    }
}
