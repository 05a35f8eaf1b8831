/*
 * Builds the MAUI app. It first forces Spanish (Spain) as the default culture for threads that
 * have not set their own. It then registers bundled fonts under aliases and turns on Google Maps
 * and the Community Toolkit. Last, it chains the page, view and view-model registration extensions
 * before building.
 */
using Maui.GoogleMaps.Hosting;
using Croquis.Views;
using CommunityToolkit.Maui;
using System.Globalization;

namespace Croquis
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            // With es-ES, numbers format with a decimal comma, so 1.5 shows as "1,5".
            var cul = CultureInfo.GetCultureInfo("es-ES");
            CultureInfo.DefaultThreadCurrentCulture = cul;
            CultureInfo.DefaultThreadCurrentUICulture = cul;

            var builder = MauiApp.CreateBuilder();
            builder
                .UseMauiApp<App>()
                .ConfigureFonts(fonts =>
                {
                    // The second argument is the alias that XAML FontFamily values refer to.
                    fonts.AddFont("FontAwesome6FreeBrands.otf", "FontAwesomeBrands");
                    fonts.AddFont("FontAwesome6FreeRegular.otf", "FontAwesomeRegular");
                    fonts.AddFont("FontAwesome6FreeSolid.otf", "FontAwesomeSolid");
                    fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                    fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                })
                .UseMauiGoogleMaps()
                .UseMauiCommunityToolkit()
                .RegisterPages()
                .RegisterViews()
                .RegisterViewModels();
            return builder.Build();
        }
    }
}
