/*
 * Tests for the Windows tool library, each test on its own: console and log4net text shown in
 * their output boxes; a system-menu item's click raised through the form's window procedure;
 * Log4cs routing by namespace and severity; and WMI and thread hibernation reporting failure in
 * the test environment. The console and log tests change Console's global writers and restore them
 * in finally blocks, so that later code doesn't write into this test's controls or string writer.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using Tools.Windows.Components;
using Tools.Windows.Logging;
using Tools.Windows.SystemMenu;
using Tools.Windows.Win32;
using Tools.Windows.WindowsManagementInstrumentation;
using Xunit;

namespace Tools.Windows.Tests
{
    public class OutputAndSystemTests
    {
        [Fact]
        public void ConsoleAndLog4NetLinesShowInTheirBoxes()
        {
            // Both writers are saved because the console box takes over Console.Out and
            // Console.Error while it is shown.
            TextWriter oldOut = Console.Out, oldErr = Console.Error;
            try
            {
                var console = new ConsoleTextBoxOutput();
                var log = new Log4NetOutput();
                using (ControlsTests.Show(console, log))
                {
                    Console.Write("first ");
                    Console.WriteLine("line");
                    Console.Error.WriteLine("bad");
                    Console.Write("unfinished");
                    // Standard output and standard error land in the same box, but only complete
                    // lines show up, so the trailing "unfinished" must not appear yet.
                    Assert.Equal("first line\nbad\n", console.Text.Replace("\r", ""));

                    log4net.Config.BasicConfigurator.Configure();
                    LogManager.GetLogger(typeof(OutputAndSystemTests)).Error("disk full");
                    Assert.Contains("disk full", log.Text);
                    // The box must show the rendered message. If it showed the event object
                    // itself, the text would contain its type name instead.
                    Assert.DoesNotContain("LoggingEvent", log.Text);
                }
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldErr);
            }
        }

        [Fact]
        public void SysCommandWithItemIdRaisesItsClicked()
        {
            using (var form = new SysCommandForm())
            {
                form.Show();
                var manager = new SystemMenuManager(form, form);
                manager.AddSeparatorItem();
                TextItem item = manager.AddTextItem("About");
                int clicks = 0;
                item.Clicked += (s, e) => clicks++;
                MethodInfo wndProc = typeof(SysCommandForm).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
                // The message is built by hand with the item's ID as its wParam and fed straight
                // to the protected WndProc through reflection, so no real menu click is needed.
                var msg = Message.Create(form.Handle, 0x0112, (IntPtr)item.ID, IntPtr.Zero);
                wndProc.Invoke(form, new object[] { msg });
                Assert.Equal(1, clicks);
                Assert.Equal(2, item.ID);
            }
        }

        [Fact]
        public void Log4csRoutesBySeverityToFileAndConsole()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string logFile = Path.Combine(dir, "log4cs-test.log");
            File.Delete(logFile);
            // Under this config, errors from Tools.Windows.Tests go to the file without a stack
            // dump and info goes to the console. Debug has no entry, and the Quiet namespace is
            // disabled. The file is written before any logger is requested.
            File.WriteAllText(Path.Combine(dir, "Log4cs.xml"),
                "<Log4cs><handler name='console' method='ConsoleOutHandler'/>" +
                "<handler name='file' method='FileHandler' param='$(BaseDirectory)/log4cs-test.log'/>" +
                "<default handler='console'/>" +
                "<namespace name='Tools.Windows.Tests' enabled='true'>" +
                "<severity code='error' handler='file' stackdump='false'/><severity code='info' handler='console'/>" +
                "</namespace><namespace name='Tools.Windows.Tests.Quiet' enabled='false'/></Log4cs>");
            TextWriter oldOut = Console.Out;
            var captured = new StringWriter();
            Console.SetOut(captured);
            try
            {
                Log4cs.Logger logger = Log4cs.getLogger(typeof(OutputAndSystemTests));
                logger.error("disk {0} full", 3);
                logger.info("hello");
                logger.debug("not configured");
                Log4cs.getLogger(typeof(Quiet.Marker)).error("muted");
            }
            finally
            {
                Console.SetOut(oldOut);
            }
            Assert.Contains("Error  : ", File.ReadAllText(logFile));
            Assert.Contains("disk 3 full", File.ReadAllText(logFile));
            Assert.Contains("hello", captured.ToString());
            // Debug has no severity entry for the namespace, so its text must reach neither the
            // console nor the file.
            Assert.DoesNotContain("not configured", captured.ToString() + File.ReadAllText(logFile));
            Assert.DoesNotContain("muted", captured.ToString() + File.ReadAllText(logFile));
        }

        [Fact]
        public void WmiAndThreadHibernationReportFailureHere()
        {
            // The test expects no WMI here: the query fails with an exception naming the WMI
            // class, and Inhibit returns 0.
            var ex = Assert.Throws<WmiQueryException>(() => WmiInfos.ProcessorName.Value);
            Assert.Contains("Win32_Processor", ex.Message);
            Assert.Equal(0u, ThreadHibernation.Inhibit());
        }
    }
}

namespace Tools.Windows.Tests.Quiet
{
    /// <summary>
    /// An empty type whose only use is its namespace, which matches the disabled Quiet entry in the
    /// Log4cs config.
    /// </summary>
    public class Marker { }
}
