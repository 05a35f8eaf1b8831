using Croquis.Views;

namespace Croquis
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }

        // La ventana muestra el mapa, que se pide a los servicios registrados en MauiProgram.
        protected override Window CreateWindow(IActivationState activationState)
        {
            return new Window(activationState.Context.Services.GetRequiredService<MapPage>());
        }
    }
}
