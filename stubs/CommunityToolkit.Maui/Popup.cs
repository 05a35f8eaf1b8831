// Sustituto de CommunityToolkit.Maui, que no se sirve aquí: solo Popup, Close, ShowPopupAsync y
// UseMauiCommunityToolkit. El popup se muestra como MAUI muestra una página modal y se quita al cerrarlo.
using CommunityToolkit.Maui.Views;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]

namespace CommunityToolkit.Maui.Views
{
    public class Popup : ContentView
    {
        internal TaskCompletionSource<object> Resultado { get; set; }

        public void Close(object result = null)
        {
            Navigation.PopModalAsync(false);
            Resultado?.TrySetResult(result);
        }
    }

    public static class PopupExtensions
    {
        public static async Task<object> ShowPopupAsync(this Page page, Popup popup)
        {
            popup.Resultado = new TaskCompletionSource<object>();
            await page.Navigation.PushModalAsync(new ContentPage { Content = popup }, false);
            return await popup.Resultado.Task;
        }
    }
}

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}
