/*
 * Keeps one settings record per severity code for a namespace.
 */
namespace Tools.Windows.Logging.Namespace
{
    /// <summary>
    /// Per-severity settings of a namespace, indexed by (int)SeverityCode.
    /// </summary>
    public class Severity
    {
        public class SeverityKind
        {
            public bool enabled;
            public Handler handler;
            public bool stackDump;
        }

        public SeverityKind[] m_SeverityKind;

        public Severity()
        {
            m_SeverityKind = new SeverityKind[System.Enum.GetValues(typeof(SeverityCode)).Length];
            for (int i = 0; i < m_SeverityKind.Length; i++)
            {
                // Every slot gets an object, so a severity the XML omits stays present with
                // enabled false, no handler and no stack dump.
                m_SeverityKind[i] = new SeverityKind();
            }
        }
    }
}
