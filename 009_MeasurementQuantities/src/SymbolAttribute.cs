/*
 * Attaches symbol spellings to types, where repeated use adds alternatives; GetSymbol matches the
 * Asci flag against Format.UseAsciiSymbols to choose one for display.
 */
using System;
using System.Linq;

namespace ZALDEDEX.Quantities
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
    public class SymbolAttribute : Attribute
    {
        public string Symbol { get; private set; }
        public bool Asci { set; get; }
        public bool Html { get; set; }
        public bool Preferred { get; set; }
        public SymbolAttribute(string symbol)
        {
            Symbol = symbol;
        }
    }
}
