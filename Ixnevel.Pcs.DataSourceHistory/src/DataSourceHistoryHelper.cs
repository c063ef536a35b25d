/*
 * Records jobs, data sources, job-to-data-source bindings and print runs in a SQLite database
 * through Dapper, with each call opening and disposing its own connection built from the static
 * ConnectionString. Insert methods for jobs and data sources read the row back by file name plus
 * guid or md5, so the caller gets the database-assigned Id. Those Ids then link BindingHistory and
 * PrintHistory rows. A print run is created with its start record and start time by
 * NewPrintHistory and is completed later through UpdatePrintHistory. All times are stored as whole
 * seconds since 1970.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Dapper;
using System.Data.SQLite;

using Ixnevel.Pcs.DataSourceHistory.Models;

namespace Ixnevel.Pcs.DataSourceHistory
{
    public class DataSourceHistoryHelper
    {
        /// <summary>
        /// Read by every method through LoadConnectionString; nothing here assigns it, so it must
        /// be set before the first call.
        /// </summary>
        public static string ConnectionString;
        /// <summary>
        /// Only the file-name part of path is stored, so two paths ending in the same name with the
        /// same guid share one key. The row comes back from GetJobInfo with its generated Id.
        /// </summary>
        public static JobInfoModel NewJobInfo(string path, string guid)
        {
            var fileName = Path.GetFileName(path);
            using ( var conn = new SQLiteConnection(LoadConnectionString()))
            {
                conn.Execute("insert into JobInfo (FileName, Guid) values (@FileName, @Guid)",
                    new { FileName = fileName, Guid = guid});
            }

            return GetJobInfo(fileName, guid);
        }

        /// <summary>
        /// Matches on file name and guid; returns null when nothing matches and the first row when
        /// several do.
        /// </summary>
        public static JobInfoModel GetJobInfo(string path, string guid)
        {
            var fileName = Path.GetFileName(path);
            using (var conn = new SQLiteConnection(LoadConnectionString()))
            {
                var res = conn.Query<JobInfoModel>("select * from JobInfo where FileName=@FileName and Guid=@Guid", new { FileName = fileName, Guid = guid });
                if (res.Count() > 0)
                    return res.First();
                return null;
            }
        }

        /// <summary>
        /// Same insert-then-read-back pattern as NewJobInfo, keyed on file name and md5.
        /// </summary>
        public static DataSourceInfoModel NewDataSourceInfo(string path, string md5, int recordCount)
        {
            var fileName = Path.GetFileName(path);
            using (var conn = new SQLiteConnection(LoadConnectionString()))
            {
                string sql = @"insert into DataSourceInfo (FileName, Md5, RecordCount) values (@FileName, @Md5, @RecordCount)";
                conn.Execute(sql, new { FileName = fileName, Md5 = md5, RecordCount = recordCount });
            }

            return GetDataSourceInfo(fileName, md5);
        }

        public static DataSourceInfoModel GetDataSourceInfo(string path, string md5)
        {
            var fileName = Path.GetFileName(path);
            using (var conn = new SQLiteConnection(LoadConnectionString()))
            {
                var res = conn.Query<DataSourceInfoModel>("select * from DataSourceInfo where FileName=@FileName and Md5=@Md5", new { FileName = fileName, Md5 = md5 });
                if (res.Count() > 0)
                    return res.First();
                return null;
            }
        }

        /// <summary>
        /// Both models must already carry their Ids from the New or Get methods above; a null
        /// argument throws before anything is written.
        /// </summary>
        public static void NewBindingHistory(JobInfoModel jobInfo, DataSourceInfoModel dataSourceInfo)
        {
            using (var conn = new SQLiteConnection(LoadConnectionString()))
            {
                // Same computation as GenerateTimeStamp.
                var dt1970 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                long nowTimeTimestamp = (long)(DateTime.Now - dt1970).TotalSeconds;
                string sql = @"insert into BindingHistory (JobInfo_Id, DataSourceInfo_Id, Time) values (@JobInfo_Id, @DataSourceInfo_Id, @Time)";
                conn.Execute(sql, new { JobInfo_Id = jobInfo.Id, DataSourceInfo_Id = dataSourceInfo.Id, Time = nowTimeTimestamp });
            }
        }

        /// <summary>
        /// Returns an empty list when no data source row matches name and md5, otherwise every
        /// binding of that data source across all jobs.
        /// </summary>
        public static List<BindingHistoryModel> GetBindingHistory(string dataSourcePath, string md5)
        {
            var dataSourceInfo = GetDataSourceInfo(Path.GetFileName(dataSourcePath), md5);
            if (dataSourceInfo == null)
                return new List<BindingHistoryModel>();
            using (var conn = new SQLiteConnection(LoadConnectionString()))
            {
                return conn.Query<BindingHistoryModel>("select * from BindingHistory where DataSourceInfo_Id=@DataSourceInfo_Id", new { DataSourceInfo_Id = dataSourceInfo.Id }).AsList();
            }
        }

        /// <summary>
        /// The inserted row is returned by looking up the largest Id in PrintHistory on the same
        /// connection; StopRecord, StopTime and StopCode are left for UpdatePrintHistory.
        /// </summary>
        public static PrintHistoryModel NewPrintHistory(JobInfoModel jobInfo, DataSourceInfoModel dataSourceInfo, int startRecordIndex)
        {
            using (var conn = new SQLiteConnection(LoadConnectionString()))
            {
                long startTime = GenerateTimeStamp();
                string sql = @"insert into PrintHistory (JobInfo_Id, DataSourceInfo_Id, StartRecord, StartTime) values (@JobInfo_Id, @DataSourceInfo_Id, @StartRecord, @StartTime)";
                conn.Execute(sql, new { JobInfo_Id = jobInfo.Id, DataSourceInfo_Id = dataSourceInfo.Id, StartRecord = startRecordIndex, StartTime = startTime });
                return GetPrintHistory(conn.QueryFirst<int>("select max(ID) as maxId from PrintHistory"));
            }
        }

        /// <summary>
        /// Sets only StopRecord and leaves StopTime and StopCode as they were; an unknown Id
        /// updates zero rows without error.
        /// </summary>
        public static void UpdatePrintHistory(int printHistoryId, int stopRecordIndex)
        {
            using (var conn = new SQLiteConnection(LoadConnectionString()))
            {
                string sql = @"update PrintHistory set StopRecord=@StopRecord where Id=@Id";
                conn.Execute(sql, new { StopRecord = stopRecordIndex, Id = printHistoryId });
            }
        }

        /// <summary>
        /// Also stamps StopTime with the current time and stores the given StopCode.
        /// </summary>
        public static void UpdatePrintHistory(int printHistoryId, int stopRecordIndex, int stopCode)
        {
            using (var conn = new SQLiteConnection(LoadConnectionString()))
            {
                long stopTime = GenerateTimeStamp();
                string sql = @"update PrintHistory set StopRecord=@StopRecord, StopTime=@StopTime, StopCode=@StopCode where Id=@Id";
                conn.Execute(sql, new { StopRecord = stopRecordIndex, StopTime = stopTime, StopCode = stopCode, Id = printHistoryId });
            }
        }

        /// <summary>
        /// Returns null when no row has this Id.
        /// </summary>
        public static PrintHistoryModel GetPrintHistory(int printHistoryId)
        {
            using (var conn = new SQLiteConnection(LoadConnectionString()))
            {
                string sql = @"select * from PrintHistory where Id=@Id";
                var res = conn.Query<PrintHistoryModel>(sql, new { Id = printHistoryId });
                if (res.Count() > 0)
                    return res.First();
                return null;
            }
        }

        /// <summary>
        /// The id argument is ignored and the static field is always returned.
        /// </summary>
        private static string LoadConnectionString(string id = "Default")
        {
            return ConnectionString;
        }

        /// <summary>
        /// ToLocalTime treats the unspecified 1970 date as UTC. At UTC+8 it becomes 08:00 local,
        /// and subtracting it from local now gives seconds since 1970-01-01 00:00 UTC.
        /// </summary>
        private static long GenerateTimeStamp()
        {
            var dt1970 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            return (long)(DateTime.Now - dt1970).TotalSeconds;
        }
    }
}
