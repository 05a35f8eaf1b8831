/*
 * Popup menu that stores the tapped item's parameter as text, flags a change and closes, so
 * callers read Selected and IsChanged afterwards.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Graphics;

namespace Croquis.Views;

public partial class PopupMenu : Popup
{
    public bool IsChanged { get; set; }
    public string Selected { get; set; }

    public PopupMenu()
    {
        InitializeComponent();
    }

    private void MenuItem_Tapped(object sender, TappedEventArgs e)
    {
        // A missing parameter leaves Selected null, though IsChanged still becomes true.
        Selected = e.Parameter?.ToString();
        IsChanged = true;

        // Cerrar el popup actual
        Close();
    }
}
