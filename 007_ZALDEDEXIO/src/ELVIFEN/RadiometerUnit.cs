/*
 * Unit1600 device fixed to the Radiometer unit type.
 */
namespace ZALDEDEX.IO.ELVIFEN
{
    public class RadiometerUnit : Unit1600
    {
        public RadiometerUnit() : base(UnitType.Radiometer) { }
    }
}
