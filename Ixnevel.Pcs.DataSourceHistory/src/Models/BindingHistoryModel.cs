/*
 * A BindingHistory row: a job linked to a data source at Time, in seconds since 1970.
 */
namespace Ixnevel.Pcs.DataSourceHistory.Models
{
    public class BindingHistoryModel
    {
        public int Id { get; set; }
        public int JobInfo_Id { get; set; }
        public int DataSourceInfo_Id { get; set; }
        public int Time { get; set; }
    }
}
