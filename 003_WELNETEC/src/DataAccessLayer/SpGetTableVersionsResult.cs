using System.Runtime.Serialization;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Table name and version pair. The setters are private, so the values are set only by
    /// data-contract deserialization; otherwise the name is empty and the version zero.
    /// </summary>
    [DataContract]
    public class SpGetTableVersionsResult : ISpGetTableVersionResult
    {
        private long _tableVersion;
        private string _tableName = string.Empty;

        public SpGetTableVersionsResult()
        {
        }

        [DataMember]
        public string TableName
        {
            get
            {
                return _tableName;
            }
            private set
            {
                _tableName = value;
            }
        }

        [DataMember]
        public long TableVersion
        {
            get
            {
                return _tableVersion;
            }
            private set
            {
                _tableVersion = value;
            }
        }
    }
}
