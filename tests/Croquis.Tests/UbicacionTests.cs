/*
 * Checks that the map centres on the GPS fix with a 0.01° span, both on load and through Posición,
 * and stays uncentred without a fix.
 */
namespace Croquis.Tests;

public class UbicacionTests
{
    [Fact]
    public void Al_cargar_el_mapa_se_centra_en_el_GPS_si_esta_encendido()
    {
        // With --gps off, the map line ends right after the map type, with no centre.
        var primera = Telefono.Correr("--gps 40.4168,-3.7038").Split("--- pantalla ---")[1];
        Assert.Contains("mapa: Street, centro 40.4168, -3.7038, 0.01°", primera);
        Assert.Contains("(movableFrame oculto)", primera);
        Assert.Contains("mapa: Street\n", Telefono.Correr("--gps off"));
    }

    [Fact]
    public void Posicion_sin_GPS_no_mueve_el_mapa_y_con_GPS_lo_centra()
    {
        // Each input line prints one screen, so indexes 3, 6 and 9 follow the three Posición taps.
        // Without --gps or after "gps off", nothing centres.
        var salida = Telefono.Correr("", "tap Menu", "tap Posición", "gps off", "tap Menu", "tap Posición", "gps 41.3874 2.1686", "tap Menu", "tap Posición");
        var pantallas = salida.Split("--- pantalla ---");
        Assert.Contains("mapa: Street\n", pantallas[3]);
        Assert.Contains("mapa: Street\n", pantallas[6]);
        Assert.Contains("mapa: Street, centro 41.3874, 2.1686, 0.01°", pantallas[9]);
        Assert.Contains("(movableFrame oculto)", pantallas[9]);
    }
}
