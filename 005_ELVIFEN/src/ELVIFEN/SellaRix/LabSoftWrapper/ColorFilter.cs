/*
 * Pairs an integer position with a name; the parameterless constructor leaves position 0 and name
 * "VL".
 */
namespace ELVIFEN.SellaRix.LabSoftWrapper
{
    public class ColorFilter
    {
        public int Position;
        public string Name = "VL";

        public ColorFilter()
        {
        }

        public ColorFilter(int position, string name)
        {
            Position = position;
            Name = name;
        }

        public override string ToString()
        {
            // Formats position then name, e.g. 3 and "Red" give "3: Red".
            return Position.ToString() + ": " + Name;
        }
    }
}
