// Sustituto de Android (la superficie de Mono.Android y AndroidX que Croquis llama) en una máquina
// sin Android: solo esos miembros, que trabajan sobre la carpeta de almacenamiento del teléfono
// (Android.OS.Environment.ExternalStorageDirectory, que fija el teléfono sustituto de stubs/Device).
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public string Name { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1 }

    public class Activity : Context
    {
        public Intent Intent { get; set; }
        public ContentResolver ContentResolver { get; } = new();
        /// <summary>
        /// Returns the activity itself, whereas Android returns the application-wide context, which
        /// is a different object from the activity.
        /// </summary>
        public Context ApplicationContext => this;
        public bool IsFinishing { get; private set; }
        public Result ResultCode { get; private set; } = Result.Canceled;
        public Intent ResultData { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        /// <summary>
        /// Only sets IsFinishing and closes nothing, whereas Android ends the activity and hands
        /// ResultCode and ResultData to the caller.
        /// </summary>
        public void Finish() => IsFinishing = true;

        /// <summary>
        /// The folder is named after the assembly and is not created, whereas Android uses the
        /// package name and creates the folder when needed.
        /// </summary>
        public Java.IO.File GetExternalFilesDir(string type) =>
            new(Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "Android", "data", GetType().Assembly.GetName().Name, "files", type ?? ""));
    }
}

namespace Android.Content
{
    public class Context { }

    [Flags]
    public enum ActivityFlags { GrantReadUriPermission = 1 }

    public class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public Dictionary<string, object> Extras { get; } = new();
        public string Action { get; private set; }
        public string Type { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent PutExtra(string name, object value)
        {
            Extras[name] = value;
            return this;
        }

        public bool GetBooleanExtra(string name, bool defaultValue) =>
            Extras.TryGetValue(name, out var valor) && valor is bool b ? b : defaultValue;

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
    }

    public class ContentValues
    {
        readonly Dictionary<string, object> valores = new();
        public void Put(string key, object value) => valores[key] = value;
        public object Get(string key) => valores.GetValueOrDefault(key);
    }

    // Las filas del MediaStore y los archivos compartidos por FileProvider: URI de contenido -> archivo.
    public class ContentResolver
    {
        static readonly Dictionary<string, string> archivos = new();

        internal static Android.Net.Uri Registrar(string uri, string archivo)
        {
            archivos[uri] = archivo;
            return Android.Net.Uri.Parse(uri);
        }

        public static string ArchivoDe(Android.Net.Uri uri) => archivos[uri.ToString()];

        // Sin almacenamiento externo montado el MediaStore no da filas: Insert devuelve null.
        public static bool SinAlmacenamiento { get; set; }

        // Una fila nueva: su archivo es "_data" o RelativePath/DisplayName con la extensión de su tipo MIME.
        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
        {
            if (SinAlmacenamiento)
            {
                return null;
            }
            var archivo = values.Get("_data") as string;
            if (archivo is null)
            {
                var extension = values.Get(Android.Provider.MediaStore.IMediaColumns.MimeType) is string mime ? "." + mime.Split('/')[1] : "";
                archivo = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath,
                    values.Get(Android.Provider.MediaStore.IMediaColumns.RelativePath) as string ?? "",
                    values.Get(Android.Provider.MediaStore.IMediaColumns.DisplayName) + extension);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(archivo));
            return Registrar(url + "/" + (archivos.Count + 1), archivo);
        }

        public Stream OpenOutputStream(Android.Net.Uri uri) => File.Create(ArchivoDe(uri));
        public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(ArchivoDe(uri));
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800
    }
}

namespace Android.Net
{
    public sealed class Uri
    {
        readonly string texto;
        Uri(string texto) => this.texto = texto;
        public static Uri Parse(string uriString) => new(uriString);
        public override string ToString() => texto;
    }
}

namespace Android.OS
{
    public class Bundle { }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory { get; set; }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public interface IMediaColumns
        {
            const string DisplayName = "_display_name";
            const string MimeType = "mime_type";
            const string RelativePath = "relative_path";
        }

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");

                public static class InterfaceConsts
                {
                    public const string IsPending = "is_pending";
                }
            }
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0 }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        // El usuario del teléfono concede el permiso; Croquis no atiende la respuesta.
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) { }
    }
}

namespace AndroidX.Core.Content
{
    public static class FileProvider
    {
        /// <summary>
        /// The context is ignored and the file is not checked against configured paths, whereas
        /// AndroidX throws IllegalArgumentException for a file outside them.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            ContentResolver.Registrar("content://" + authority + "/" + Path.GetFileName(file.AbsolutePath), file.AbsolutePath);
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string pathname) => AbsolutePath = Path.GetFullPath(pathname);
        public string AbsolutePath { get; }
    }
}
