create table JobInfo (Id integer primary key autoincrement, FileName text, Guid text);
create table DataSourceInfo (Id integer primary key autoincrement, FileName text, Md5 text, RecordCount integer);
create table BindingHistory (Id integer primary key autoincrement, JobInfo_Id integer, DataSourceInfo_Id integer, Time integer);
create table PrintHistory (Id integer primary key autoincrement, JobInfo_Id integer, DataSourceInfo_Id integer, StartRecord integer, StopRecord integer, StartTime integer, StopTime integer, StopCode integer);
