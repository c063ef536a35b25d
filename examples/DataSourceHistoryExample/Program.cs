/*
 * Records one print run of a job file against a data source file in a SQLite history database,
 * first creating the database from the schema script beside the executable when the file is
 * missing. Both files are identified by content hashes: the job by a Guid built from its MD5, the
 * data source by its MD5 in hex. The job and data source rows are reused when found and created
 * otherwise, then linked by a binding row and a print row. The print row is advanced in two
 * updates and read back with the bindings for output.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

using Dapper;
using System.Data.SQLite;

using Ixnevel.Pcs.DataSourceHistory;

namespace DataSourceHistoryExample
{
    /// <summary>
    /// Records a print run of a job file with a data source file in the database given, creating the
    /// database from the shipped schema when the file doesn't exist yet.
    /// Arguments: database path, job file path, data source file path.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            string dbPath = args[0], jobPath = args[1], dataSourcePath = args[2];
            // The helper reads this static string on every call, so it must be set before the
            // schema is created and before any other helper call.
            DataSourceHistoryHelper.ConnectionString = $"Data Source={dbPath}";
            // The script runs only for a new file; opening the connection creates the empty file
            // first.
            if (!File.Exists(dbPath))
            {
                using (var conn = new SQLiteConnection(DataSourceHistoryHelper.ConnectionString))
                    conn.Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DataSourceHistory.sql")));
            }

            string md5 = Convert.ToHexString(MD5.HashData(File.ReadAllBytes(dataSourcePath)));
            // Every line counts as a record, including any header line, so a 12-line file gives
            // 12.
            int recordCount = File.ReadLines(dataSourcePath).Count();

            // MD5 yields exactly the 16 bytes the Guid constructor needs, so the same job content
            // always maps to the same Guid.
            string jobGuid = new Guid(MD5.HashData(File.ReadAllBytes(jobPath))).ToString();
            var job = DataSourceHistoryHelper.GetJobInfo(jobPath, jobGuid)
                ?? DataSourceHistoryHelper.NewJobInfo(jobPath, jobGuid);
            var dataSource = DataSourceHistoryHelper.GetDataSourceInfo(dataSourcePath, md5)
                ?? DataSourceHistoryHelper.NewDataSourceInfo(dataSourcePath, md5, recordCount);
            DataSourceHistoryHelper.NewBindingHistory(job, dataSource);

            // With 12 records the run starts at 0, reports progress at 6, then ends at 11 with
            // stop code 0.
            var print = DataSourceHistoryHelper.NewPrintHistory(job, dataSource, 0);
            DataSourceHistoryHelper.UpdatePrintHistory(print.Id, recordCount / 2);
            DataSourceHistoryHelper.UpdatePrintHistory(print.Id, recordCount - 1, 0);

            Console.WriteLine($"Job {job.Id}: {job.FileName} {job.Guid}");
            Console.WriteLine($"Data source {dataSource.Id}: {dataSource.FileName} {dataSource.Md5}, {dataSource.RecordCount} records");
            foreach (var binding in DataSourceHistoryHelper.GetBindingHistory(dataSourcePath, md5))
                Console.WriteLine($"Binding {binding.Id}: job {binding.JobInfo_Id}, data source {binding.DataSourceInfo_Id}, time {binding.Time}");
            print = DataSourceHistoryHelper.GetPrintHistory(print.Id);
            Console.WriteLine($"Print run {print.Id}: job {print.JobInfo_Id}, data source {print.DataSourceInfo_Id}, "
                + $"records {print.StartRecord} to {print.StopRecord}, time {print.StartTime} to {print.StopTime}, stop code {print.StopCode}");
        }
    }
}
