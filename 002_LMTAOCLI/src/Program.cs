using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Mono.Options;

namespace ZALDEDEX
{
  /// <summary>
  /// Base of a command-line program: the derived class registers its commands with AddCommand;
  /// the first free argument names the command (case-insensitive), the rest goes to that
  /// command's options; -h, -? or --help lists the commands.
  /// </summary>
  class Program
  {
    class Command
    {
      public string Name;
      public string Description;
      public Action Run;
      public OptionSet Options;
    }

    static readonly List<Command> Commands = new List<Command>();
    static Command selected;
    static bool oHelp;

    protected static void AddCommand(string name, string description, Action run, OptionSet options)
    {
      Commands.Add(new Command { Name = name, Description = description, Run = run, Options = options ?? new OptionSet() });
    }

    /// <summary>
    /// Parses the arguments: globalOptions (may be null) are the options valid before any command.
    /// Returns 0 when a command is chosen and its options parsed; otherwise the help or error text
    /// is written and a non-zero code returned.
    /// </summary>
    protected static int Initialize(string[] args, OptionSet globalOptions)
    {
      selected = null;
      List<string> rest;
      try
      {
        rest = new OptionSet { { "h|?|help", "Show this help", v => oHelp = (v != null) } }.Parse(args);
        if (globalOptions != null)
          rest = globalOptions.Parse(rest);
      }
      catch (OptionException e)
      {
        Console.Error.WriteLine(e.Message);
        return 2;
      }
      if (oHelp || rest.Count == 0)
      {
        Help(Console.Out, globalOptions);
        return 1;
      }
      selected = Commands.FirstOrDefault(c => string.Equals(c.Name, rest[0], StringComparison.OrdinalIgnoreCase));
      if (selected == null)
      {
        Console.Error.WriteLine($"Unknown command \"{rest[0]}\" - use -h to list the commands");
        return 3;
      }
      try
      {
        var unknown = selected.Options.Parse(rest.Skip(1));
        if (unknown.Count > 0)
        {
          Console.Error.WriteLine($"Invalid options/parameters for {selected.Name}: {string.Join(" ", unknown)}");
          selected = null;
          return 4;
        }
      }
      catch (OptionException e)
      {
        Console.Error.WriteLine($"{selected.Name}: {e.Message}");
        selected = null;
        return 4;
      }
      return 0;
    }

    static void Help(TextWriter w, OptionSet globalOptions)
    {
      var asm = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
      w.WriteLine($"Usage: {Path.GetFileName(asm.Location)} [-h] COMMAND [Options]");
      globalOptions?.WriteOptionDescriptions(w);
      w.WriteLine();
      w.WriteLine("Commands:");
      foreach (var c in Commands)
      {
        w.WriteLine($"  {c.Name} - {c.Description}");
        c.Options.WriteOptionDescriptions(w);
      }
    }

    /// <summary>
    /// Runs the command chosen by Initialize.
    /// </summary>
    protected static void Action()
    {
      selected?.Run();
    }

    public static int Main(string[] args)
    {
      int rc = Initialize(args, null);
      if (rc != 0)
        return rc;
      Action();
      return 0;
    }
  }
}
