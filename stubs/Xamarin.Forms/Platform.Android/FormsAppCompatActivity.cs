// Stand-in for Xamarin.Forms.Platform.Android: starts Forms on the activity's thread and shows the application.
using Android.Content;
using Android.OS;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Dispatcher.Attach();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        protected void LoadApplication(Application application)
        {
            Application.Current = application;
            application.SendStart();
            Screen.Update();
        }
    }
}
