/*
 * Lists when a sign is drawn: never, only for negative values, or always.
 */
namespace ZALDEDEX.WinForms
{
    public enum SignDrawing
    {
        /// <summary>
        /// Never is -1, so OnlyNegative is 0 and Always is 1.
        /// </summary>
        Never = -1,
        OnlyNegative,
        Always
    }
}
