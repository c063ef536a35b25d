/*
 * A JobInfo row, keyed by file name and guid, with a generated Id.
 */
using System;

namespace Ixnevel.Pcs.DataSourceHistory.Models
{
    public class JobInfoModel
    {
        public int Id { get; set; }
        public string FileName { get; set; }
        public string Guid { get; set; }
    }
}
