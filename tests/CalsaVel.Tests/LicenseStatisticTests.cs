/*
 * Checks the licence statistics kept per server and the log file listing of the log file manager.
 * Each statistics test makes a server name from a new GUID, so its searches match only the rows it
 * saved. Rows are written through Record and read back as DataTables, either from
 * SearchLicenseStatistic or from the Excel export, with columns read by name. The log test builds
 * its own log4net repository with a rolling file appender in a fresh temp directory, so the files
 * it expects exist before the manager is asked for them.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls;
using CalsaVel.Domain;
using CalsaVel.Service;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Repository;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// J25: licence statistics of a server of their own, and the log files of a log4net repository
    /// that writes to a directory of its own.
    /// </summary>
    [Collection("context")]
    public class LicenseStatisticTests
    {
        private readonly ILicenseStatisticManager statistics;
        private readonly ILogFileManager logFiles;

        /// <summary>
        /// Looks up both managers by object name in the fixture shared by the "context" collection.
        /// </summary>
        public LicenseStatisticTests(ContextFixture _fixture)
        {
            statistics = _fixture.Get<ILicenseStatisticManager>("licenseStatisticManager");
            logFiles = _fixture.Get<ILogFileManager>("logFileManager");
        }

        /// <summary>
        /// Saves one statistic row for the server and returns it. CustomerSessions is fixed at 1
        /// because the tests compare only user sessions and login names.
        /// </summary>
        private LicenseStatistic Record(string _server, DateTime _dateChecked, long _userSessions, string _userLoginNames)
        {
            LicenseStatistic statistic = new LicenseStatistic { Server = _server, DateChecked = _dateChecked, UserSessions = _userSessions, UserLoginNames = _userLoginNames, CustomerSessions = 1 };
            statistics.Save(statistic);
            return statistic;
        }

        /// <summary>
        /// Searches by server alone. _isSummary chooses between raw rows (false) and the per-day
        /// summary rows that clean-up writes (true).
        /// </summary>
        private DataTable Search(string _server, bool _isSummary)
        {
            return statistics.SearchLicenseStatistic(new LicenseStatisticSearchParams { Server = _server, IsSummary = _isSummary });
        }

        [Fact]
        public void StatisticsAreRecordedSearchedAndCleanedUpIntoOneSummaryPerDay()
        {
            string server = "srv-" + Guid.NewGuid().ToString("N");
            // Midnight UTC three days back. The first two records fall on that day, the third on
            // the next day, and all of them before today.
            DateTime threeDaysAgo = DateTime.UtcNow.Date.AddDays(-3);
            Record(server, threeDaysAgo.AddHours(9), 2, "a,b");
            Record(server, threeDaysAgo.AddHours(14), 5, "a,b,c,d,e");
            Record(server, threeDaysAgo.AddDays(1).AddHours(8), 3, "x,y,z");
            Record(server, DateTime.UtcNow, 1, "today");

            // Before clean-up all four records are raw rows.
            Assert.Equal(4, Search(server, false).Rows.Count);

            // Clean-up is expected to fold each past day into one summary row and to leave today's
            // row raw.
            statistics.CleanUpLicenseStatisticData(server);

            // Sorted by date because the search order is not asserted.
            DataRow[] summaries = Search(server, true).Rows.Cast<DataRow>().OrderBy(_row => (DateTime)_row["dateChecked"]).ToArray();
            Assert.Equal(2, summaries.Length);
            // A summary is stamped one minute before the end of its day: three days ago, plus one
            // day, minus one minute, gives 23:59 of that day.
            Assert.Equal(threeDaysAgo.AddDays(1).AddMinutes(-1), (DateTime)summaries[0]["dateChecked"]);
            // The 14:00 record with 5 sessions is kept over the 9:00 record with 2, and its login
            // names come with it.
            Assert.Equal(5L, Convert.ToInt64(summaries[0]["userSessions"]));
            Assert.Equal("a,b,c,d,e", summaries[0]["userLoginNames"]);
            Assert.Equal(3L, Convert.ToInt64(summaries[1]["userSessions"]));
            // Today's record is the only raw row left.
            Assert.Equal("today", Search(server, false).Rows.Cast<DataRow>().Single()["userLoginNames"]);
        }

        [Fact]
        public void TheSearchKeepsToTheServerAndThePeriodBeforeTheEndDate()
        {
            string server = "srv-" + Guid.NewGuid().ToString("N");
            DateTime day = new DateTime(2020, 5, 10);
            // One record an hour before the start, one inside the period, one exactly at the end
            // date and one on another server. Only "inside" is expected back, so the end date
            // itself is excluded.
            Record(server, day.AddHours(-1), 1, "before");
            Record(server, day.AddHours(1), 1, "inside");
            Record(server, day.AddDays(1), 1, "at end");
            Record("other-" + server, day.AddHours(1), 1, "other server");

            DataTable found = statistics.GetLicenseStatisticDataForExcelExport(new LicenseStatisticSearchParams { Server = server, StartDate = day, EndDate = day.AddDays(1) });

            Assert.Equal(new object[] { "inside" }, found.Rows.Cast<DataRow>().Select(_row => _row["userLoginNames"]).ToArray());
        }

        [Fact]
        public void TheLogFilesOfTheRepositoriesAreListedAndSearchedByName()
        {
            // The name serves as repository, directory and file name, so searching for it matches
            // only this test's files.
            string name = "calsavel-" + Guid.NewGuid().ToString("N");
            string directory = Path.Combine(Path.GetTempPath(), name);
            Directory.CreateDirectory(directory);
            ILoggerRepository repository = LogManager.CreateRepository(name);
            RollingFileAppender appender = new RollingFileAppender { File = Path.Combine(directory, name + ".log"), AppendToFile = true, Layout = new SimpleLayout() };
            // ActivateOptions opens the file with the settings above; the appender is then handed
            // to the new repository.
            appender.ActivateOptions();
            BasicConfigurator.Configure(repository, appender);
            LogManager.GetLogger(name, "test").Info("written");
            // A backup-style ".log.1" file and an unrelated file, neither of them written by the
            // appender.
            File.WriteAllText(Path.Combine(directory, name + ".log.1"), "older");
            File.WriteAllText(Path.Combine(directory, "unrelated.txt"), "other");

            IList all = logFiles.GetLogFiles();
            // The search text is in upper case, so the name match is expected to ignore case.
            // Descending order by name puts ".log.1" before ".log".
            IList found = logFiles.SearchLogFiles("Name", SortDirection.Descending, name.ToUpper());

            // GetLogFiles is expected to list every file in the appender's directory, not only the
            // log files.
            Assert.Contains(all.Cast<FileInfo>(), _file => _file.Name == "unrelated.txt" && _file.DirectoryName == directory);
            Assert.Equal(new[] { name + ".log.1", name + ".log" }, found.Cast<FileInfo>().Select(_file => _file.Name).ToArray());
            Assert.Equal(new[] { name + ".log", name + ".log.1" },
                         logFiles.SearchLogFiles("Name", SortDirection.Ascending, name).Cast<FileInfo>().Select(_file => _file.Name).ToArray());
        }
    }
}
