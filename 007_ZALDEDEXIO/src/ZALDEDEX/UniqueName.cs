/*
 * Attribute that tags code with one name string, fixed when the attribute is applied.
 */
using System;
using ZALDEDEX.Quantities;
using System.Security.Permissions;

// Attributes
namespace ZALDEDEX {
    public class UniqueName : Attribute
    {
        public string Name { get; private set; }
        public UniqueName(string name)
        {
            // Stored as given, without any null or empty check.
            Name = name;
        }
    }
}
