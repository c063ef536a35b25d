/*
 * A DataSourceInfo row: a data source file name, its md5 and its record count.
 */
namespace Ixnevel.Pcs.DataSourceHistory.Models
{
    public class DataSourceInfoModel
    {
        public int Id { get; set; }
        public string FileName { get; set; }
        public string Md5 { get; set; }
        public int RecordCount { get; set; }
    }
}
