using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Runtime.Serialization.Formatters.Binary;

namespace SYREREX.DataProcessor
{
    /// <summary>
    /// The two-way message channel between TTILMDJ1 and the data processor child process. Each
    /// value is one BinaryFormatter message. The parent creates two named pipes (anonymous-pipe
    /// handles are not inherited by a child under Mono) and passes their names to the child as
    /// --in=&lt;name&gt; --out=&lt;name&gt;; the child connects to them.
    /// </summary>
    public class AnonymousPipe
    {
        private readonly Stream _in;
        private readonly Stream _out;
        private readonly BinaryFormatter _formatter = new BinaryFormatter();

        /// <param name="parent">true: start the child exePath (args) and serve its pipes; false:
        /// connect to the pipes whose names the parent passed.</param>
        /// <param name="exePathOrInName">The child's exe (parent) or the --in pipe name (child).</param>
        /// <param name="argsOrOutName">Further arguments for the child (parent) or the --out pipe name (child).</param>
        public AnonymousPipe(bool parent, string exePathOrInName, string argsOrOutName)
        {
            if (parent)
            {
                string id = Guid.NewGuid().ToString("N");
                var toChild = new NamedPipeServerStream("dp_in_" + id, PipeDirection.Out);
                var fromChild = new NamedPipeServerStream("dp_out_" + id, PipeDirection.In);
                Process.Start(new ProcessStartInfo(exePathOrInName, $"--in=dp_in_{id} --out=dp_out_{id} {argsOrOutName}")
                {
                    UseShellExecute = false
                });
                toChild.WaitForConnection();
                fromChild.WaitForConnection();
                _out = toChild;
                _in = fromChild;
            }
            else
            {
                var fromParent = new NamedPipeClientStream(".", exePathOrInName, PipeDirection.In);
                var toParent = new NamedPipeClientStream(".", argsOrOutName, PipeDirection.Out);
                fromParent.Connect();
                toParent.Connect();
                _in = fromParent;
                _out = toParent;
            }
        }

        /// <summary>
        /// Sends one value as one message (an array arrives as one array).
        /// </summary>
        public bool Write<T>(T value)
        {
            return Write(new object[] { value });
        }

        /// <summary>
        /// Sends each element of the list as a message of its own.
        /// </summary>
        public bool Write(List<object> values)
        {
            return Write(values.ToArray());
        }

        /// <summary>
        /// Sends each value as a message of its own; false when the pipe is broken.
        /// </summary>
        public bool Write(params object[] values)
        {
            try
            {
                foreach (object value in values)
                {
                    // BinaryFormatter can't write a null graph: null travels as DBNull.Value.
                    _formatter.Serialize(_out, value ?? DBNull.Value);
                }
                _out.Flush();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the next message (null for a null value); throws a SerializationException at the end of the stream.
        /// </summary>
        public object Read()
        {
            object value = _formatter.Deserialize(_in);
            return value is DBNull ? null : value;
        }

        /// <summary>
        /// Reads the next message as T; false (and default(T)) when it can't be read or isn't a T.
        /// </summary>
        public bool Read<T>(out T value)
        {
            try
            {
                value = (T)Read();
                return true;
            }
            catch (Exception)
            {
                value = default(T);
                return false;
            }
        }

        public bool Read<T1, T2>(out T1 value1, out T2 value2)
        {
            return Read(out value1) & Read(out value2);
        }

        public bool Read<T1, T2, T3>(out T1 value1, out T2 value2, out T3 value3)
        {
            return Read(out value1) & Read(out value2) & Read(out value3);
        }

        public bool Read<T1, T2, T3, T4>(out T1 value1, out T2 value2, out T3 value3, out T4 value4)
        {
            return Read(out value1) & Read(out value2) & Read(out value3) & Read(out value4);
        }
    }
}
