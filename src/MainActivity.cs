/*
 * Android launcher activity that hosts the MAUI app and exposes its latest created instance
 * statically. On creation and on every resume it wipes all stored preferences. It then stores the
 * launching intent's "returnPath" boolean under the "Intento" key, using false when the extra or
 * the intent is absent.
 */
using Microsoft.Maui.Storage;
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Croquis
{
    [Activity(Theme = "@style/Maui.SplashTheme",
        MainLauncher = true,
        Name = "bradara.croquis.MapsActivity",
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : MauiAppCompatActivity
    {

        /// <summary>
        /// Assigned in OnCreate, so it stays null until the first activity is created.
        /// </summary>
        public static MainActivity Instance { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Instance = this;
            HandleIntent();
        }
        protected override void OnResume()
        {
            base.OnResume();
            HandleIntent();
        }
        void HandleIntent()
        {
            try
            {
                // Clearing first means no other stored preference survives a create or resume.
                Microsoft.Maui.Storage.Preferences.Clear();
                var returnPath = Intent?.GetBooleanExtra("returnPath", false);
                Microsoft.Maui.Storage.Preferences.Set("Intento", returnPath ?? false);

            }
            catch (Exception)
            {

            }
        }

    }
}
