using CommunityToolkit.Maui.Views;
using Croquis.Platforms.Android;
using Croquis.ViewModels;
using CommunityToolkit.Mvvm.Input;
using Maui.GoogleMaps;
using SkiaSharp;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.Maui.ApplicationModel.DataTransfer;

namespace Croquis.Views
{
    public partial class MapPage : ContentPage
    {
       
        public MapViewModel viewModel { get; set; }
        public MapPage()
        {
            InitializeComponent();

            viewModel = new MapViewModel();

            BindingContext = viewModel;

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        private async void OnMapClicked(object sender, MapClickedEventArgs e)
        {
          if (viewModel.Elemento == "Nodo")
            {
                AddNewNodo(e.Point);
            }
            else
            {
                await AddNewPinAsync(e.Point);
            }
        }
        private async Task AddNewPinAsync(Position pin)
        {
            string display;
            int maxLength;

            if (viewModel.Elemento == "Texto")
            {
                display = "Introduce el texto";
                maxLength = -1;

            }
            else
            {
                display = "Introduce la letra o símbolo";
                maxLength = 1;
            }

            var textresult = await DisplayPromptAsync(display, null, "Aceptar", "Cancelar", null, maxLength);


            if (!string.IsNullOrEmpty(textresult))
            {
                var nuevoPin = new Pin
                {
                    Label = viewModel.Elemento,
                    Position = new Position(pin.Latitude, pin.Longitude),

                    Icon = viewModel.Elemento == "Texto" ? BitmapDescriptorFactory.FromView(() => new BindingPinView(textresult, false, false)) : BitmapDescriptorFactory.FromView(() => new BindingPinView(textresult, false, true)),






                };
                TheMap.Pins.Add(nuevoPin);





            }

        }

        // Añade un nodo en el punto pulsado del mapa y, si ya habia otro nodo,
        // dibuja con 'Polyline' la linea entre ambos y calcula la distancia en KM con 'Location',
        // sumandola a la distancia total del viewModel.
        private void AddNewNodo(Position nodo)
        {
            try
            {
                movableFrame.IsVisible = false; // Ocultar el frame
            }
            catch
            {

            }
            
            var ultimoNodo = TheMap.Pins.LastOrDefault(p => p.Label == "Nodo"); //Devuelve el ultimo item o default si no lo encuentra.
            if (ultimoNodo == null) //Si todavia no hay ningun nodo
            {
                var pinnodo = new Pin()
                {
                    Tag = "First",
                    Label = viewModel.Elemento,//Para q cuando hagamos click en el mapa cree un pin 
                    Position = new Position(nodo.Latitude, nodo.Longitude),
                    Icon = BitmapDescriptorFactory.FromView(() => new BindingPinView(string.Empty, false, false))

                };
                viewModel.Nodos = 1;
                TheMap.Pins.Add(pinnodo);
            }
            else
            {
                viewModel.Nodos++;


                if (TheMap.Pins.Count == 1)
                {
                    ultimoNodo.Icon = BitmapDescriptorFactory.FromView(() => new BindingPinView(string.Empty, true, false));
                }

                var pinnodo = new Pin()
                {
                    Label = viewModel.Elemento,//Para q cuando hagamos click en el mapa cree un pin 
                    Position = new Position(nodo.Latitude, nodo.Longitude),
                    Icon = BitmapDescriptorFactory.FromView(() => new BindingPinView(string.Empty, true, false))

                };
                TheMap.Pins.Add(pinnodo);

                TheMap.Polylines.Add(new Polyline
                {
                    StrokeColor = Color.FromArgb("#1BA1E2"),
                    StrokeWidth = 2,
                    Positions =
        {
            ultimoNodo.Position,
            pinnodo.Position
        }
                });

                double distance = Math.Round(Location.CalculateDistance(ultimoNodo.Position.Latitude, ultimoNodo.Position.Longitude, pinnodo.Position.Latitude, pinnodo.Position.Longitude, DistanceUnits.Kilometers), 2);// Calculo de la distancia entre 2 nodos

                viewModel.Distancia = Math.Round(viewModel.Distancia + distance, 2); // Sumamos la distancia de todos los nodos

                viewModel.DistanciaMetros = Math.Round(viewModel.Distancia*1000, 2).ToString() + " m";

                Position positionP = new Position((ultimoNodo.Position.Latitude + pinnodo.Position.Latitude) / 2, (ultimoNodo.Position.Longitude + pinnodo.Position.Longitude) / 2);//Se le pasa como instancia a pinDistancia para ver donde se pondra el texto de la distancia


                var pinDistancia = new Pin()
                {
                    Position = positionP,
                    Tag = TheMap.Polylines.Last(),
                    Label = "Distancia",
                    Icon = BitmapDescriptorFactory.FromView(() => new BindingPinView(viewModel.DistanciaMetros, false, false))

                };

                TheMap.Pins.Add(pinDistancia);

            }



        }

    // Se encuentra en MapPage.xaml.cs para eliminar pines si hacemos click en ellos
    // si es de texto/punto/ctto se elimina, en el caso d que sea un nodo te sale un
    //menu emergente para poder eliminar el nodo o en su defecto poner una ctto o ct
    //que son los dispositivos de las centrales telefónicas.
    //Cuando se elimina el nodo se elimina la linea y por lo tanto la distancia entre
    //el nodo eliminado y la distancia total
    private async void TheMap_PinClicked(object sender, PinClickedEventArgs e)
        {
            var clickedPin = e.Pin;


            if (clickedPin != null && clickedPin.Label != "Nodo" && clickedPin.Label != "Distancia")
            {
                TheMap.Pins.Remove(clickedPin);

            }
            if (clickedPin?.Label == "Nodo")
            {
                var popup = new PopupMenu();
                await this.ShowPopupAsync(popup);

                if (popup.IsChanged == true && clickedPin != null && popup.Selected != null)
                {

                    if (popup.Selected == "Eliminar")
                    {


                        TheMap.Pins.Remove(clickedPin);
                        viewModel.Nodos--;

                        var lineas = TheMap.Polylines.Where(linea => linea.Positions.Contains(clickedPin.Position)).ToList();

                        if (lineas.Count == 2)
                        {
                            double antigualinea = 0;

                            List<Position> nuevaLinea = new List<Position>();
                            foreach (var item in lineas)
                            {
                                antigualinea = antigualinea + Math.Round(Location.CalculateDistance(item.Positions[0].Latitude, item.Positions[0].Longitude, item.Positions[1].Latitude, item.Positions[1].Longitude, DistanceUnits.Kilometers), 2);


                                foreach (var position in item.Positions)
                                {
                                    if (!position.Equals(clickedPin.Position))
                                    {
                                        nuevaLinea.Add(position);
                                    }
                                }






                                var pintag = TheMap.Pins.FirstOrDefault(p => p.Tag == item);

                                if (pintag != null)
                                {
                                    TheMap.Pins.Remove(pintag);
                                }

                                TheMap.Polylines.Remove(item);


                            }

                            TheMap.Polylines.Add(new Polyline
                            {
                                StrokeColor = Color.FromArgb("#1BA1E2"),
                                StrokeWidth = 2,
                                Positions =
        {
            nuevaLinea[0],
            nuevaLinea[1]
        }
                            });


                            var nuevadistancia = Math.Round(Location.CalculateDistance(nuevaLinea[0].Latitude, nuevaLinea[0].Longitude, nuevaLinea[1].Latitude, nuevaLinea[1].Longitude, DistanceUnits.Kilometers), 2);

                            viewModel.Distancia = Math.Round(viewModel.Distancia + nuevadistancia - antigualinea, 2); // Sumamos la distancia de todos los nodos
                            viewModel.DistanciaMetros = Math.Round(viewModel.Distancia * 1000, 2).ToString() + " m";


                            Position positionP = new Position((nuevaLinea[0].Latitude + nuevaLinea[1].Latitude) / 2, (nuevaLinea[0].Longitude + nuevaLinea[1].Longitude) / 2);//Se le pasa como instancia a pinDistancia para ver donde se pondra el texto de la distancia


                            var pinDistancia = new Pin()
                            {
                                Position = positionP,
                                Tag = TheMap.Polylines.Last(),
                                Label = "Distancia",
                                Icon = BitmapDescriptorFactory.FromView(() => new BindingPinView(viewModel.DistanciaMetros, false, false))

                            };

                            TheMap.Pins.Add(pinDistancia);
                        }
                      
                        else if (lineas.Count == 1)
                        {

                            TheMap.Polylines.Remove(lineas[0]);
                            TheMap.Pins.Remove(TheMap.Pins.FirstOrDefault(p => p.Tag == lineas[0]));

                            var antigualinea = Math.Round(Location.CalculateDistance(lineas[0].Positions[0].Latitude, lineas[0].Positions[0].Longitude, lineas[0].Positions[1].Latitude, lineas[0].Positions[1].Longitude, DistanceUnits.Kilometers), 2);

                            viewModel.Distancia = Math.Round(viewModel.Distancia - antigualinea, 2); // Restamos la distancia de la linea eliminada
                            viewModel.DistanciaMetros = Math.Round(viewModel.Distancia * 1000, 2).ToString() + " m";

                        }

                    }
                    else if (popup.Selected.Contains("CTO") || popup.Selected.Contains("CT"))
                    {

                        var textresult = await DisplayPromptAsync("Introduce la " + (popup.Selected.Contains("CTO") ? "CTO" : "CT"), null, "Aceptar", "Cancelar", null, -1, Keyboard.Numeric);


                        if (textresult != null)// Que coloque el icono Nodo y encima la letra que selecciono
                        {
                            clickedPin.Icon = BitmapDescriptorFactory.FromView(() => new BindingPinView(popup.Selected.Contains("CTO") ? false : true, popup.Selected + textresult));
                        }


                    }
                    else // que el Nodo lo modifique con el que selecciono
                    {
                        clickedPin.Icon = BitmapDescriptorFactory.FromView(() => new BindingPinView(false, popup.Selected));
                    }
                }
            }
        }
    // Se encuentra en MapPage.xaml.cs para detectar si tenemos los permisos de ubicación activados
    // si los tenemos sale nuestra -PosiciOn actual y activamos el GPS
    private async void TheMap_Loaded(object sender, EventArgs e)
        {
            var status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                  

            movableFrame.IsVisible = false; // Ocultar el frame

            //Peticion al momento para el que el gps pida la ubicación y no tengamos que esperar a GetCurrentPosition()
            if (status == PermissionStatus.Granted)
            {
                
                Microsoft.Maui.Devices.Sensors.Location currentLocation = null;
                try
                {
                    currentLocation = await Geolocation.Default.GetLocationAsync();
                }
                catch (FeatureNotEnabledException)
                {
                    // Con la ubicación apagada no hay posición: el mapa se queda donde está
                }
                if (currentLocation != null)
                {
                    var mapSpan = new MapSpan(new Position(currentLocation.Latitude, currentLocation.Longitude), 0.01, 0.01);
                    TheMap.MoveToRegion(mapSpan, false);

                }
            }

        }
        //Para cambiar el tipo de Mapa
        private void Street_Tapped(object sender, TappedEventArgs e)
        {
            TheMap.MapType = MapType.Street;
            movableFrame.IsVisible = !movableFrame.IsVisible;

            LabelMap.TextColor = Color.FromArgb("#F5F5F5");
            ImagenMap.Opacity = 1;
            ImagenHybrid.Opacity = 0.7;
            LabelHybrid.TextColor = Color.FromArgb("#90FFFFFF");
            ImageFisico.Opacity = 0.7;
            LabelFisico.TextColor = Color.FromArgb("#90FFFFFF");
            LabelTerreno.TextColor = Color.FromArgb("#90FFFFFF");
            ImageTerreno.Opacity = 0.7;

        }
        private void Satellite_Tapped(object sender, TappedEventArgs e)
        {
            TheMap.MapType = MapType.Satellite;

            movableFrame.IsVisible = !movableFrame.IsVisible;


            LabelFisico.TextColor = Color.FromArgb("#F5F5F5");
            ImageFisico.Opacity = 1;
            ImagenHybrid.Opacity = 0.7;
            LabelHybrid.TextColor = Color.FromArgb("#90FFFFFF");
            ImagenMap.Opacity = 0.7;
            LabelMap.TextColor = Color.FromArgb("#90FFFFFF");
            LabelTerreno.TextColor = Color.FromArgb("#90FFFFFF");
            ImageTerreno.Opacity = 0.7;
        }
        private void Hybrid_Tapped(object sender, TappedEventArgs e)
        {
            TheMap.MapType = MapType.Hybrid;
            movableFrame.IsVisible = !movableFrame.IsVisible;

            LabelHybrid.TextColor = Color.FromArgb("#F5F5F5");
            ImagenHybrid.Opacity = 1;
            ImageFisico.Opacity = 0.7;
            LabelFisico.TextColor = Color.FromArgb("#90FFFFFF");
            ImagenMap.Opacity = 0.7;
            LabelMap.TextColor = Color.FromArgb("#90FFFFFF");
            LabelTerreno.TextColor = Color.FromArgb("#90FFFFFF");
            ImageTerreno.Opacity = 0.7;
        }
        private void Terreno_Tapped(object sender, TappedEventArgs e)
        {
            TheMap.MapType = MapType.Terrain;

            movableFrame.IsVisible = !movableFrame.IsVisible;

            LabelTerreno.TextColor = Color.FromArgb("#F5F5F5");
            ImageTerreno.Opacity = 1;
            ImagenHybrid.Opacity = 0.7;
            LabelHybrid.TextColor = Color.FromArgb("#90FFFFFF");
            ImageFisico.Opacity = 0.7;
            LabelFisico.TextColor = Color.FromArgb("#90FFFFFF");
            ImagenMap.Opacity = 0.7;
            LabelMap.TextColor = Color.FromArgb("#90FFFFFF");
        }
        //Para mostrar el menú de Elementos y Acciones (Posición,Finalizar,Limpiar,Deshacer)
        private void Button_Clicked(object sender, EventArgs e)
        {
            movableFrame.IsVisible = !movableFrame.IsVisible;
        }

        private void Nodo_Tapped(object sender, TappedEventArgs e)
        {
            viewModel.ModifyElementoCommand.Execute("Nodo");
            movableFrame.IsVisible = !movableFrame.IsVisible;

            LabelNodo.TextColor = Color.FromArgb("#F5F5F5");
            ImagenNodo.Opacity = 1;
            ImagenTexto.Opacity = 0.7;
            LabelTexto.TextColor = Color.FromArgb("#90FFFFFF");
            ImagenPunto.Opacity = 0.7;
            LabelPunto.TextColor = Color.FromArgb("#90FFFFFF");
        }
        private void Texto_Tapped(object sender, TappedEventArgs e)
        {
            viewModel.ModifyElementoCommand.Execute("Texto");
            movableFrame.IsVisible = !movableFrame.IsVisible;

            ImagenTexto.Opacity = 1;
            LabelTexto.TextColor = Color.FromArgb("#F5F5F5");
            LabelNodo.TextColor = Color.FromArgb("#90FFFFFF");
            ImagenNodo.Opacity = 0.7;
            ImagenPunto.Opacity = 0.7;
            LabelPunto.TextColor = Color.FromArgb("#90FFFFFF");
        }
        private void Punto_Tapped(object sender, TappedEventArgs e)
        {
            viewModel.ModifyElementoCommand.Execute("Punto");
            movableFrame.IsVisible = !movableFrame.IsVisible;

            ImagenPunto.Opacity = 1;
            LabelPunto.TextColor = Color.FromArgb("#F5F5F5");
            ImagenTexto.Opacity = 0.7;
            LabelTexto.TextColor = Color.FromArgb("#90FFFFFF");
            ImagenNodo.Opacity = 0.7;
            LabelNodo.TextColor = Color.FromArgb("#90FFFFFF");
        }

        private async void Position_Tapped(object sender, TappedEventArgs e)
        {

            movableFrame.IsVisible = !movableFrame.IsVisible;
            Microsoft.Maui.Devices.Sensors.Location currentLocation = null;
            try
            {
                currentLocation = await Geolocation.Default.GetLocationAsync();
            }
            catch (Exception ex) when (ex is FeatureNotEnabledException || ex is PermissionException)
            {
                // Sin permiso o con la ubicación apagada no hay posición: el mapa se queda donde está
            }

            if (currentLocation != null)
            {
                var mapSpan = new MapSpan(new Position(currentLocation.Latitude, currentLocation.Longitude), 0.01, 0.01);
                TheMap.MoveToRegion(mapSpan, false);

            }
        }
        private void ClearMap_Tapped(object sender, TappedEventArgs e)
        {
            TheMap.Pins.Clear();
            TheMap.Polylines.Clear();
            viewModel.Nodos = 0;
            viewModel.Distancia = 0;
            movableFrame.IsVisible = !movableFrame.IsVisible;
        }

        // Se encuentra en MapPage.xaml.cs en el metodo valor si queremos volver a la aplicación
        //y si true te devuelve directamente al intent y si no te hara un share con el croquis creado
        private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
        {
#if ANDROID
            bool ReturnPath = Microsoft.Maui.Storage.Preferences.Get("Intento", false);
#else
            bool ReturnPath=false;
#endif
            using var captura = await TheMap.TakeSnapshot();
            using var bitmap = SKBitmap.Decode(captura);
            using (var canvas = new SKCanvas(bitmap))
            {
                using (var paint = new SKPaint())
                {
                    paint.Color = SKColors.Black;
                    paint.TextSize = 40;
                    paint.TextAlign = SKTextAlign.Center;
                    canvas.DrawText("DISTANCIA: " + Math.Round(viewModel.Distancia * 1000, 2).ToString() + " m      NODOS: " + viewModel.Nodos.ToString(), bitmap.Width / 2, 50, paint);
                }
            }


            var imagen = new MemoryStream();
            bitmap.Encode(imagen, SKEncodedImageFormat.Png, 100); // el ultimo parametro es la calidad de la imagen 
            imagen.Position = 0;

            TheMap.Pins.Clear();
            TheMap.Polylines.Clear();
            viewModel.Nodos = 0;
            viewModel.Distancia = 0;
            movableFrame.IsVisible = !movableFrame.IsVisible;

            if (ReturnPath)
            { await CreateIntentService.CreateIntentAsync(imagen); }
            else
            {
                await ShareImage(imagen);


            }
        }



        public async Task ShareImage(Stream Imagen)
        {
            string fileNameWithDate = $"Image_{DateTime.Now:yyyyMMddHHmmss}.png";
            string filePath = Path.Combine(FileSystem.CacheDirectory, fileNameWithDate);
          using (var fileStream = File.Create(filePath))
            {
                await Imagen.CopyToAsync(fileStream);
            }

            await Share.Default.RequestAsync(new ShareFileRequest
            {

                Title = "Compartir croquis con: ",
                File = new ShareFile(filePath)

            });


          

        }

    } 
}
