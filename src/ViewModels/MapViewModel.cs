/*
 * Keeps map screen state for binding: generated observable properties for position, node count and
 * distance, plus an element kind that the generated ModifyElementoCommand replaces by name.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Croquis.Models;
using Croquis.ViewModels;
using Maui.GoogleMaps;
using System.Text.Json;

namespace Croquis.ViewModels;

public partial class MapViewModel : ObservableObject
{
    [ObservableProperty]
    private Position  location;

    [ObservableProperty]
    private int nodos;

    [ObservableProperty]
    private double distancia;

    [ObservableProperty]
    private string distanciaMetros;

    public string Elemento { get; set; }

    bool ReturnPath { get; set; }
    public MapViewModel()
    {
        Elemento = "Nodo";
        Distancia = 0;
        // Reads the saved "Intento" preference, false when none was stored.
        ReturnPath = Preferences.Get("Intento", false);
    }

    [RelayCommand]
    public Task ModifyElemento(string name)
    {
        try
        {
            Elemento = name;
        }
        catch { }
        return Task.CompletedTask;
    }

    
}
