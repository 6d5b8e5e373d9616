/*
 * Declares abstract unit marker types that are never instantiated: quantities use them as generic
 * arguments and dictionary keys, and their Symbol attributes give the text that Parse matches and
 * ToString prints. A type without attributes, such as lm or lx, is written and matched by its
 * class name only.
 */
using log4net;
using log4net.Config;

namespace ZALDEDEX.Quantities
{
    public abstract class lm : IUnit
    {
    }

    public abstract class lx : IUnit
    {
    }
    public abstract class mlx : IUnit
    {
    }
    public abstract class klx : IUnit
    {
    }

    public abstract class cd : IUnit
    {
    }
    public abstract class mcd : IUnit
    {
    }
    public abstract class kcd : IUnit
    {
    }

    /// <summary>
    /// Three attributes leave Asci false and one sets it, so either setting of UseAsciiSymbols
    /// finds a matching symbol here.
    /// </summary>
    [Symbol("cd⋅m⁻²")]
    [Symbol("cd/m²")]
    [Symbol("cd/m2", Asci = true)]
    [Symbol("cd/m^2")]
    public abstract class cd_m2 : IUnit
    {
    }

    public abstract class W : IUnit 
    {

    }

    [Symbol("W⋅m⁻²")]
    [Symbol("W/m2", Asci = true, Preferred = true)]
    [Symbol("W/m^2", Asci = true)]
    public abstract class W_m2 : IUnit
    {

    }

    [Symbol("W⋅sr⁻¹")]
    [Symbol("W/sr", Asci = true, Preferred = true)]
    public abstract class W_sr : IUnit
    {

    }
    [Symbol("W⋅m⁻²⋅sr⁻¹")]
    [Symbol("W/m2/sr", Asci = true, Preferred = true)]
    [Symbol("W/m^2/sr", Asci = true)]
    public abstract class W_m2_sr : IUnit
    {

    }

    [Symbol("W⋅nm⁻¹")]
    [Symbol("W·nm⁻¹", Asci = true)]
    [Symbol("W/nm", Asci = true, Preferred = true)]
    [Symbol("W/nm", Asci = true)]
    public abstract class W_nm : IUnit
    {

    }

    [Symbol("W⋅m⁻²⋅nm⁻¹")]
    [Symbol("W⋅m⁻²⋅nm⁻¹")]
    [Symbol("W·m⁻²·nm⁻¹", Asci = true)]
    [Symbol("W·m⁻²·nm⁻¹", Asci = true)]
    [Symbol("W/m2/nm", Asci = true, Preferred = true)]
    [Symbol("W/m^2/nm", Asci = true)]
    public abstract class W_m2_nm : IUnit
    {

    }

    /// <summary>
    /// Parse checks every spelling plus the name W_sr_nm and keeps the longest suffix, so both
    /// orders of sr and nm are recognized.
    /// </summary>
    [Symbol("W⋅nm⁻¹⋅sr⁻¹")]
    [Symbol("W⋅sr⁻¹⋅nm⁻¹")]
    [Symbol("W·sr−1·nm−1", Asci = true)]
    [Symbol("W·nm−1·sr−1", Asci = true)]
    [Symbol("W/nm/sr", Asci = true, Preferred = true)]
    [Symbol("W/sr/nm", Asci = true)]
    [Symbol("W/nm/sr", Asci = true)]
    [Symbol("W/(sr⋅nm)", Asci = false)]
    [Symbol("W/(sr·nm)", Asci = true)]
    [Symbol("W/(nm⋅sr)", Asci = false)]
    [Symbol("W/(nm·sr)", Asci = true)]
    public abstract class W_sr_nm : IUnit
    {

    }
}
