/*
 * Checks that a HistoryAppender attached to log4net keeps a logged warning with its level, raises
 * NewMessage with that same item and is found as the current instance. It also checks that
 * PathHelper creates the folders above a file path.
 */
using System.IO;
using System.Linq;
using ELVIFEN.Tools.General.Log4Net;
using ELVIFEN.Tools.IO;
using log4net;
using log4net.Config;
using Xunit;

namespace ELVIFEN.Tools.Tests
{
    public class LogAndPathTests
    {
        [Fact]
        public void HistoryAppenderRecordsAMessage()
        {
            var appender = new HistoryAppender();
            HistoryItem raised = null;
            appender.NewMessage += item => raised = item;
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(HistoryAppender).Assembly), appender);

            LogManager.GetLogger(typeof(LogAndPathTests)).Warn("lamp too hot");

            Assert.Same(appender, HistoryAppender.FindCurrentInstance());
            var item = appender.GetCurrentHistory().Single(i => i.Message == "lamp too hot");
            Assert.Equal(log4net.Core.Level.Warn, item.Level);
            Assert.Same(item, raised);
        }

        [Fact]
        public void EnsureDirectoriesExistCreatesTheFoldersOfAFile()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string file = Path.Combine(root, "a", "b", "image.pf");
            PathHelper.EnsureDirectoriesExist(file);
            Assert.True(Directory.Exists(Path.Combine(root, "a", "b")));
            // The last path part is taken as a file name, so no folder named image.pf is created.
            Assert.False(Directory.Exists(file));
            Directory.Delete(root, true);
        }
    }
}
