namespace Croquis.Tests;

public class MapPageTests
{
    [Fact]
    public void Arranque_muestra_el_mapa_y_Menu_abre_y_cierra_el_panel()
    {
        // Splitting on the screen marker leaves the text before the first screen at index 0. Index
        // 1 is the start screen, and indexes 2 and 3 follow each Menu tap.
        var salida = Telefono.Correr("", "tap Menu", "tap Menu");
        var pantallas = salida.Split("--- pantalla ---");
        Assert.Contains("DISTANCIA: 0 | NODOS: 0 | [Menu]", pantallas[1]);
        Assert.Contains("(movableFrame oculto)", pantallas[1]);
        Assert.Contains("[Nodo] | [Texto] atenuado | [Punto] atenuado", pantallas[2]);
        Assert.DoesNotContain("movableFrame", pantallas[2]);
        Assert.Contains("(movableFrame oculto)", pantallas[3]);
    }

    [Fact]
    public void Nodos_unidos_por_lineas_suman_la_distancia_redondeada()
    {
        var pantalla = Telefono.Ultima(Telefono.Correr("", Telefono.TresNodos));
        // The segments are about 356 m (0.0032° of latitude) and 322 m (0.0038° of longitude at
        // 40.42°), for about 678 m. The header shows this as 0,68 km, while the labels show 360 m
        // and then the running 680 m.
        Assert.Contains("DISTANCIA: 0,68 | NODOS: 3", pantalla);
        Assert.Contains("pin 1: Nodo 40.4168, -3.7038 [imagen point.png opacidad 0]", pantalla);
        // A distance label sits at the midpoint of its segment: 40.4184 is halfway between 40.4168
        // and 40.42.
        Assert.Contains("pin 3: Distancia 40.4184, -3.7038 [\"360 m\" #FFFFFF]", pantalla);
        Assert.Contains("pin 5: Distancia 40.42, -3.7019 [\"680 m\" #FFFFFF]", pantalla);
        Assert.Contains("línea 1: 40.4168, -3.7038 - 40.42, -3.7038", pantalla);
        Assert.Contains("línea 2: 40.42, -3.7038 - 40.42, -3.7", pantalla);
    }

    [Fact]
    public void Texto_y_punto_piden_el_texto_y_vacio_o_Cancelar_no_anaden_nada()
    {
        var salida = Telefono.Correr("", "tap Menu", "tap Texto", "map 1 2", "type Calle Mayor", "map 3 4", "type", "map 5 6", "cancel",
            "tap Menu", "tap Punto", "map 7 8", "type XYZ");
        // The Punto dialog accepts one character at most, so typing XYZ leaves only "X" on pin 2.
        // Empty text at 3,4 and Cancel at 5,6 add no pin.
        Assert.Contains("diálogo: \"Introduce la letra o símbolo\" [Aceptar] [Cancelar] teclado Default, máximo 1", salida);
        var pantalla = Telefono.Ultima(salida);
        Assert.Contains("pin 1: Texto 1, 2 [\"Calle Mayor\" #FFFFFF]", pantalla);
        Assert.Contains("pin 2: Punto 7, 8 [imagen point.png, \"X\" #FFFFFF]", pantalla);
        Assert.DoesNotContain("pin 3", pantalla);
    }

    [Fact]
    public void Tocar_un_texto_lo_quita_y_la_distancia_se_queda()
    {
        // The two nodes take pins 1 and 2, their distance is pin 3, and the text is pin 4. Tapping
        // pin 4 removes the text, while tapping the distance pin 3 leaves it in place.
        var pantalla = Telefono.Ultima(Telefono.Correr("", Telefono.TresNodos[0], Telefono.TresNodos[1], "tap Menu", "tap Texto", "map 1 2", "type Calle", "pin 4", "pin 3"));
        Assert.Contains("pin 3: Distancia", pantalla);
        Assert.DoesNotContain("Calle", pantalla);
    }

    [Fact]
    public void Eliminar_un_nodo_del_medio_une_sus_lineas_y_uno_del_final_quita_la_suya()
    {
        // Removing the middle node (pin 2) joins its neighbours into one line. That line runs
        // diagonally about 480 m, with a new label at its midpoint, 40.4184, -3.7019.
        var medio = Telefono.Ultima(Telefono.Correr("", Telefono.TresNodos.Append("pin 2").Append("tap Eliminar").ToArray()));
        Assert.Contains("DISTANCIA: 0,48 | NODOS: 2", medio);
        Assert.Contains("pin 3: Distancia 40.4184, -3.7019 [\"480 m\" #FFFFFF]", medio);
        Assert.DoesNotContain("pin 4", medio);
        Assert.Contains("línea 1: 40.4168, -3.7038 - 40.42, -3.7", medio);
        Assert.DoesNotContain("línea 2", medio);

        // Removing the last node (pin 4) drops its segment and the 680 m label, leaving only the
        // first 360 m.
        var final = Telefono.Ultima(Telefono.Correr("", Telefono.TresNodos.Append("pin 4").Append("tap Eliminar").ToArray()));
        Assert.Contains("DISTANCIA: 0,36 | NODOS: 2", final);
        Assert.DoesNotContain("680 m", final);
        Assert.DoesNotContain("pin 4", final);
        Assert.DoesNotContain("línea 2", final);
    }

    [Fact]
    public void Cajas_CTO_y_CT_piden_numero_y_las_demas_ponen_su_nombre()
    {
        // Pin 3 is the distance label between the first two nodes, so the third node is pin 4. CTO
        // and Caja cobre ask for a number, while Arqueta uses its fixed name.
        var salida = Telefono.Correr("", "map 1 1", "map 2 2", "map 3 3", "pin 1", "tap CTO", "type 12", "pin 2", "tap Caja cobre", "type 7", "pin 4", "tap Arqueta");
        Assert.Contains("diálogo: \"Introduce la CTO\" [Aceptar] [Cancelar] teclado Numeric", salida);
        var pantalla = Telefono.Ultima(salida);
        Assert.Contains("pin 1: Nodo 1, 1 [\"⊡ CTO 12\" #FF0000 negrita]", pantalla);
        Assert.Contains("pin 2: Nodo 2, 2 [\"⬭ CT 7\" #008000 negrita]", pantalla);
        Assert.Contains("pin 4: Nodo 3, 3 [\"☐ ARQ\" #FF0000 negrita]", pantalla);
        Assert.DoesNotContain("popup:", pantalla);
    }

    [Fact]
    public void Elegir_elemento_y_tipo_de_mapa_los_resalta()
    {
        // The chosen element and map type print undimmed and every other option prints dimmed.
        var pantalla = Telefono.Ultima(Telefono.Correr("", "tap Menu", "tap Texto", "tap Menu", "tap Híbrido", "tap Menu"));
        Assert.Contains("[Nodo] atenuado | [Texto] | [Punto] atenuado", pantalla);
        Assert.Contains("[Terreno] atenuado | [Híbrido] | [Físico] atenuado | [Terreno] atenuado", pantalla);
        Assert.Contains("mapa: Hybrid", pantalla);
    }

    [Fact]
    public void Limpiar_quita_pines_y_lineas_y_pone_todo_a_cero()
    {
        // Limpiar removes every pin and line and resets both counters.
        var pantalla = Telefono.Ultima(Telefono.Correr("", Telefono.TresNodos.Append("tap Menu").Append("tap Limpiar").ToArray()));
        Assert.Contains("DISTANCIA: 0 | NODOS: 0", pantalla);
        Assert.DoesNotContain("pin ", pantalla);
        Assert.DoesNotContain("línea", pantalla);
    }
}
