/*
 * Holds process-wide display settings that Quantity.ToString reads, and turns unit types into
 * symbol text taken from their SymbolAttribute entries, falling back to the type name. GetSymbol
 * picks one symbol for output, while GetSymbols lists every candidate for Parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ZALDEDEX.Quantities
{
    public static class Format
    {
        public static Boolean UseAsciiSymbols { get; set; } = false;
        public static Boolean UseBrackets { get; set; } = false;
        public static String Separator { get; set; } = " ";
        public static int SymbolWidth { get; set; } = 1;


        public static string GetSymbol(Type unit)
        {
            var symbol = unit.Name;
            foreach (var attribute in unit.GetCustomAttributes(typeof(SymbolAttribute), false))
            {
                symbol = ((SymbolAttribute)attribute).Symbol;
                // The first attribute whose Asci flag equals UseAsciiSymbols wins; if none
                // matches, the last one examined is kept.
                if (UseAsciiSymbols == (((SymbolAttribute)attribute).Asci))
                    break;
            }
            return symbol;
        }

        public static string[] GetSymbols(Type unit)
        {
            var symbols = new List<String>();
            symbols.Add(unit.Name);
            foreach (var attribute in unit.GetCustomAttributes(typeof(SymbolAttribute), false))
            {
                symbols.Add(((SymbolAttribute)attribute).Symbol);
            }
            return symbols.ToArray();
        }
    }
}
