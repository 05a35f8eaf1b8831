// Parte del teléfono sustituto: el hilo principal (un bucle de mensajes único, con su despachador MAUI)
// y los servicios de plataforma que MAUI no trae en net10.0: preferencias en memoria, carpetas del
// teléfono, el GPS, la hoja de compartir y el permiso que concede el usuario (con Lib.Harmony).
using System.Collections.Concurrent;
using System.Globalization;
using HarmonyLib;
using Microsoft.Maui.Dispatching;

namespace Croquis.Dispositivo
{
    sealed class Bucle : SynchronizationContext, IDispatcher, IDispatcherProvider
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> cola = new();
        readonly int hilo = Environment.CurrentManagedThreadId;
        int pendientes;

        public override void Post(SendOrPostCallback d, object state) => cola.Add((d, state));
        public override void OperationStarted() => Interlocked.Increment(ref pendientes);
        public override void OperationCompleted() => Interlocked.Decrement(ref pendientes);

        // Ejecuta lo pendiente; espera lo que aún corre fuera del hilo salvo que la pantalla espere a la persona.
        public void Vaciar(Func<bool> esperaPersona)
        {
            while (cola.TryTake(out var trabajo, pendientes > 0 && !esperaPersona() ? 10000 : 0))
            {
                trabajo.Item1(trabajo.Item2);
            }
        }

        public bool IsDispatchRequired => Environment.CurrentManagedThreadId != hilo;
        public bool Dispatch(Action action) { Post(_ => action(), null); return true; }
        public bool DispatchDelayed(TimeSpan delay, Action action) { Task.Delay(delay).ContinueWith(_ => Dispatch(action)); return true; }
        /// <summary>
        /// Always throws, whereas the MAUI dispatcher returns a working timer.
        /// </summary>
        public IDispatcherTimer CreateTimer() => throw new NotSupportedException("El teléfono sustituto no tiene temporizadores");
        public IDispatcher GetForCurrentThread() => IsDispatchRequired ? null : this;
    }

    /// <summary>
    /// Values live only in memory and are lost when the process ends, whereas MAUI on Android
    /// stores them in SharedPreferences.
    /// </summary>
    sealed class Preferencias : IPreferences
    {
        readonly Dictionary<(string, string), object> valores = new();
        public bool ContainsKey(string key, string sharedName) => valores.ContainsKey((sharedName, key));
        public void Remove(string key, string sharedName) => valores.Remove((sharedName, key));
        public void Clear(string sharedName) { foreach (var clave in valores.Keys.Where(k => k.Item1 == sharedName).ToList()) valores.Remove(clave); }
        public void Set<T>(string key, T value, string sharedName) => valores[(sharedName, key)] = value;
        public T Get<T>(string key, T defaultValue, string sharedName) => valores.TryGetValue((sharedName, key), out var v) && v is T t ? t : defaultValue;
    }

    sealed class Archivos(string raiz) : IFileSystem
    {
        public string CacheDirectory => Directory.CreateDirectory(Path.Combine(raiz, "cache")).FullName;
        public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(raiz, "files")).FullName;
        /// <summary>
        /// Reads from the program's own folder, whereas MAUI on Android reads the assets packaged
        /// in the APK.
        /// </summary>
        public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
    }

    sealed class Gps : IGeolocation
    {
        public Location Fijo { get; set; }
        public bool Apagado { get; set; }
        public Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Fijo);
        // Como Android con la ubicación del teléfono apagada: FeatureNotEnabledException.
        public Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) =>
            Apagado ? Task.FromException<Location>(new FeatureNotEnabledException("La ubicación del teléfono está apagada")) : Task.FromResult(Fijo);
        public bool IsListeningForeground => false;
        public bool IsEnabled => !Apagado;
        public event EventHandler<GeolocationLocationChangedEventArgs> LocationChanged { add { } remove { } }
        public event EventHandler<GeolocationListeningFailedEventArgs> ListeningFailed { add { } remove { } }
        /// <summary>
        /// Listening never starts and neither event is ever raised, whereas MAUI on Android
        /// subscribes to location updates.
        /// </summary>
        public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request) => Task.FromResult(false);
        public void StopListeningForeground() { }

        // "off" apaga la ubicación del teléfono; si no, fija la posición.
        public void Fijar(string texto)
        {
            Apagado = texto == "off";
            if (!Apagado)
            {
                Fijo = Leer(texto);
            }
        }

        // "LAT,LON" o "LAT LON", con punto decimal.
        public static Location Leer(string texto)
        {
            var partes = texto.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return new Location(double.Parse(partes[0], CultureInfo.InvariantCulture), double.Parse(partes[1], CultureInfo.InvariantCulture));
        }
    }

    sealed class HojaCompartir : IShare
    {
        /// <summary>
        /// Prints one line and completes at once, whereas MAUI opens the system share chooser.
        /// </summary>
        public Task RequestAsync(ShareTextRequest request) => Mostrar(request.Title, request.Text);
        public Task RequestAsync(ShareFileRequest request) => Mostrar(request.Title, Pantalla.Archivo(request.File.FullPath));
        public Task RequestAsync(ShareMultipleFilesRequest request) => Mostrar(request.Title, string.Join(", ", request.Files.Select(f => Pantalla.Archivo(f.FullPath))));

        static Task Mostrar(string titulo, string contenido)
        {
            Console.WriteLine($"hoja de compartir: \"{titulo}\" {contenido}");
            return Task.CompletedTask;
        }
    }

    static class Permiso
    {
        // El usuario del teléfono concede cada permiso que la app pide.
        public static void Conceder()
        {
            var harmony = new Harmony("croquis.telefono");
            var concedido = new HarmonyMethod(typeof(Permiso).GetMethod(nameof(Concedido), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static));
            harmony.Patch(typeof(Permissions.BasePlatformPermission).GetMethod("RequestAsync"), prefix: concedido);
            harmony.Patch(typeof(Permissions.BasePlatformPermission).GetMethod("CheckStatusAsync"), prefix: concedido);
        }

        /// <summary>
        /// A Harmony prefix that returns false skips the original method, so every check and
        /// request yields Granted with no dialog, unlike Android, which asks the user.
        /// </summary>
        static bool Concedido(ref Task<PermissionStatus> __result)
        {
            __result = Task.FromResult(PermissionStatus.Granted);
            return false;
        }
    }
}
