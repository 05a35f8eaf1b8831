using System.Text.RegularExpressions;
using SkiaSharp;

namespace Croquis.Tests;

// Finalizar según el "Intento" que MainActivity guardó del intent: sin returnPath comparte, con él devuelve.
public class FinalizarTests
{
    /// <summary>
    /// The three nodes give 680 m, so the header text and the expected image below are fixed.
    /// </summary>
    static readonly string[] toques = Telefono.TresNodos.Append("tap Menu").Append("tap Finalizar").ToArray();

    [Fact]
    public void Sin_returnPath_comparte_el_PNG_con_el_texto_arriba_y_limpia_el_mapa()
    {
        var salida = Telefono.Correr("", toques);
        // Captures the cache path from the share-sheet line. The file name is Image_ plus 14
        // digits, and the image must be 720x1280.
        var archivo = Regex.Match(salida, "hoja de compartir: \"Compartir croquis con: \" (\\S+/cache/Image_\\d{14}\\.png) \\(PNG 720x1280\\)").Groups[1].Value;
        using var imagen = SKBitmap.Decode(archivo);
        using var esperada = new SKBitmap(720, 1280);
        esperada.Erase(SKColors.White);
        using (var lienzo = new SKCanvas(esperada))
        using (var pintura = new SKPaint { Color = SKColors.Black, TextSize = 40, TextAlign = SKTextAlign.Center })
        {
            // The map snapshot is plain white, so the only drawn content is the header, centred at
            // x 360 (half of 720) with its baseline at y 50.
            lienzo.DrawText("DISTANCIA: 680 m      NODOS: 3", 360, 50, pintura);
        }
        // Copying to the expected colour type makes the byte comparison independent of how the
        // decoded PNG was stored.
        Assert.Equal(esperada.Bytes, imagen.Copy(esperada.ColorType).Bytes);
        // After sharing, the last screen shows the counters reset to zero.
        Assert.Contains("DISTANCIA: 0 | NODOS: 0", Telefono.Ultima(salida));
        Assert.DoesNotContain("actividad terminada", salida);
    }

    [Fact]
    public void Con_returnPath_guarda_el_PNG_en_Pictures_croquis_y_lo_devuelve_a_la_app()
    {
        // The extra "map 1 1" after Finalizar must never be echoed, which shows the app reads no
        // input once the activity has finished.
        var salida = Telefono.Correr("--returnPath", toques.Append("map 1 1").ToArray());
        Assert.Matches("actividad terminada: resultado Ok, acción android.intent.action.SEND, datos content://media/external/images/media/1, tipo image/png, "
            + "flags GrantReadUriPermission, path content://media/external/images/media/1 = \\S+/sdcard/Pictures/croquis/croquis.png \\(PNG 720x1280\\)\n$", salida);
        Assert.DoesNotContain("hoja de compartir", salida);
        Assert.DoesNotContain("> map 1 1", salida);
        // Sin almacenamiento no hay imagen guardada: la app que llamó lo sabe por Canceled.
        Assert.EndsWith("actividad terminada: resultado Canceled, acción , datos , tipo , flags , path \n", Telefono.Correr("--returnPath --sin-almacenamiento", toques));
    }
}
