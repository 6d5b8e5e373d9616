namespace ZALDEDEX.Quantities
{
    /// <summary>
    /// Marker for the unit classes; a quantity's generic arguments name its units by these types.
    /// </summary>
    public interface IUnit
    {
    }
}
