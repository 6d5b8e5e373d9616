using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace Tools.Windows.WindowsManagementInstrumentation
{
    /// <summary>
    /// Represents a WMI query which is initlaized with a table and property
    /// and will return a result once Run() is called.
    /// </summary>
    public class WmiQuery
    {
        /// <summary>
        /// The table.
        /// </summary>
        public string Table { get; private set; }

        /// <summary>
        /// The property.
        /// </summary>
        public string Property { get; private set; }

        /// <summary>
        /// Gets the fully qualified path of the table and property.
        /// </summary>
        public string PropertyPath
        {
            get
            {
                return Table + "." + Property;
            }
        }

        /// <summary>
        /// The retrieved value.
        /// </summary>
        private object[] _results;

        /// <summary>
        /// Gets the result.
        /// </summary>
        public object[] Results
        {
            get
            {
                // This is null until Run succeeds. It returns the stored array itself, so changes
                // made by a caller show up in later reads.
                return _results;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WmiQuery"/> class.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="property">The property.</param>
        public WmiQuery(string table, string property)
        {
            Table = table;
            Property = property;
        }

        /// <summary>
        /// Runs the query.
        /// </summary>
        /// <exception cref="WmiQueryException">Thrown if the query fails due to managed exceptions.</exception>
        public void Run()
        {
            // Table and Property go into the WQL text verbatim, so they must be plain class and
            // property names. A bad name fails during Run.
            string query = string.Format("select {0} from {1}",
                Property, Table);

            try
            {
                using (var searcher = new ManagementObjectSearcher(query))
                {
                    // ToList forces the WMI enumeration inside the try, so errors raised while
                    // reading rows are wrapped as well.
                    List<ManagementBaseObject> result = searcher.Get().Cast<ManagementBaseObject>().ToList();
                    _results = result.Select(x => x[Property]).ToArray();

                    // An empty result counts as a failure. Because this throw is inside the try,
                    // it also surfaces as WmiQueryException.
                    if (_results.Length == 0)
                    {
                        throw new InvalidOperationException("No results found");
                    }
                }
            }
            catch (Exception ex)
            {
                // This clears the results so a failed run does not leave values from an earlier
                // successful run.
                _results = null;
                string msg = "Error while running query: " + query;
                throw new WmiQueryException(msg, ex);
            }
        }

        /// <summary>
        /// Gets a string that represents this instance.
        /// </summary>
        /// <returns>A <see cref="T:System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            return PropertyPath;
        }
    }
}
