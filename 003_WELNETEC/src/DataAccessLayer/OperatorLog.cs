/*
 * Describes one audit log entry that records an operator's action on an object, with display
 * helpers built on its stored columns. Stored values sit in DataMember properties written through
 * SetProperty, while the other members derive text, local time or the operator reference from
 * those values. IsDeleted and CreateVersion return fixed values instead of reading columns.
 * Refresh copies only Pk and Version when run with bAutoSyncOnly, because every other column is
 * gated by that flag.
 */
namespace WELNETEC.DataAccessLayer
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using WELNETEC.Support;
    using Solrovia.Unison.Abstractions.Enums;
    using NeoLinq;

    /// <summary>
    /// Only DataMember properties are serialized; Name, IsDeleted, CreateVersion, LogDateLocal,
    /// ViewName, ObjectTableName, DBActionName and Operator are left out.
    /// </summary>
    [DataContract()]
    public class OperatorLog : WelnetecEntity, INamedObject, INotifyPropertyChanging, INotifyPropertyChanged, Solrovia.Unison.Abstractions.Interfaces.IOperatorLog
    {
        /// <summary>
        /// Passed by ref with _operatorPK to GetReference; nothing else in the class writes it.
        /// </summary>
        private Operator _operatorRef;

        private System.Guid _batchID;
        /// <summary>
        /// The string columns start empty rather than null, so a new entry reads as empty text
        /// until set, although their setters still accept null.
        /// </summary>
        private string _clientName = string.Empty;
        private LogOperatorAction _dBAction;
        private bool _isMaster;
        private System.DateTime _logDate;
        private string _logMessage = string.Empty;
        private string _objectName = string.Empty;
        private int _objectPK;
        private string _objectTable = string.Empty;
        private string _operatorName = string.Empty;
        private int _operatorPK;
        private int _pk;
        private long _version;
        /// <summary>
        /// Nullable; a null ViewID makes ViewName show the system resource label.
        /// </summary>
        private Nullable<System.Guid> _viewID;

        /// <summary>
        /// Uses the table name of the logged object as this entry's name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.ObjectTable;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Always false, since log entries have no deletion column here.
        /// </summary>
        public bool IsDeleted
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Always 0; no create-version column is stored for log entries.
        /// </summary>
        public long CreateVersion
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// LogDate is treated as UTC, and this property converts it for display. For example, a
        /// stored LogDate of 08:00 reads as 10:00 on a machine at UTC+2.
        /// </summary>
        public DateTime LogDateLocal
        {
            get
            {
                // The Tools.MinDateTime sentinel is returned as is, so it is never shifted by the
                // time zone offset.
                if (LogDate == Tools.MinDateTime)
                {
                    return LogDate;
                }

                return LogDate.ToLocalTime();
            }
            set
            {
                // The sentinel is stored unchanged in the same way, so it round-trips through
                // LogDateLocal exactly.
                if (value == Tools.MinDateTime)
                {
                    LogDate = value;
                }
                else
                {
                    // ToUniversalTime converts a local or unspecified value to UTC, so setting
                    // 10:00 at UTC+2 stores 08:00.
                    LogDate = value.ToUniversalTime();
                }
            }
        }

        /// <summary>
        /// Picks the title of the recorded view, or the system label when no view was recorded.
        /// </summary>
        public string ViewName
        {
            get
            {
                if (ViewID.HasValue)
                {
                    return ViewIDTools.GetViewTitle(ViewID.Value);
                }
                else
                {
                    return WELNETEC.Properties.Resources.ViewID_System;
                }
            }
        }

        /// <summary>
        /// A plain auto-property: it is not a DataMember, so it is not serialized, and Refresh does
        /// not copy it.
        /// </summary>
        public string ObjectTableName { get; set; }

        /// <summary>
        /// Asks ViewIDTools for the action's display name each time it is read; nothing is cached.
        /// </summary>
        public string DBActionName
        {
            get
            {
                return ViewIDTools.GetOperatorLogActionName(DBAction, true);
            }
        }

        /// <summary>
        /// Read-only and looked up through GetReference from _operatorPK, with _operatorRef passed
        /// along by ref.
        /// </summary>
        public Operator Operator
        {
            get
            {
                return GetReference<Operator>(ref _operatorRef, _operatorPK);
            }
        }

        public OperatorLog()
        {
        }

        /// <summary>
        /// Reads the raw key but writes through Pk, so identity changes take the SetProperty path.
        /// </summary>
        protected override int EntityId 
        { 
            get
            {
                return _pk;
            }
            set
            {
                Pk = value;
            }
        }

        /// <summary>
        /// Overwrites each column with fresh's value only when NeoCompare.Compare of the current
        /// value and original's value returns true. Because CreateVersion is not a stored column
        /// here, it is not refreshed.
        /// </summary>
        protected override void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            var original = (OperatorLog)originalEntity;
            var fresh = (OperatorLog)freshEntity;
            // Every column except Pk and Version is skipped under bAutoSyncOnly, so an
            // auto-sync-only refresh leaves all logged content untouched.
            if (!bAutoSyncOnly && NeoCompare.Compare<System.Guid>(BatchID, original.BatchID))
            {
                BatchID = fresh.BatchID;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(ClientName, original.ClientName))
            {
                ClientName = fresh.ClientName;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare<LogOperatorAction>(DBAction, original.DBAction))
            {
                DBAction = fresh.DBAction;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(IsMaster, original.IsMaster))
            {
                IsMaster = fresh.IsMaster;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(LogDate, original.LogDate))
            {
                LogDate = fresh.LogDate;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(LogMessage, original.LogMessage))
            {
                LogMessage = fresh.LogMessage;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(ObjectName, original.ObjectName))
            {
                ObjectName = fresh.ObjectName;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(ObjectPK, original.ObjectPK))
            {
                ObjectPK = fresh.ObjectPK;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(ObjectTable, original.ObjectTable))
            {
                ObjectTable = fresh.ObjectTable;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(OperatorName, original.OperatorName))
            {
                OperatorName = fresh.OperatorName;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(OperatorPK, original.OperatorPK))
            {
                OperatorPK = fresh.OperatorPK;
            }

            if (NeoCompare.Compare(Pk, original.Pk))
            {
                Pk = fresh.Pk;
            }

            if (NeoCompare.Compare(Version, original.Version))
            {
                Version = fresh.Version;
            }

            if (!bAutoSyncOnly && NeoCompare.Compare(ViewID, original.ViewID))
            {
                ViewID = fresh.ViewID;
            }
        }

        [DataMember()]
        public System.Guid BatchID
        {
            get
            {
                return this._batchID;
            }
            set
            {
                this.SetProperty(ref _batchID, value, "BatchID");
            }
        }

        [DataMember()]
        public string ClientName
        {
            get
            {
                return this._clientName;
            }
            set
            {
                this.SetProperty(ref _clientName, value, "ClientName");
            }
        }

        [DataMember()]
        public LogOperatorAction DBAction
        {
            get
            {
                return this._dBAction;
            }
            set
            {
                this.SetProperty(ref _dBAction, value, "DBAction");
            }
        }

        [DataMember()]
        public bool IsMaster
        {
            get
            {
                return this._isMaster;
            }
            set
            {
                this.SetProperty(ref _isMaster, value, "IsMaster");
            }
        }

        /// <summary>
        /// LogDateLocal reads and writes this value as UTC, except for the Tools.MinDateTime
        /// sentinel.
        /// </summary>
        [DataMember()]
        public System.DateTime LogDate
        {
            get
            {
                return this._logDate;
            }
            set
            {
                this.SetProperty(ref _logDate, value, "LogDate");
            }
        }

        [DataMember()]
        public string LogMessage
        {
            get
            {
                return this._logMessage;
            }
            set
            {
                this.SetProperty(ref _logMessage, value, "LogMessage");
            }
        }

        [DataMember()]
        public string ObjectName
        {
            get
            {
                return this._objectName;
            }
            set
            {
                this.SetProperty(ref _objectName, value, "ObjectName");
            }
        }

        [DataMember()]
        public int ObjectPK
        {
            get
            {
                return this._objectPK;
            }
            set
            {
                this.SetProperty(ref _objectPK, value, "ObjectPK");
            }
        }

        [DataMember()]
        public string ObjectTable
        {
            get
            {
                return this._objectTable;
            }
            set
            {
                this.SetProperty(ref _objectTable, value, "ObjectTable");
            }
        }

        [DataMember()]
        public string OperatorName
        {
            get
            {
                return this._operatorName;
            }
            set
            {
                this.SetProperty(ref _operatorName, value, "OperatorName");
            }
        }

        /// <summary>
        /// Written through plain SetProperty rather than SetForeignKey, so setting it does not
        /// touch _operatorRef, which the Operator property passes to GetReference.
        /// </summary>
        [DataMember()]
        public int OperatorPK
        {
            get
            {
                return this._operatorPK;
            }
            set
            {
                this.SetProperty(ref _operatorPK, value, "OperatorPK");
            }
        }

        [DataMember()]
        public int Pk
        {
            get
            {
                return this._pk;
            }
            private set
            {
                this.SetProperty(ref _pk, value, "Pk");
            }
        }

        [DataMember()]
        public long Version
        {
            get
            {
                return this._version;
            }
            private set
            {
                this.SetProperty(ref _version, value, "Version");
            }
        }

        /// <summary>
        /// Uses the Guid-typed SetProperty overload on the nullable field, so a null value can be
        /// stored.
        /// </summary>
        [DataMember()]
        public Nullable<System.Guid> ViewID
        {
            get
            {
                return this._viewID;
            }
            set
            {
                this.SetProperty<System.Guid>(ref _viewID, value, "ViewID");
            }
        }
    }
}
