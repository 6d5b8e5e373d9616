using System.IO;
using System.Text;

namespace Tools.General
{
    /// <summary>
    /// Passes every write on to the inner writer and raises NewLineEvent once for each line that is
    /// completed (by "\n"; a "\r" before it is dropped).
    /// </summary>
    public class LineWriter : TextWriter
    {
        public delegate void NewLineDelegate(string line);

        public event NewLineDelegate NewLineEvent;

        private readonly TextWriter m_Inner;
        private readonly StringBuilder m_Line = new StringBuilder();

        public LineWriter(TextWriter inner)
        {
            m_Inner = inner;
        }

        public override Encoding Encoding
        {
            get { return m_Inner.Encoding; }
        }

        public override void Write(char value)
        {
            m_Inner.Write(value);
            string line = null;
            lock (m_Line)
            {
                if (value == '\n')
                {
                    line = m_Line.ToString().TrimEnd('\r');
                    m_Line.Clear();
                }
                else
                {
                    m_Line.Append(value);
                }
            }
            if (line != null)
            {
                NewLineEvent?.Invoke(line);
            }
        }

        public override void Flush()
        {
            m_Inner.Flush();
        }
    }
}
