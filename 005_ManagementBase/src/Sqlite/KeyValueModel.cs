/*
 * SQLite row that maps a unique string key, the primary key, to a string value.
 */
using PerpetualEngine.Storage;
using SQLite;

namespace ManagementBase.Sqlite
{
    public class KeyValueModel
    {   
        [PrimaryKey]
        public string GroupKey { get; set; }
        public string Value { get; set; }
    }
}
