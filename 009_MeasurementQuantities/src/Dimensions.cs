/*
 * Declares an empty public class that carries no members or behavior.
 */
namespace ZALDEDEX.Quantities
{
    public class Dimensions
    {
    }
}
