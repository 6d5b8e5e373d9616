/*
 * Abstract IUnit unit type with no members that carries eleven Symbol spellings, some Asci-flagged
 * and some not.
 */
using ZALDEDEX.Quantities;
using log4net;

namespace ZALDEDEX.Quantities
{
    [Symbol("W⋅m⁻²⋅nm⁻¹⋅sr⁻¹")]
    [Symbol("W⋅m⁻²⋅sr⁻¹⋅nm⁻¹")]
    [Symbol("W⋅m−2·sr−1·nm−1")]
    [Symbol("W⋅m−2·nm−1·sr−1")]
    [Symbol("W/m2/nm/sr", Asci = true, Preferred = true)]
    [Symbol("W/m2/sr/nm", Asci = true)]
    [Symbol("W/m2/nm/sr", Asci = true)]
    [Symbol("W/m^2/(sr·nm)", Asci = true)]
    [Symbol("W/m^2/(nm·sr)", Asci = true)]
    [Symbol("W/m^2/(sr⋅nm)", Asci = false)]
    [Symbol("W/m^2/(nm⋅sr)", Asci = false)]    
    public abstract class SpectralRadiance2 : IUnit
    {
        protected SpectralRadiance2()
        { }
    }
}
