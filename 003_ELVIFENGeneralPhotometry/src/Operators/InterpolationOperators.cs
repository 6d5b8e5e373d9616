/*
 * Declares a class whose only member is a static log4net logger for its type.
 */
using ELVIFEN.Tools.Math.Interpolations;

namespace ELVIFEN.GeneralPhotometry.Operators
{
    public class InterpolationOperators
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
