using System.Diagnostics;

namespace Croquis.Tests;

// Corre el teléfono sustituto (stubs/Device) como el arranque del README, en su propio proceso,
// con los toques dados, y devuelve lo que imprime.
static class Telefono
{
    public static string Correr(string argumentos, params string[] toques)
    {
        var inicio = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Device.dll")}\" {argumentos}")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using var proceso = Process.Start(inicio);
        proceso.StandardInput.Write(string.Join("\n", toques) + "\n");
        proceso.StandardInput.Close();
        var salida = proceso.StandardOutput.ReadToEnd();
        proceso.WaitForExit();
        Assert.Equal(0, proceso.ExitCode);
        return salida;
    }

    // La pantalla impresa tras el último toque.
    public static string Ultima(string salida) => salida[salida.LastIndexOf("--- pantalla ---")..];

    public static readonly string[] TresNodos = { "map 40.4168 -3.7038", "map 40.4200 -3.7038", "map 40.4200 -3.7000" };
}
