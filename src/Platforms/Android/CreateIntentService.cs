using Android.Content;
using Android.Provider;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Java.IO;
using Microsoft.Maui.ApplicationModel;
using System;
using System.IO;


namespace Croquis.Platforms.Android;

public static class CreateIntentService
{
    public static async Task CreateIntentAsync(MemoryStream memoryStream)
    {
        memoryStream.Position = 0;

        byte[] imagenBytes = memoryStream.ToArray();

        ContentValues values = new();
        values.Put(MediaStore.IMediaColumns.DisplayName,"croquis");
        values.Put(MediaStore.IMediaColumns.MimeType,"image/png");
        values.Put(MediaStore.IMediaColumns.RelativePath, "Pictures/croquis");

        ActivityCompat.RequestPermissions
        (
           MainActivity.Instance, 
           new[] { global::Android.Manifest.Permission.WriteExternalStorage }, 
           1 
       );
        
        try
        {
            // MediaStore insert under Pictures/croquis; a null URI sends the image to app-specific
            // external storage instead.
            var uri = MainActivity.Instance.ContentResolver?.Insert(MediaStore.Images.Media.ExternalContentUri, values);

            if (uri is null) //Copiar o guardar archivo a directorio interno
            {
                // Timestamp to the second, e.g. c20240101120000.jpg, so fallback files only
                // collide when saved within the same second.
                var filename = "c" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
                var externalDir = MainActivity.Instance.GetExternalFilesDir(null);
                var croquisDir = Path.Combine(externalDir.AbsolutePath, "croquis");

                if (!Directory.Exists(croquisDir))
                {
                    Directory.CreateDirectory(croquisDir); // Create the folder if it doesn't exist
                }

                var filePath = Path.Combine(croquisDir, filename);
                var internalFile = new Java.IO.File(filePath);

                // Obtiene la URI para el archivo interno
                var ctx = MainActivity.Instance.ApplicationContext;
                // The authority string must match the FileProvider declared for the app, or
                // GetUriForFile throws.
                var uriInternalFile = FileProvider.GetUriForFile(ctx, "bradara.croquis.fileprovider", internalFile);

                // Crear un ContentValues para insertar en el MediaStore externo
                values = new ContentValues();
                // This replaces the earlier values, so the fallback row has no display name, MIME
                // type or relative path.
                values.Put("_data", filePath);

                try
                {
                    // Insertar en el MediaStore para archivos externos
                    uri = MainActivity.Instance.ContentResolver?.Insert(MediaStore.Images.Media.ExternalContentUri, values);

                    var outputStream = MainActivity.Instance.ContentResolver?.OpenOutputStream(uri);
                    using var inputStream = MainActivity.Instance.ContentResolver?.OpenInputStream(uriInternalFile);

                    // Bytes come from ToArray, which copies the whole buffer regardless of
                    // Position.
                    outputStream?.Write(imagenBytes, 0, imagenBytes.Length);
                    outputStream.Flush();
                    outputStream.Close();
                }
                catch
                {
                    throw; // Sin fila o sin imagen escrita no hay ruta que devolver: la responde el catch de fuera
                }

            }
            else
            {
                var outputStream = MainActivity.Instance.ContentResolver?.OpenOutputStream(uri);
                outputStream.Write(imagenBytes, 0, imagenBytes.Length);
                outputStream.Flush();
                outputStream.Close();
            }


            // Only changes the local ContentValues; nothing here writes it back to the resolver.
            values.Put(MediaStore.Images.Media.InterfaceConsts.IsPending, 1);

            Intent returnIntent = new Intent();
            // The URI is passed as a "path" extra and as the intent's data, where the read
            // permission is granted so the caller can open it.
            returnIntent.PutExtra("path",uri); // The content URI is valid for the activity
            returnIntent.SetAction(Intent.ActionSend);
            returnIntent.SetDataAndType(uri, "image/png");
            returnIntent.AddFlags(ActivityFlags.GrantReadUriPermission);

            // Returns the result to the calling activity and closes this one, ending the sketch
            // session.
            MainActivity.Instance.SetResult(global::Android.App.Result.Ok, returnIntent);
            MainActivity.Instance.Finish(); // Close the activity
        }
        catch
        {
            // La imagen no se guardó o no se devolvió: la actividad que llamó recibe Canceled
            MainActivity.Instance.SetResult(global::Android.App.Result.Canceled);
            MainActivity.Instance.Finish();
        }
    }

    
}
