// Sustituto de Onion.Maui.GoogleMaps (ensamblado Maui.GoogleMaps), que no se sirve aquí: solo los miembros
// que Croquis llama. No dibuja mapas: guarda pines, líneas, tipo y región, y el teléfono sustituto
// lanza sus toques (SendMapClicked, SendPinClicked). La captura es un PNG en blanco del tamaño del mapa.
using System.Collections.ObjectModel;
using SkiaSharp;

namespace Maui.GoogleMaps
{
    public readonly record struct Position(double Latitude, double Longitude);

    public enum MapType { Street, Satellite, Hybrid, Terrain }

    public class MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
    {
        public Position Center { get; } = center;
        public double LatitudeDegrees { get; } = latitudeDegrees;
        public double LongitudeDegrees { get; } = longitudeDegrees;
    }

    public class BitmapDescriptor(Func<View> viewFactory)
    {
        public Func<View> ViewFactory { get; } = viewFactory;
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromView(Func<View> viewFactory) => new(viewFactory);
    }

    public class Pin
    {
        BitmapDescriptor icon;
        internal bool EnMapa;

        public string Label { get; set; }
        public Position Position { get; set; }
        public object Tag { get; set; }

        public BitmapDescriptor Icon
        {
            get => icon;
            set
            {
                icon = value;
                if (EnMapa)
                {
                    Dibujar();
                }
            }
        }

        // La vista del icono, creada cuando el mapa lo dibuja: al poner el pin y al cambiarle el icono.
        public View IconView { get; private set; }

        internal void Dibujar() => IconView = icon?.ViewFactory();
    }

    public class Polyline
    {
        public IList<Position> Positions { get; } = new List<Position>();
        public Color StrokeColor { get; set; }
        public float StrokeWidth { get; set; }
    }

    public class MapClickedEventArgs(Position point) : EventArgs
    {
        public Position Point { get; } = point;
    }

    public class PinClickedEventArgs(Pin pin) : EventArgs
    {
        public Pin Pin { get; } = pin;
    }

    public class Map : View
    {
        public Map()
        {
            var pins = new ObservableCollection<Pin>();
            pins.CollectionChanged += (s, e) =>
            {
                foreach (Pin pin in e.NewItems ?? Array.Empty<Pin>())
                {
                    pin.EnMapa = true;
                    pin.Dibujar();
                }
                foreach (Pin pin in e.OldItems ?? Array.Empty<Pin>())
                {
                    pin.EnMapa = false;
                }
            };
            Pins = pins;
        }

        public IList<Pin> Pins { get; }
        public IList<Polyline> Polylines { get; } = new List<Polyline>();
        public MapType MapType { get; set; }
        public MapSpan VisibleRegion { get; private set; }

        public event EventHandler<MapClickedEventArgs> MapClicked;
        public event EventHandler<PinClickedEventArgs> PinClicked;

        public void SendMapClicked(Position point) => MapClicked?.Invoke(this, new MapClickedEventArgs(point));
        public void SendPinClicked(Pin pin) => PinClicked?.Invoke(this, new PinClickedEventArgs(pin));

        /// <summary>
        /// The animate argument is ignored and VisibleRegion takes the span at once. The real map
        /// moves its camera and reports the region it actually shows.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan, bool animate = true) => VisibleRegion = mapSpan;

        public Task<Stream> TakeSnapshot()
        {
            using var mapa = new SKBitmap((int)Width, (int)Height);
            mapa.Erase(SKColors.White);
            var png = new MemoryStream();
            mapa.Encode(png, SKEncodedImageFormat.Png, 100);
            png.Position = 0;
            return Task.FromResult<Stream>(png);
        }
    }
}

namespace Maui.GoogleMaps.Hosting
{
    public static class AppHostBuilderExtensions
    {
        /// <summary>
        /// Returns the builder unchanged, registering nothing, whereas the real extension sets up
        /// the map handlers.
        /// </summary>
        public static MauiAppBuilder UseMauiGoogleMaps(this MauiAppBuilder builder) => builder;
    }
}
