/*
 * Grid drawn as a map pin whose look is fixed at construction and which binds to itself so XAML
 * can read Display. The first constructor chooses among the text frame, node dot and point from
 * the emptiness of display and two flags. The second always shows only the bold text frame on
 * light gray, coloured by cajaCobre.
 */
namespace Croquis.Views;

public partial class BindingPinView : Grid
{
    private string _display;
    public BindingPinView(string display, bool segundoNodo = false, bool punto = false)
    {
        InitializeComponent();
        _display = display;
        // Any combination not matched here, such as non-empty text without punto, keeps the
        // visibility set in XAML.
        if(display == string.Empty && !segundoNodo && !punto)
        {
            _display=string.Empty;
            FrameTexto.IsVisible = false;  
            PuntoNodo.IsVisible = true;
        }
        else if(display == string.Empty && segundoNodo && !punto)
        {
            _display = string.Empty;
            FrameTexto.IsVisible = false;
            PuntoNodo.IsVisible = true;
            // Opacity 0 hides the dot while it still takes up layout space.
            PuntoNodo.Opacity = 0;
        }
        else if (display != string.Empty && punto)
        {            
            // The text is hidden yet still stored, so Display keeps returning it.
            FrameTexto.IsVisible = false;
            Punto.IsVisible = true;
            PuntoNodo.IsVisible = true;
        }
        BindingContext = this;
    }
    public BindingPinView(bool cajaCobre, string display)
    {
        InitializeComponent();
        _display = display;
        PuntoNodo.IsVisible = false;
        Punto.IsVisible = false;
        FrameTexto.IsVisible = true;
        FrameTexto.BackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb("#F0F0F0");
        LabelTexto.FontAttributes = FontAttributes.Bold;
        if (cajaCobre) 
        {
            // Green when cajaCobre is true, red otherwise.
            LabelTexto.TextColor = Microsoft.Maui.Graphics.Color.Parse("Green");
        }
        else
        {
            LabelTexto.TextColor = Microsoft.Maui.Graphics.Color.Parse("Red");
        }
        BindingContext = this;
    }
    public string Display
    {
        get => _display;
    }
}
