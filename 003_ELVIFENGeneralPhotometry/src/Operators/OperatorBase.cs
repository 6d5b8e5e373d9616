/*
 * Base for operator classes, giving them one shared log4net logger and a static multithreading
 * switch.
 */
using System.Reflection;
using log4net;
using MathNet.Spatial.Euclidean;

namespace ELVIFEN.GeneralPhotometry.Operators
{
    public abstract class OperatorBase
    {
        protected OperatorBase()
        {

        }
        public static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public static bool MultiThreading = true;
    }
}
