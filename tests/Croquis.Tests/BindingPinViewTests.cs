/*
 * Checks which parts of BindingPinView are shown for each constructor form by looking up its named
 * children: the empty-text node dot, free text, a single-letter point, and coloured bold box
 * labels.
 */
using Croquis.Views;

namespace Croquis.Tests;

public class BindingPinViewTests
{
    [Fact]
    public void Reglas_del_icono_segun_nodo_texto_punto_o_caja()
    {
        // An empty string gives a fully opaque dot with the text frame hidden.
        var primerNodo = new BindingPinView(string.Empty);
        Assert.True(primerNodo.FindByName<Image>("PuntoNodo").IsVisible);
        Assert.False(primerNodo.FindByName<View>("FrameTexto").IsVisible);
        Assert.Equal(1, primerNodo.FindByName<Image>("PuntoNodo").Opacity);

        // A second argument of true keeps the dot's layout but sets its opacity to 0.
        Assert.Equal(0, new BindingPinView(string.Empty, true).FindByName<Image>("PuntoNodo").Opacity);

        var texto = new BindingPinView("Calle Mayor");
        Assert.True(texto.FindByName<View>("FrameTexto").IsVisible);
        Assert.False(texto.FindByName<Image>("PuntoNodo").IsVisible);
        Assert.Equal("Calle Mayor", texto.FindByName<Label>("LabelTexto").Text);

        // A third argument of true switches to point mode: the dot shows and the letter goes into
        // the "Punto" label instead of the text frame.
        var punto = new BindingPinView("A", false, true);
        Assert.False(punto.FindByName<View>("FrameTexto").IsVisible);
        Assert.True(punto.FindByName<Image>("PuntoNodo").IsVisible);
        Assert.Equal("A", punto.FindByName<Label>("Punto").Text);

        // The overload with a leading bool picks the label colour: true gives green bold text,
        // false gives red.
        var cajaCobre = new BindingPinView(true, "⬭ CT 3").FindByName<Label>("LabelTexto");
        Assert.Equal(Colors.Green, cajaCobre.TextColor);
        Assert.Equal(FontAttributes.Bold, cajaCobre.FontAttributes);
        Assert.Equal(Colors.Red, new BindingPinView(false, "☐ ARQ").FindByName<Label>("LabelTexto").TextColor);
    }
}
