// Parte del teléfono sustituto: la pantalla como texto (lo que muestra la página, el popup abierto, el
// mapa con sus pines y líneas, el diálogo abierto) y los toques sobre lo que muestra un texto.
using System.Globalization;
using System.Reflection;
using Maui.GoogleMaps;
using Map = Maui.GoogleMaps.Map;

namespace Croquis.Dispositivo
{
    sealed class Pantalla(Window ventana)
    {
        public const double Ancho = 720, Alto = 1280;
        static readonly CultureInfo punto = CultureInfo.InvariantCulture;

        Page Pagina => ventana.Page;
        Page Arriba => ventana.Navigation.ModalStack.LastOrDefault() ?? Pagina;
        public bool HayPopup => ventana.Navigation.ModalStack.Count > 0;
        public Map Mapa => Visibles(Pagina, false).OfType<Map>().First();

        public void Imprimir()
        {
            Console.WriteLine("--- pantalla ---");
            Recorrer(Pagina);
            var region = Mapa.VisibleRegion;
            Console.WriteLine($"mapa: {Mapa.MapType}" + (region is null ? "" : $", centro {Posicion(region.Center)}, {region.LatitudeDegrees.ToString(punto)}°"));
            for (var i = 0; i < Mapa.Pins.Count; i++)
            {
                var pin = Mapa.Pins[i];
                Console.WriteLine($"pin {i + 1}: {pin.Label} {Posicion(pin.Position)} {Icono(pin.IconView)}");
            }
            for (var i = 0; i < Mapa.Polylines.Count; i++)
            {
                Console.WriteLine($"línea {i + 1}: " + string.Join(" - ", Mapa.Polylines[i].Positions.Select(Posicion)));
            }
            if (HayPopup)
            {
                Console.WriteLine("popup:");
                Recorrer(Arriba);
            }
            if (MauiAppCompatActivity.DialogoAbierto is { } d)
            {
                Console.WriteLine($"diálogo: \"{d.Title}\" [{d.Accept}] [{d.Cancel}] teclado {typeof(Keyboard).GetProperties().First(p => p.GetValue(null) == d.Keyboard).Name}" + (d.MaxLength > 0 ? $", máximo {d.MaxLength}" : ""));
            }
        }

        // Toca el K-ésimo botón o elemento con TapGestureRecognizer que muestra el texto ("tap TEXTO [K]").
        public void Tocar(string texto)
        {
            var k = 1;
            var partes = texto.Split(' ');
            if (partes.Length > 1 && int.TryParse(partes[^1], out var n))
            {
                k = n;
                texto = string.Join(' ', partes[..^1]);
            }
            var elemento = Visibles(Arriba).Where(v => v is Button b ? b.Text == texto : Toques(v).Any() && Visibles(v).OfType<Label>().Any(l => l.Text == texto)).Skip(k - 1).FirstOrDefault()
                ?? throw new ArgumentException($"nada muestra \"{texto}\"" + (k > 1 ? $" {k} veces" : ""));
            if (elemento is Button boton)
            {
                boton.SendClicked();
                return;
            }
            var enviar = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var toque in Toques(elemento))
            {
                enviar.Invoke(toque, new object[] { elemento, (Func<IElement, Point?>)(_ => null) });
            }
        }

        static IEnumerable<TapGestureRecognizer> Toques(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>();

        // Los descendientes de e en orden; con soloVisibles, sin los ocultos ni lo que hay dentro de ellos.
        static IEnumerable<View> Visibles(Element e, bool soloVisibles = true) =>
            ((IVisualTreeElement)e).GetVisualChildren().OfType<View>().Where(h => h.IsVisible || !soloVisibles).SelectMany(h => new[] { h }.Concat(Visibles(h, soloVisibles)));

        // Lo que muestra un elemento en una línea: texto, [botón], [elemento tocable] o los textos de un contenedor
        // sin nada que tocar; null si es un contenedor con algo que tocar.
        static string Ficha(View v) => v switch
        {
            Label l => l.Text,
            Button b => $"[{b.Text}]",
            _ when Toques(v).Any() => $"[{string.Join(" ", Visibles(v).OfType<Label>().Select(l => l.Text))}]" + (Visibles(v).OfType<Image>().Any(i => i.Opacity < 1) ? " atenuado" : ""),
            Layout or ContentView when !Visibles(v).Any(h => h is Button || Toques(h).Any()) && Visibles(v).OfType<Label>().Any() =>
                string.Join(" ", Visibles(v).OfType<Label>().Select(l => l.Text)),
            _ => null,
        };

        // Cada fila de una rejilla de fichas va en una línea; un contenedor oculto con nombre se indica.
        static void Recorrer(Element e)
        {
            foreach (var v in ((IVisualTreeElement)e).GetVisualChildren().OfType<View>())
            {
                if (!v.IsVisible)
                {
                    if (!string.IsNullOrEmpty(v.StyleId))
                    {
                        Console.WriteLine($"({v.StyleId} oculto)");
                    }
                }
                else if (v is Grid g && g.Children.All(h => Ficha((View)h) != null))
                {
                    foreach (var fila in g.Children.GroupBy(h => Grid.GetRow((BindableObject)h)).OrderBy(f => f.Key))
                    {
                        Console.WriteLine(string.Join(" | ", fila.Select(h => Ficha((View)h))));
                    }
                }
                else if (Ficha(v) is { } ficha)
                {
                    Console.WriteLine(ficha);
                }
                else
                {
                    Recorrer(v);
                }
            }
        }

        // Lo que muestra la vista del icono de un pin: imágenes y textos visibles, con su color.
        static string Icono(View vista) => vista is null ? "sin icono" : "[" + string.Join(", ", new[] { vista }.Concat(Visibles(vista)).Where(v => v.IsVisible).Select(v => v switch
        {
            Image i => $"imagen {(i.Source as FileImageSource)?.File}" + (i.Opacity < 1 ? $" opacidad {i.Opacity.ToString(punto)}" : ""),
            Label l => $"\"{l.Text}\" {l.TextColor?.ToArgbHex()}" + (l.FontAttributes.HasFlag(FontAttributes.Bold) ? " negrita" : ""),
            _ => null,
        }).Where(t => t != null)) + "]";

        static string Posicion(Position p) => $"{p.Latitude.ToString("0.######", punto)}, {p.Longitude.ToString("0.######", punto)}";

        // Un archivo del teléfono: su ruta y, si es un PNG, su tamaño (cabecera IHDR).
        public static string Archivo(string ruta)
        {
            var bytes = File.ReadAllBytes(ruta);
            var png = bytes.Length > 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
            return ruta + (png ? $" (PNG {System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16))}x{System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20))})" : $" ({bytes.Length} bytes)");
        }
    }
}
