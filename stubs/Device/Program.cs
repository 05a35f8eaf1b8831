// Teléfono sustituto (no hay Android en estas máquinas): arranca Croquis como Android, con la clase
// [Application] y después la actividad MainLauncher con su Intent, y lee toques de la entrada estándar,
// uno por línea; tras cada uno imprime la pantalla como texto. Ver README.md.
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Runtime;
using Maui.GoogleMaps;
using Microsoft.Maui.Dispatching;

namespace Croquis.Dispositivo
{
    static class Program
    {
        static readonly Bucle bucle = new();
        static readonly Gps gps = new();
        static MauiAppCompatActivity actividad;

        static void Main(string[] args)
        {
            SynchronizationContext.SetSynchronizationContext(bucle);
            DispatcherProvider.SetCurrent(bucle);
            Permiso.Conceder();
            var indice = Array.IndexOf(args, "--gps");
            if (indice >= 0)
            {
                gps.Fijar(args[indice + 1]);
            }
            ContentResolver.SinAlmacenamiento = args.Contains("--sin-almacenamiento");
            var raiz = Directory.CreateTempSubdirectory("telefono-").FullName;
            Console.WriteLine("almacenamiento del teléfono: " + raiz);
            Android.OS.Environment.ExternalStorageDirectory = new Java.IO.File(Path.Combine(raiz, "sdcard"));

            var tipos = Assembly.Load("Croquis").GetTypes();
            // Created by reflection with a zero handle, whereas Android creates the Application
            // subclass named in its manifest before any activity starts.
            var aplicacion = (MauiApplication)Activator.CreateInstance(tipos.Single(t => t.IsDefined(typeof(ApplicationAttribute))), IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            aplicacion.OnCreate();
            Instalar(typeof(Preferences), "SetDefault", new Preferencias());
            Instalar(typeof(FileSystem), "SetCurrent", new Archivos(raiz));
            Instalar(typeof(Geolocation), "SetDefault", gps);
            Instalar(typeof(Share), "SetDefault", new HojaCompartir());

            actividad = (MauiAppCompatActivity)Activator.CreateInstance(tipos.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
            // An empty Intent with no action or category, whereas Android's launcher starts the
            // main activity with the MAIN action and the LAUNCHER category.
            actividad.Intent = new Intent();
            if (args.Contains("--returnPath"))
            {
                actividad.Intent.PutExtra("returnPath", true);
            }
            // OnCreate gets a null Bundle and is followed by OnResume, whereas Android also calls
            // OnStart between them, which this Activity stub does not declare.
            Llamar("OnCreate", new object[] { null });
            Llamar("OnResume", null);
            var pantalla = new Pantalla(actividad.Ventana);
            ((IView)pantalla.Mapa).Arrange(new Rect(0, 0, Pantalla.Ancho, Pantalla.Alto)); // el mapa ocupa la pantalla
            Vaciar();
            pantalla.Imprimir();
            string linea;
            while (!actividad.IsFinishing && (linea = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + linea);
                try
                {
                    Ejecutar(pantalla, linea.Trim());
                }
                catch (Exception e) when (e is ArgumentException or FormatException or IndexOutOfRangeException)
                {
                    Console.WriteLine("no se puede: " + e.Message);
                }
                Vaciar();
                pantalla.Imprimir();
            }
            // The result is printed here instead of being delivered to a calling activity, as
            // Android would do.
            if (actividad.IsFinishing)
            {
                var datos = actividad.ResultData;
                var ruta = datos?.Extras.GetValueOrDefault("path") as Android.Net.Uri;
                Console.WriteLine($"actividad terminada: resultado {actividad.ResultCode}, acción {datos?.Action}, datos {datos?.Data}, tipo {datos?.Type}, flags {datos?.Flags}, path {ruta}"
                    + (ruta is null ? "" : " = " + Pantalla.Archivo(ContentResolver.ArchivoDe(ruta))));
            }
        }

        static void Ejecutar(Pantalla pantalla, string linea)
        {
            var partes = linea.Split(' ', 2);
            var resto = partes.Length > 1 ? partes[1] : "";
            var dialogo = MauiAppCompatActivity.DialogoAbierto;
            if (partes[0] is "type" or "cancel")
            {
                if (dialogo is null)
                {
                    throw new ArgumentException("no hay ningún diálogo abierto");
                }
                MauiAppCompatActivity.DialogoAbierto = null;
                dialogo.SetResult(partes[0] == "cancel" ? null : dialogo.MaxLength > 0 && resto.Length > dialogo.MaxLength ? resto[..dialogo.MaxLength] : resto);
                return;
            }
            if (partes[0] is "gps")
            {
                gps.Fijar(resto);
                return;
            }
            if (dialogo != null)
            {
                throw new ArgumentException("hay un diálogo abierto: type TEXTO o cancel");
            }
            switch (partes[0])
            {
                case "tap":
                    pantalla.Tocar(resto);
                    break;
                case "map" when pantalla.HayPopup:
                case "pin" when pantalla.HayPopup:
                    throw new ArgumentException("el popup tapa el mapa");
                case "map":
                    var punto = Gps.Leer(resto);
                    pantalla.Mapa.SendMapClicked(new Position(punto.Latitude, punto.Longitude));
                    break;
                case "pin":
                    var numero = int.Parse(resto);
                    if (numero < 1 || numero > pantalla.Mapa.Pins.Count)
                    {
                        throw new ArgumentException($"no hay pin {resto}");
                    }
                    pantalla.Mapa.SendPinClicked(pantalla.Mapa.Pins[numero - 1]);
                    break;
                default:
                    throw new ArgumentException($"no conozco \"{partes[0]}\" (tap, map, pin, type, cancel, gps)");
            }
        }

        static void Vaciar() => bucle.Vaciar(() => MauiAppCompatActivity.DialogoAbierto != null || actividad.Ventana.Navigation.ModalStack.Count > 0);

        static void Instalar(Type tipo, string metodo, object implementacion) =>
            tipo.GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { implementacion });

        static void Llamar(string metodo, object[] argumentos) =>
            typeof(Activity).GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(actividad, argumentos);
    }
}
