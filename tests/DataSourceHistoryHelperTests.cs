/*
 * Tests each history call against a fresh database built from the shipped schema in a uniquely
 * named temporary file. xUnit creates a new instance for each test, so every test starts from
 * empty tables.
 */
using System;
using System.IO;

using Dapper;
using System.Data.SQLite;

using Ixnevel.Pcs.DataSourceHistory;
using Xunit;

namespace Tests
{
    /// <summary>
    /// DataSourceHistoryHelper on a temporary database made from the shipped schema.
    /// </summary>
    public class DataSourceHistoryHelperTests : IDisposable
    {
        /// <summary>
        /// A new Guid per instance keeps one test's file apart from another's.
        /// </summary>
        readonly string _dbPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

        public DataSourceHistoryHelperTests()
        {
            DataSourceHistoryHelper.ConnectionString = $"Data Source={_dbPath}";
            using (var conn = new SQLiteConnection(DataSourceHistoryHelper.ConnectionString))
                conn.Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DataSourceHistory.sql")));
        }

        public void Dispose()
        {
            // Pooled connections can keep the file open, so the pools are cleared before the
            // delete.
            SQLiteConnection.ClearAllPools();
            File.Delete(_dbPath);
        }

        [Fact]
        public void JobInfoIsStoredAndFoundByFileNameAndGuid()
        {
            // Only the file name is stored; the directory part is dropped.
            var job = DataSourceHistoryHelper.NewJobInfo(Path.Combine("jobs", "label.job"), "guid-1");

            Assert.Equal("label.job", job.FileName);
            Assert.Equal("guid-1", job.Guid);
            // Lookup matches on file name alone, so the same name in another directory finds the
            // same row.
            Assert.Equal(job.Id, DataSourceHistoryHelper.GetJobInfo(Path.Combine("elsewhere", "label.job"), "guid-1").Id);
            Assert.Null(DataSourceHistoryHelper.GetJobInfo("unknown.job", "guid-1"));
            Assert.Null(DataSourceHistoryHelper.GetJobInfo("label.job", "guid-2"));
            // The same name with a different Guid is a separate job with its own Id.
            Assert.NotEqual(job.Id, DataSourceHistoryHelper.NewJobInfo("label.job", "guid-2").Id);
        }

        [Fact]
        public void DataSourceInfoIsStoredAndFoundByFileNameAndMd5()
        {
            var dataSource = DataSourceHistoryHelper.NewDataSourceInfo(Path.Combine("data", "names.csv"), "md5-1", 12);

            Assert.Equal("names.csv", dataSource.FileName);
            Assert.Equal("md5-1", dataSource.Md5);
            Assert.Equal(12, dataSource.RecordCount);
            Assert.Equal(dataSource.Id, DataSourceHistoryHelper.GetDataSourceInfo("names.csv", "md5-1").Id);
            Assert.Null(DataSourceHistoryHelper.GetDataSourceInfo("unknown.csv", "md5-1"));
            Assert.Null(DataSourceHistoryHelper.GetDataSourceInfo("names.csv", "md5-2"));
            // A new MD5 for an existing name is a new record carrying its own count.
            Assert.Equal(5, DataSourceHistoryHelper.NewDataSourceInfo("names.csv", "md5-2", 5).RecordCount);
        }

        [Fact]
        public void BindingHistoryListsTheBindingsOfADataSource()
        {
            // Before any binding exists, the lookup returns an empty sequence rather than null.
            Assert.Empty(DataSourceHistoryHelper.GetBindingHistory("names.csv", "md5-1"));
            var job = DataSourceHistoryHelper.NewJobInfo("label.job", "guid-1");
            var dataSource = DataSourceHistoryHelper.NewDataSourceInfo("names.csv", "md5-1", 12);

            DataSourceHistoryHelper.NewBindingHistory(job, dataSource);

            // The directory in the lookup path is ignored, as for the info lookups.
            var binding = Assert.Single(DataSourceHistoryHelper.GetBindingHistory(Path.Combine("data", "names.csv"), "md5-1"));
            Assert.Equal(job.Id, binding.JobInfo_Id);
            Assert.Equal(dataSource.Id, binding.DataSourceInfo_Id);
            Assert.True(binding.Time > 0);
        }

        [Fact]
        public void PrintHistoryRecordsEachRunAndItsProgressThenItsEnd()
        {
            var job = DataSourceHistoryHelper.NewJobInfo("label.job", "guid-1");
            var dataSource = DataSourceHistoryHelper.NewDataSourceInfo("names.csv", "md5-1", 12);

            var print = DataSourceHistoryHelper.NewPrintHistory(job, dataSource, 3);
            Assert.Equal(job.Id, print.JobInfo_Id);
            Assert.Equal(dataSource.Id, print.DataSourceInfo_Id);
            Assert.Equal(3, print.StartRecord);
            Assert.True(print.StartTime > 0);
            // Each call starts a new run, so a second run gets a different Id.
            Assert.NotEqual(print.Id, DataSourceHistoryHelper.NewPrintHistory(job, dataSource, 0).Id);

            DataSourceHistoryHelper.UpdatePrintHistory(print.Id, 7);
            print = DataSourceHistoryHelper.GetPrintHistory(print.Id);
            // The two-argument update sets only the stop record; stop time and stop code stay 0.
            Assert.Equal((7, 0, 0), (print.StopRecord, print.StopTime, print.StopCode));

            // The three-argument update also sets the stop code and a stop time no earlier than
            // the start.
            DataSourceHistoryHelper.UpdatePrintHistory(print.Id, 11, 2);
            print = DataSourceHistoryHelper.GetPrintHistory(print.Id);
            Assert.Equal((11, 2), (print.StopRecord, print.StopCode));
            Assert.True(print.StopTime >= print.StartTime);
            // An Id with no row gives null.
            Assert.Null(DataSourceHistoryHelper.GetPrintHistory(print.Id + 100));
        }
    }
}
