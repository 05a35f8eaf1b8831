// Sustituto de la capa Android de MAUI (MauiApplication, MauiAppCompatActivity): construye la app y
// crea su ventana como MAUI en un teléfono, con manejadores sin pantalla en lugar de vistas Android.
// El diálogo que abre DisplayPromptAsync queda en DialogoAbierto hasta que el teléfono lo responde.
using Android.OS;
using Android.Runtime;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;

namespace Microsoft.Maui
{
    public abstract class MauiApplication
    {
        /// <summary>
        /// The handle and ownership are dropped, whereas on Android they go to the Java application
        /// object that the class wraps.
        /// </summary>
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) { }

        public static MauiApplication Current { get; private set; }
        public IServiceProvider Services { get; private set; }
        public IApplication Application { get; private set; }

        protected abstract MauiApp CreateMauiApp();

        public virtual void OnCreate()
        {
            Current = this;
            Services = CreateMauiApp().Services;
            Application = Services.GetRequiredService<IApplication>();
        }
    }

    public class MauiAppCompatActivity : Android.App.Activity
    {
        public static PromptArguments DialogoAbierto { get; set; }
        public Window Ventana { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var contexto = new MauiContext(new Servicios(MauiApplication.Current.Services));
            Ventana = (Window)MauiApplication.Current.Application.CreateWindow(new ActivationState(contexto));
            var manejadorVentana = new ManejadorVentana();
            manejadorVentana.SetMauiContext(contexto);
            manejadorVentana.SetVirtualView(Ventana);
            Ventana.Handler = manejadorVentana;
            // Only this first page and the modals pushed later get a handler, so a page set
            // afterwards as Window.Page stays without one, unlike MAUI, which handles each new
            // page.
            Manejar(Ventana.Page, contexto);
            Ventana.ModalPushing += (s, e) => Manejar(e.Modal, contexto);
        }

        static void Manejar(IView vista, IMauiContext contexto)
        {
            var manejador = new ManejadorVista();
            manejador.SetMauiContext(contexto);
            manejador.SetVirtualView(vista);
            vista.Handler = manejador;
        }

        sealed class ManejadorVentana() : ElementHandler<IWindow, object>(new PropertyMapper<IWindow, ManejadorVentana>())
        {
            protected override object CreatePlatformElement() => new();
        }

        sealed class ManejadorVista() : ViewHandler<IView, object>(new PropertyMapper<IView, ManejadorVista>())
        {
            protected override object CreatePlatformView() => new();
        }

        // Los servicios de la app, más el diálogo de texto que MAUI pide por su clave.
        sealed class Servicios(IServiceProvider servicios) : IKeyedServiceProvider
        {
            public object GetService(Type serviceType) => servicios.GetService(serviceType);

            public object GetKeyedService(Type serviceType, object serviceKey) =>
                Equals(serviceKey, "Microsoft.Maui.Controls.DisplayPrompt")
                    ? new Func<Page, PromptArguments, Task<string>>((pagina, argumentos) =>
                    {
                        DialogoAbierto = argumentos;
                        return argumentos.Result.Task;
                    })
                    : ((IKeyedServiceProvider)servicios).GetKeyedService(serviceType, serviceKey);

            public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
                GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException(serviceKey + " no está registrado");
        }
    }
}
