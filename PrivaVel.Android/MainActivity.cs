/*
 * Starts the Android app. It initializes Xamarin.Essentials and Xamarin.Forms with this activity,
 * registers the SkiaSharp image resizer with DependencyService and sets up Shiny push through
 * PushDelegate. All of this runs before LoadApplication, so the shared App finds these services
 * already in place when it is built.
 */
using Android.App;
using Android.OS;
using PrivaVel.Services;
using Xamarin.Forms;

namespace PrivaVel.Droid
{
    [Activity(Label = "PrivaVel", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            DependencyService.Register<IMediaService, MediaService>();
            Shiny.ShinyHost.UsePush<PushDelegate>();
            LoadApplication(new App());
        }
    }
}
