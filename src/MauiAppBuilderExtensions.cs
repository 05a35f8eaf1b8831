/*
 * Registers the map page, the popup menu and the map view model as transient services, and each
 * method returns the builder so the calls chain.
 */
using Croquis.ViewModels;

namespace Croquis.Views
{
    // Registro de páginas, vistas y view models que llama MauiProgram.
    public static class MauiAppBuilderExtensions
    {
        public static MauiAppBuilder RegisterPages(this MauiAppBuilder builder)
        {
            // Because it is transient, each resolution, such as the one in App.CreateWindow, gets
            // a new page.
            builder.Services.AddTransient<MapPage>();
            return builder;
        }

        public static MauiAppBuilder RegisterViews(this MauiAppBuilder builder)
        {
            builder.Services.AddTransient<PopupMenu>();
            return builder;
        }

        public static MauiAppBuilder RegisterViewModels(this MauiAppBuilder builder)
        {
            builder.Services.AddTransient<MapViewModel>();
            return builder;
        }
    }
}
