/*
 * Pairs a name with a location settable only inside this assembly.
 */
using Microsoft.Maui.Devices.Sensors;

namespace Croquis.Models;

[Serializable]
public class Address
{
    public string Nombre { get; set; }

    public Location Location { get; internal set; }    
}
