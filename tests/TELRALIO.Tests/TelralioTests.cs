/*
 * Checks the TELRALIO entry points. The AOSystem version matches the assembly's, and LoggerSetup
 * loads a log4net configuration file through which a logger from LoggerCreate writes. IOSystem
 * lists adapter types and builds devices by name. The scripting sample objects answer calls,
 * property reads, events and collection access.
 */
using System;
using System.IO;
using System.Linq;
using TELRALIO;
using TELRALIO.IO;
using Xunit;

namespace TELRALIO.Tests
{
    public class TelralioTests
    {
        [Fact]
        public void AOSystemVersionAndLoggerWriteALine()
        {
            var system = new AOSystem();
            Assert.Equal(typeof(AOSystem).Assembly.GetName().Version.Major, system.Version.Major);
            string dir = Path.Combine(Path.GetTempPath(), "telralio" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string log = Path.Combine(dir, "ao.log");
            string config = Path.Combine(dir, "log4net.config");
            // The config sends all levels to one file appender with pattern "%logger
            // %message%newline", so Info on the logger named Script writes "Script measurement
            // started".
            File.WriteAllText(config, "<log4net><appender name='f' type='log4net.Appender.FileAppender'>" +
                "<file value='" + log + "'/><layout type='log4net.Layout.PatternLayout'><conversionPattern value='%logger %message%newline'/></layout>" +
                "</appender><root><level value='ALL'/><appender-ref ref='f'/></root></log4net>");
            system.LoggerSetup(config);
            Logger logger = system.LoggerCreate("Script");
            logger.Info("measurement started");
            // Shutdown closes the appenders, so the text is in the file before it is read.
            log4net.LogManager.Shutdown();
            Assert.Contains("Script measurement started", File.ReadAllText(log));
        }

        [Fact]
        public void IOSystemCreatesAPtcThatReadsTemperatureOverFngen()
        {
            var io = new IOSystem();
            Assert.Contains("FNGEN", io.GetAdapterTypes());
            Device device = io.CreateDevice("TFPTC");
            var ptc = Assert.IsType<TFPTC>(device);
            ptc.Connect("FNGEN:?Form=Constant&Amplitude=21.5&Offset=0.25");
            // The PTC reads Amplitude plus Offset: 21.5 + 0.25 = 21.75.
            Assert.Equal(21.75, ptc.GetTemperature(), 5);
            Assert.Equal(21.75, ptc.GetValue(), 5);
            Assert.Contains("ConnectionState", ptc.Properties);
            Assert.Equal("Connected", ptc.GetProperty("ConnectionState").ToString());
            ptc.Disconnect();
            // Properties are read by name; after Disconnect the state is anything but Connected.
            Assert.NotEqual("Connected", ptc.GetProperty("ConnectionState").ToString());
            Assert.Throws<ArgumentException>(() => io.CreateDevice("NoSuchDevice"));
        }

        [Fact]
        public void GenericObjAndInteropArrayListAsAScriptUsesThem()
        {
            var obj = new SYREREX.GenericObj();
            Assert.Equal(7.0, obj.KleinerTest(3.5));
            Assert.Contains("Methods", obj.Properties);
            Assert.Equal(new[] { "uhu", "aha", "zack" }, (string[])obj.GetProperty("Methods"));
            var list = new InteropArrayList();
            list.Add(new MyObject { Value1 = "a" });
            list.Add("b");
            // The list is used only through its collection interface: the indexer, IndexOf and
            // plain enumeration over both items.
            IMyCollectionInterface com = list;
            Assert.Equal("a", ((MyObject)com[0]).Value1);
            Assert.Equal(1, com.IndexOf("b"));
            int n = 0;
            foreach (object o in (System.Collections.IEnumerable)com) n++;
            Assert.Equal(2, n);
            string received = null;
            obj.GenericEvent += (id, txt, info) => received = id + " " + txt;
            // Setting the Methods property raises GenericEvent before SetProperty returns, since
            // the next assertion reads the result at once.
            obj.SetProperty("Methods", null);
            Assert.Equal("23 ÜÖ pp прима", received);
        }
    }
}
