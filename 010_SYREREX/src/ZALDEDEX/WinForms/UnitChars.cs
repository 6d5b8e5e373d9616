namespace ZALDEDEX.WinForms
{
    public enum UnitChars
    {
        none,
        /// <summary>
        /// These are private-use Unicode code points, counted up one by one: cd = 0xE030, mcd_lx =
        /// 0xE031 and so on to mm = 0xE03A. Inserting a member shifts every member after it.
        /// </summary>
        cd = 0xE030,        //cd
        mcd_lx,             //mcd/lx
        lm,                 //lm
        degree,             //°
        degCelsius,         //°C
        percent,            //%
        lx,                 //lx
        luminance,          //cd/m²
        current,            //mA
        mm                  // mm
    }
}
