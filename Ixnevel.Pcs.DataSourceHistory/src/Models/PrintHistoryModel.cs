/*
 * A PrintHistory row for one print run of a job over a data source: start record and time set at
 * creation, and stop record, time and code set by UpdatePrintHistory.
 */
namespace Ixnevel.Pcs.DataSourceHistory.Models
{
    public class PrintHistoryModel
    {
        public int Id { get; set; }
        public int JobInfo_Id { get; set; }
        public int DataSourceInfo_Id { get; set; }
        public int StartRecord { get; set; }
        public int StopRecord { get; set; }
        public int StartTime { get; set; }
        public int StopTime { get; set; }
        public int StopCode { get; set; }
    }
}
