/*
 * Provides a logging front end for a Windows Forms program. A single Log4cs instance is created on
 * first use; it fills a table of filename macros and reads namespace settings from XML into a root
 * node. getLogger looks up the settings for a type and returns one of three providers: a silent
 * one, a severity-filtered one, or a full one that sends everything to the root's default handler.
 * Each Logger front method passes a message and a frame count to the protected log method, which
 * works out the calling method and gives a LogEventArgs to a handler. The handlers format a line
 * for the console, a message box or a file; the file handler expands $(Name) macros in the path
 * through the singleton.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Tools.Windows.Logging.Namespace;

namespace Tools.Windows.Logging
{
    public class Log4cs
    {
	    /// <summary>
	    /// Signature for a log callback; the static handlers below take an extra string parameter
	    /// and do not match it.
	    /// </summary>
	    public delegate void LogEventHandler(object sender, LogEventArgs args);

	    /// <summary>
	    /// Lock held by FileHandler around each append, so appends from threads in this process do
	    /// not interleave.
	    /// </summary>
	    protected static object SyncObject = new object();
	    private static Log4cs m_Logger;
	    protected InternalLogProvider m_InternalLogProvider;
	    /// <summary>
	    /// The null and full providers are static and shared by every logger handed out; the
	    /// constructor assigns them.
	    /// </summary>
	    protected static NullLogProvider m_nullLogProvider;
	    protected static FullLogProvider m_fullLogProvider;

	    /// <summary>
	    /// Maps the lowercase names "error", "success", "warning", "info", "fatal" and "debug" to
	    /// their SeverityCode values; filled in the constructor.
	    /// </summary>
	    internal static Hashtable m_SeverityCodes;
	    private Hashtable m_FilenameMacros;
	    protected NamespaceRoot m_RootNode;

	    // file macros are formated as $(CATEGORY) where
	    // CATEGORY is the name of the macro.

	    public string createFilename(string candidate)
	    {
		    var sb = new StringBuilder(255);
		    try
		    {
			    // Group 1 captures the macro name between "$(" and ")"; any extra '$' signs before
			    // the "$(" are part of the match but are still copied to the output by the
			    // Substring below.
			    var re = new Regex(@"[\$]*\$\(([^\)]*)\)");
			    var matches = re.Matches(candidate);
			    int lastpos = 0;
			    foreach(Match m in matches)
			    {
				    Group cls = m.Groups[1];
				    // Copies the literal text from the end of the previous macro up to the "$("
				    // (two characters before the name). For "$(BaseDirectory)Log\\a.log", the name
				    // starts at index 2, so this copies Substring(0, 0).
				    sb.Append(candidate.Substring(lastpos, cls.Index - lastpos - 2));
				    // A macro name that is not in the table expands to nothing.
				    var ba = m_FilenameMacros[cls.ToString()] as string;
				    if(ba != null)
				    {
					    sb.Append(ba);
				    }
				    // Moves past the closing ')'. In the example, 2 + 13 + 1 = 16, so the tail
				    // "Log\\a.log" is appended after the loop.
				    lastpos = cls.Index + cls.Length + 1;
			    }

			    sb.Append(candidate.Substring(lastpos, candidate.Length - lastpos));
		    }
		    catch(Exception ex)
		    {
			    // Any failure is logged through the internal provider, which goes straight to the
			    // console, and an empty path is returned.
			    m_InternalLogProvider.error(ex);
			    return "";
		    }
		    return sb.ToString();
	    }

	    public class LogEventArgs : EventArgs
	    {
            /// <summary>
            /// Time and program name are captured when the args object is created, not when a
            /// handler writes it.
            /// </summary>
            public DateTime LogTime = DateTime.Now;
		    public SeverityCode Severity;
            public string ProgramName = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
            public string ClassName;
            public string MethodName;
            public string Message;
            public string StackDump;

		    public LogEventArgs(SeverityCode Severity, string ClassName, string MethodName, string Message, string StackDump)
		    {
			    this.Severity = Severity;
			    this.ClassName = ClassName;
			    this.MethodName = MethodName;
			    this.Message = Message;
			    this.StackDump = StackDump;
		    }
	    }

	    // The default logger does absolutly nothing. This is the 'escape hatch'
	    // for debug info, in case of a runtime exception. In general the logger
	    // should never throw an exception.

	    public class Logger
	    {
		    #region create_log_methods

		    public Logger()
		    {
		    }

		    /// <summary>
		    /// Base implementation discards the message and returns this, so NullLogProvider logs
		    /// nothing. skipFrames counts frames from inside the override: 0 is log, 1 is the
		    /// public wrapper such as info, and 2 is the code that called the wrapper.
		    /// </summary>
		    protected virtual Logger log(MethodBase target, int skipFrames, SeverityCode severity, string arg, string stackDump)
		    {
			    return this;
		    }

            public virtual Logger log(string arg)
            {
                return log(null, 2, SeverityCode.Info, arg, null);
            }

            public virtual Logger info(string arg)
            {
                return log(null, 2, SeverityCode.Info, arg, null);
            }

            public virtual Logger success(string arg)
            {
                return log(null, 2, SeverityCode.Success, arg, null);
            }

            public virtual Logger warning(string arg)
            {
                return log(null, 2, SeverityCode.Warning, arg, null);
            }

            public virtual Logger error(string arg)
            {
                return log(null, 2, SeverityCode.Error, arg, null);
            }

            public virtual Logger fatal(string arg)
            {
                return log(null, 2, SeverityCode.Fatal, arg, null);
            }

            public virtual Logger debug(string arg)
            {
                return log(null, 2, SeverityCode.Debug, arg, null);
            }

		    public virtual Logger log(string format, params object[] args)
		    {
			    try
			    {
				    // If the format string does not match the arguments, for example info("{1}",
				    // "a"), string.Format throws and the exception type and text are logged at
				    // Error in place of the message.
				    return log(null, 2, SeverityCode.Info, string.Format(format, args), null);
			    }
			    catch(Exception ex)
			    {
				    return log(null, 2, SeverityCode.Error, ex.GetType().Name + " -- " + ex.Message, null);
			    }
		    }

            public virtual Logger info(string format, params object[] args)
            {
                try
                {
                    return log(null, 2, SeverityCode.Info, string.Format(format, args), null);
                }
                catch (Exception ex)
                {
                    return log(null, 2, SeverityCode.Error, ex.GetType().Name + " -- " + ex.Message, null);
                }
            }

            public virtual Logger success(string format, params object[] args)
            {
                try
                {
                    return log(null, 2, SeverityCode.Success, string.Format(format, args), null);
                }
                catch (Exception ex)
                {
                    return log(null, 2, SeverityCode.Error, ex.GetType().Name + " -- " + ex.Message, null);
                }
            }

            public virtual Logger warning(string format, params object[] args)
            {
                try
                {
                    return log(null, 2, SeverityCode.Warning, string.Format(format, args), null);
                }
                catch (Exception ex)
                {
                    return log(null, 2, SeverityCode.Error, ex.GetType().Name + " -- " + ex.Message, null);
                }
            }

            public virtual Logger error(string format, params object[] args)
            {
                try
                {
                    return log(null, 2, SeverityCode.Error, string.Format(format, args), null);
                }
                catch (Exception ex)
                {
                    return log(null, 2, SeverityCode.Error, ex.GetType().Name + " -- " + ex.Message, null);
                }
            }

            public virtual Logger fatal(string format, params object[] args)
            {
                try
                {
                    return log(null, 2, SeverityCode.Fatal, string.Format(format, args), null);
                }
                catch (Exception ex)
                {
                    return log(null, 2, SeverityCode.Error, ex.GetType().Name + " -- " + ex.Message, null);
                }
            }

            public virtual Logger debug(string format, params object[] args)
            {
                try
                {
                    return log(null, 2, SeverityCode.Debug, string.Format(format, args), null);
                }
                catch (Exception ex)
                {
                    return log(null, 2, SeverityCode.Error, ex.GetType().Name + " -- " + ex.Message, null);
                }
            }

		    /// <summary>
		    /// The exception overloads use the method that threw (TargetSite) as the source; a null
		    /// TargetSite falls back to the stack frame. info and success record these at Warning
		    /// with no stack dump, and the other four pass the stack trace.
		    /// </summary>
		    public virtual Logger info(System.Exception ex)
		    {
			    return log(ex.TargetSite, 2, SeverityCode.Warning, ex.GetType().Name + " -- " + ex.Message, null);
		    }

            public virtual Logger success(System.Exception ex)
            {
                return log(ex.TargetSite, 2, SeverityCode.Warning, ex.GetType().Name + " -- " + ex.Message, null);
            }

            public virtual Logger warning(System.Exception ex)
            {
                return log(ex.TargetSite, 2, SeverityCode.Warning, ex.GetType().Name + " -- " + ex.Message, ex.StackTrace);
            }

            public virtual Logger error(System.Exception ex)
            {
                return log(ex.TargetSite, 2, SeverityCode.Error, ex.GetType().Name + " -- " + ex.Message, ex.StackTrace);
            }

            public virtual Logger fatal(System.Exception ex)
            {
                return log(ex.TargetSite, 2, SeverityCode.Fatal, ex.GetType().Name + " -- " + ex.Message, ex.StackTrace);
            }

            public virtual Logger debug(System.Exception ex)
            {
                return log(ex.TargetSite, 2, SeverityCode.Debug, ex.GetType().Name + " -- " + ex.Message, ex.StackTrace);
            }

		    #endregion

		    /// <summary>
		    /// The extra 1 skips calledBy's own frame. Through calledBy(), the frames are
		    /// calledBy(int), calledBy(), the method that called calledBy(), and that method's
		    /// caller, which is the one named.
		    /// </summary>
		    public string calledBy(int skipFrames)
		    {
			    StackFrame sf = new StackFrame(skipFrames + 1);
			    MethodBase mb = sf.GetMethod();
			    Type t = mb.DeclaringType;
			    return t.FullName + " : " + mb.Name;
		    }

		    public string calledBy()
		    {
			    return calledBy(2);
		    }
	    }

	    public class NullLogProvider : Logger
	    {
	    }

	    public class FullLogProvider : Logger
	    {
		    /// <summary>
		    /// Sends every severity to the root node's default handler with the stack dump
		    /// attached, and applies no filtering. It does nothing when there is no root node or no
		    /// default handler.
		    /// </summary>
		    protected override Logger log(MethodBase target, int skipFrames, SeverityCode severity, string arg, string stackDump)
		    {
			    MethodBase mi;
			    if(target != null)
				    mi = target;
			    else
			    {
				    StackFrame sf = new StackFrame(skipFrames);
				    mi = sf.GetMethod();
			    }

			    string cls = mi.DeclaringType.FullName;
			    string mth = mi.Name;
			    // Goes through getExemplar, so this provider must not be used before the singleton
			    // has been assigned.
			    NamespaceRoot rt = getExemplar().m_RootNode;
			    if(rt != null)
			    {
				    Handler hndlr = rt.m_DefaultHandler;
				    if(hndlr != null)
					    hndlr.Invoke(mi, new LogEventArgs(severity, cls, mth, arg, stackDump));
			    }
			    return this;
		    }
	    }

	    protected class InternalLogProvider : Logger
	    {
		    /// <summary>
		    /// Writes directly to standard output without the singleton or configuration, so the
		    /// constructor can use it while m_Logger is still null.
		    /// </summary>
		    protected override Logger log(MethodBase target, int skipFrames, SeverityCode severity, string arg, string stackDump)
		    {
			    MethodBase mi;
			    if(target != null)
				    mi = target;
			    else
			    {
				    StackFrame sf = new StackFrame(skipFrames);
				    mi = sf.GetMethod();
			    }

			    string cls = mi.DeclaringType.FullName;
			    string mth = mi.Name;
			    ConsoleOutHandler(this, new LogEventArgs(severity, cls, mth, arg, stackDump), null);
			    return this;
		    }
	    }

	    public class SimpleLogProvider : Logger
	    {
		    private Severity m_Severity;
		    public SimpleLogProvider(Severity Sv)
		    {
			    m_Severity = Sv;
		    }

		    /// <summary>
		    /// Logs only if the configured entry for this severity is enabled and has an enabled
		    /// handler. The SeverityCode value is used as an index into m_SeverityKind, so that
		    /// array must hold an entry for each code. The stack dump is passed only when that
		    /// entry asks for it.
		    /// </summary>
		    protected override Logger log(MethodBase target, int skipFrames, SeverityCode severity, string arg, string stackDump)
		    {
			    if(m_Severity != null && m_Severity.m_SeverityKind[(int)severity].enabled)
			    {
				    Handler hndlr = m_Severity.m_SeverityKind[(int)severity].handler;
				    if(hndlr != null && hndlr.Enabled)
				    {
					    MethodBase mi;
					    if(target != null)
						    mi = target;
					    else
					    {
						    // Caller lookup is done only after the filters pass, so suppressed
						    // messages do not pay for the stack walk.
						    StackFrame sf = new StackFrame(skipFrames);
						    mi = sf.GetMethod();
					    }

					    string cls = mi.DeclaringType.FullName;
					    string mth = mi.Name;
					    if(m_Severity.m_SeverityKind[(int)severity].stackDump)
						    hndlr.Invoke(mi, new LogEventArgs(severity, cls, mth, arg, stackDump));
					    else
						    hndlr.Invoke(mi, new LogEventArgs(severity, cls, mth, arg, null));
				    }
			    }
			    return this;
		    }
	    }

	    #region Log_Event_Handlers

	    #region Console_Handlers

	    public static void ConsoleOutHandler(object sender, LogEventArgs args, string param)
	    {
		    StringBuilder sb = new StringBuilder(128);
		    // Produces lines such as "Info   : Prog [Ns.Class : Method] text"; PadRight(7) pads
		    // names to the length of "Warning" so the colons line up.
		    sb.Append(args.Severity.ToString().PadRight(7)).Append(": ").Append(args.ProgramName)
			    .Append(" [").Append(args.ClassName).Append(" : ").Append(args.MethodName)
			    .Append("] ").Append(args.Message);
		    if(args.StackDump != null)
			    sb.Append('\n').Append(args.StackDump);
		    Console.Out.WriteLine(sb.ToString());
	    }

	    public static void ConsoleErrorHandler(object sender, LogEventArgs args, string param)
	    {
		    StringBuilder sb = new StringBuilder(128);
		    sb.Append(args.Severity.ToString().PadRight(7)).Append(": ").Append(args.ProgramName)
			    .Append(" [").Append(args.ClassName).Append(" : ").Append(args.MethodName)
			    .Append("] ").Append(args.Message);
		    if(args.StackDump != null)
			    sb.Append('\n').Append(args.StackDump);
		    Console.Error.WriteLine(sb.ToString());
	    }

	    #endregion
	
	    public static void Messagebox(object sender, LogEventArgs args, string param)
	    {
		    StringBuilder sb = new StringBuilder(128);
		    sb.Append(args.Severity.ToString()).Append(": ").Append(args.ProgramName)
			    .Append(" [").Append(args.ClassName).Append(" : ").Append(args.MethodName)
			    .Append("] ");
		    // Message boxes with a stack dump use the Stop icon; those without one use the Warning
		    // icon. The header text becomes the caption.
		    if(args.StackDump == null)
			    MessageBox.Show(args.Message, sb.ToString(), MessageBoxButtons.OK,
				    MessageBoxIcon.Warning);
		    else
			    MessageBox.Show(args.Message + "\n" + args.StackDump, sb.ToString(), MessageBoxButtons.OK,
				    MessageBoxIcon.Stop);
	    }

	    public static void FileHandler(object sender, LogEventArgs args, string filename)
	    {
		    StringBuilder sb = new StringBuilder(128);
		    sb.Append(args.Severity.ToString().PadRight(7)).Append(": ").Append(args.ProgramName)
			    .Append(" [").Append(args.ClassName).Append(" : ").Append(args.MethodName)
			    .Append("] ").Append(args.Message);
		    if(args.StackDump != null)
			    sb.Append('\n').Append(args.StackDump);
		    // The path is expanded on each write through the singleton. The Date macro was
		    // computed once in the constructor, so the file does not change at midnight within one
		    // run.
		    lock(SyncObject)
			    File.AppendAllText(getExemplar().createFilename(filename), sb.ToString() + Environment.NewLine);
	    }

	    #endregion

	    private void AssemblyLoadHandler(object sender, AssemblyLoadEventArgs args)
	    {
		    // Records each loaded assembly's full name at Info through the console-only internal
		    // provider.
		    m_InternalLogProvider.info("ASSEMBLY LOADED: " + args.LoadedAssembly.FullName);
	    }

	    protected Log4cs()
	    {
		    // Must be created first: createFilename reports errors through it later in this
		    // constructor.
		    m_InternalLogProvider = new InternalLogProvider();

		    // create providers
		    m_nullLogProvider = new NullLogProvider();
		    // Assigning these static fields here means they exist only after the first Log4cs has
		    // been constructed; getExemplar makes sure that happens before getLogger uses them.
		    m_fullLogProvider = new FullLogProvider();

		    m_SeverityCodes = new Hashtable();
		    m_SeverityCodes.Add("error", SeverityCode.Error);
		    m_SeverityCodes.Add("success", SeverityCode.Success);
		    m_SeverityCodes.Add("warning", SeverityCode.Warning);
		    m_SeverityCodes.Add("info", SeverityCode.Info);
		    m_SeverityCodes.Add("fatal", SeverityCode.Fatal);
		    m_SeverityCodes.Add("debug", SeverityCode.Debug);

		    // Macro values are taken once, at construction, and stay fixed for the life of the
		    // singleton.
		    m_FilenameMacros = new Hashtable();
		    m_FilenameMacros.Add("MachineName", Environment.MachineName);
		    m_FilenameMacros.Add("StartupPath", Application.StartupPath);
		    m_FilenameMacros.Add("CompanyName", Application.CompanyName);
		    m_FilenameMacros.Add("ProductName", Application.ProductName);
		    m_FilenameMacros.Add("ProductVersion", Application.ProductVersion);
		    m_FilenameMacros.Add("Culture", Application.CurrentCulture.ToString());
		    m_FilenameMacros.Add("Date", DateTime.Now.ToLongDateString());
		    m_FilenameMacros.Add("CurrentDomain", AppDomain.CurrentDomain.FriendlyName);
		    m_FilenameMacros.Add("BaseDirectory", AppDomain.CurrentDomain.BaseDirectory);

		    // Expands the default error log path, the base directory followed by the domain name
		    // and "Log\\<long date>\\error.log", and reports it on the console.
		    string f = createFilename("$(BaseDirectory)$(CurrentDomain)Log\\$(Date)\\error.log");
		    if(f != null)
			    m_InternalLogProvider.info("Logging to : {0}", f);

		    // Loads the namespace configuration last, using the runtime type name; a null result
		    // makes every logger a FullLogProvider.
		    m_RootNode = Tools.Windows.Logging.XmlParser.ReadXMLInitFiles(GetType().Name);
	    }

	    /// <summary>
	    /// No configuration entry gives the shared full provider, an entry marked disabled gives
	    /// the shared null provider, and any other entry gives a new SimpleLogProvider for its
	    /// severity settings.
	    /// </summary>
	    private Logger createLogger(NamespaceAttributes Sv)
	    {
		    if(Sv != null)
		    {
			    if(Sv.enabled == Logic.False)
			    {
				    return (Logger)m_nullLogProvider;
			    }
			    return new SimpleLogProvider(Sv.severity);
		    }
		    return (Logger)m_fullLogProvider;
	    }

	    public static Logger getLogger(Type t)
	    {
		    Log4cs log4cs = getExemplar();
		    NamespaceRoot nr = log4cs.m_RootNode;
		    NamespaceAttributes Sv;
		    // Looks up the type's full name in the namespace tree; the matching rules belong to
		    // findSeverity.
		    if(nr != null)
			    Sv = nr.findSeverity(t.FullName);
		    else
			    Sv = null;
		    return log4cs.createLogger(Sv);
	    }

	    public static Logger getLogger()
	    {
		    // Frame 1 is the method that called getLogger(), so the logger is chosen by that
		    // method's declaring type.
		    StackFrame sf = new StackFrame(1);

		    return getLogger(sf.GetMethod().DeclaringType);
	    }

	    public static Log4cs getExemplar()
	    {
		    // Double-checked creation: the unlocked test skips the lock once the instance exists,
		    // and the second test inside the lock stops a thread that waited from building a
		    // second instance.
		    if(m_Logger == null)
		    {
			    lock(typeof(Log4cs))
			    {
				    if(m_Logger == null)
				    {
					    m_Logger = new Log4cs();
				    }
			    }
		    }

		    return m_Logger;
	    }
    }
}
