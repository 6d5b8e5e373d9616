/*
 * Provides a command-line tool with two commands, registered through AddCommand in the static
 * constructor. Main calls Program.Initialize and, if it returns zero, Action runs. The OptionSet
 * callbacks write static fields that the command methods then read. AOTYPELIBS lists registered
 * type libraries for a version and can delete the Interface and CLSID entries that point to each
 * one. It then deletes the type library key itself. TEST times a count of matching lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using Microsoft.Win32;
using Mono.Options;

using ZALDEDEX;
using SYREREX;

namespace LMTAOCLI
{
  class LMTAOCLI : Program
  {
    #region AOTYPELIBS
    /* ------------------------------------------------------------------------
     * AOTYPELIBS
     * ------------------------------------------------------------------------
     */
    static bool oDelete = false;
    static string oAOVersion = "1.2";
    /// <summary>
    /// With Mono.Options, "delete" is a flag: its value is non-null when given and null for
    /// "delete-". "aoversion=" requires a value. The help text keeps the default "1.2" from when
    /// the set is built.
    /// </summary>
    private static readonly OptionSet AOTypeLibOptions = new OptionSet
    {
      {"delete", "Delete all SYREREX TypeLibs", v => oDelete = (v != null) },
      {"aoversion=", "SYREREX Version (default " + oAOVersion + ")", v => oAOVersion = v },
    };

    private static void TypeLibInfo()
    {
      Console.Write("Checking for typelibs ...");
      List<RegistryKey> typelibs = SYREREX.AOBase.GetRegisteredTypeLibs(oAOVersion);
      // The three backspaces move back over the "..." already printed, so the line reads "Checking
      // for typelibs - found N".
      Console.WriteLine($"\b\b\b- found {typelibs.Count}");
      // Listing runs for any user, but deletion requires the process to run as an administrator.
      if (oDelete && !new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))
      { 
        Console.WriteLine("delete not allowed - please run as Administrator !");
        return;
      }
      // Uses the 32-bit view of HKEY_CLASSES_ROOT, where Interface, CLSID and TypeLib are
      // searched.
      RegistryKey keyRoot = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32);
      foreach (RegistryKey key in typelibs)
      {
        // Takes the last segment of the key's full name, e.g. "HKEY_CLASSES_ROOT\TypeLib\X" gives
        // "X".
        string filename = key.Name.Substring(key.Name.LastIndexOf('\\') + 1);
        // Prints the default value of "<version>\0\win32". If that subkey is missing, an empty
        // value is printed.
        Console.WriteLine($"[{filename}] {key.OpenSubKey(oAOVersion + "\\0\\" + "win32")?.GetValue(null)}");
        // Counts failures for this type library. Any failure keeps its TypeLib key from being
        // deleted.
        int errors = 0;
        foreach (string type in new string[] {"Interface","CLSID"})
        {
          // Opened writable only in delete mode, which deleting the child entries needs.
          RegistryKey typekey = keyRoot.OpenSubKey(type, oDelete);
          // A registry without this class key (Mono's file registry starts empty) has nothing to match.
          if (typekey is null) continue;
          foreach (string subName in keyRoot.OpenSubKey(type, oDelete).GetSubKeyNames())
          {
            RegistryKey subkey = typekey.OpenSubKey(subName);
            try
            {
              // Entries without a TypeLib subkey or without a default value there cannot match.
              if (subkey?.OpenSubKey("TypeLib") is null || subkey.OpenSubKey("TypeLib")?.GetValue(null) is null) continue;
              // The match ignores case on both sides.
              if (subkey.OpenSubKey("TypeLib").GetValue(null).ToString().ToUpper() == filename.ToUpper())
              {
                Console.Write($"{subkey}\\{subkey.GetValue(null)}");
                if (oDelete)
                {
                  try
                  {
                    typekey.DeleteSubKeyTree(subName);
                    Console.Write(" - deleted.");
                  }
                  catch (Exception ex)
                  {
                    Console.Write($" - {ex.GetType()}: {ex.Message}");
                    errors++;
                  }
                }
                Console.WriteLine();
              }
            }
            catch (Exception ex)
            {
              // A read error also counts, so it blocks the final TypeLib deletion.
              Console.WriteLine($"*** {ex.GetType()}: {ex.Message}");
              errors++;
            }
          }
        }
        // The TypeLib key is removed only after every matching entry was handled without an
        // exception.
        if (oDelete && errors == 0)
        {
          Console.Write("Deleting TypeLib " + filename);
          try
          {
            keyRoot.OpenSubKey("TypeLib", true).DeleteSubKeyTree(filename);
            Console.WriteLine(" - done");
          }
          catch (Exception ex)
          {
            Console.WriteLine($" - {ex.GetType()}: {ex.Message}");
          }
        }
      }
    }
    #endregion AOTYPELIBS
    #region TEST
    static string htText = String.Empty;
    static string htFile = String.Empty;
    private static readonly OptionSet HauxTestOptions = new OptionSet
    {
      { "file=", "file to search", v => htFile = v },
      { "text=", "text to search", v => htText = v },
    };
    private static void HauxTest()
    {
      SYREREXSystem h = new SYREREXSystem();
      var stopWatch = new Stopwatch();
      stopWatch.Start();
      // The timing covers only the count call, not the construction of the object.
      int n = h.GetNumberOfMatchingLines(htFile, htText);
      stopWatch.Stop();
      Console.WriteLine($"count={n}, elapsed time:{stopWatch.ElapsedMilliseconds}ms");
    }
    #endregion TEST

    /// <summary>
    /// Main method
    /// </summary>
    public static new int Main(string[] args)
    {
      // A nonzero result ends the run before any command executes.
      int rc = Program.Initialize(args, null);
      if (rc != 0)
      {
        return rc;
      }
      Action();
      return 0;
    }
    //----------------------------------------------------------------------------------
    static LMTAOCLI()
    {
      // The static constructor runs before Main starts, so both commands are registered before
      // Initialize runs.
      AddCommand("AOTYPELIBS", "List all SYREREX TypeLibs and (optional) delete them", TypeLibInfo, AOTypeLibOptions);
      AddCommand("TEST", "Haux Spielerein", HauxTest, HauxTestOptions);
    }
  }
}
