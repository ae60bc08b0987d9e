/*
 * Persisted alarm queue record tied to one Node by key, holding an audio clip, its file name and a
 * play mode, plus helpers that write the clip to a temp file and merge values from a reloaded
 * copy. Field writes go through the base class's SetProperty and SetForeignKey with the property
 * name, and navigation reads go through GetReference and GetCollection. Refresh takes an original
 * and a fresh copy and pulls each field from the fresh one where NeoCompare.Compare on the current
 * and original values holds. Alarms and alarm types find this queue through their own keys,
 * exposed here as computed collections.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using NeoLinq;
using Solrovia.Unison.Abstractions;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Under DataContract only members marked DataMember are serialized, so Node and the
    /// collections below stay out of the serialized form while Node_fk goes in.
    /// </summary>
    [DataContract]
    public class AlarmQueue : WelnetecEntity, INotifyPropertyChanging, INotifyPropertyChanged, IContextEntity, IDatabaseEntity, IDatastoreEntity, IAlarmQueue
    {
        /// <summary>
        /// Starts as an empty string rather than null because GetSoundFileAsLocalUri calls
        /// GetHashCode on the file name, which would throw on null.
        /// </summary>
        private string _audioFileName = string.Empty;
        /// <summary>
        /// No initializer, so it stays null until set; GetSoundFileAsLocalUri reads its Length and
        /// throws while it is still null.
        /// </summary>
        private byte[] _audioData;
        private long _createVersion;
        private bool _isDeleted;
        private int _node_fk;
        private int _pk;
        private int _playType;
        private long _version;
        /// <summary>
        /// Cached Node entity kept beside _node_fk; both are passed together to GetForeignKey,
        /// SetForeignKey, GetReference and SetReference.
        /// </summary>
        private Node _nodeRef;

        public AlarmQueue()
        {
        }

        /// <summary>
        /// Shows the node's name, or an empty string when Node resolves to null, so a queue without
        /// a node still renders.
        /// </summary>
        public override string ToString()
        {
            if (Node != null) 
                return Node.Name;
            return string.Empty;
        }

        /// <summary>
        /// Text form of PlayType for display: the getter casts the stored int to PlayAlarmType and
        /// calls ToResourceString, and the setter maps text back to an int.
        /// </summary>
        public string ResourcePlayType
        {
            get { return ((Solrovia.Unison.Abstractions.Enums.PlayAlarmType)PlayType).ToResourceString(); }
            set {
                // Only an exact, case-sensitive match with the PlayAlarmType_Once resource gives
                // Once; any other text, null included, falls through to Loop.
                if (string.Equals(value, Properties.Resources.PlayAlarmType_Once))
                {
                    PlayType = (int)Solrovia.Unison.Abstractions.Enums.PlayAlarmType.Once;
                }
                else
                {
                    PlayType = (int)Solrovia.Unison.Abstractions.Enums.PlayAlarmType.Loop;
                }
            }
        }

        /// <summary>
        /// Subfolder of the system temp path where audio files for every queue are written.
        /// </summary>
        private const string m_strTempDir = "WELNETEC";

        /// <summary>
        /// Creates audio and returns 
        /// </summary>
        public virtual Uri GetSoundFileAsLocalUri()
        {
            // The name joins the prefix, Pk, the hash of AudioFileName and Version, then the file
            // name's extension, so a new Version gives a new path and a fresh write while files
            // for earlier versions stay on disk.
            string strPath = Path.Combine(Path.Combine(Path.GetTempPath(), m_strTempDir), string.Format("{0}{1}_{2}{3}.{4}", "aq", Pk, AudioFileName.GetHashCode(), Version, Path.GetExtension(AudioFileName)));
            // A file already at that path is reused as is; its content is not compared with
            // AudioData.
            if (!File.Exists(strPath))
            {
                try
                {
                    // Need to construct the file
                    Directory.CreateDirectory(Path.GetDirectoryName(strPath));

                    using (var fObj = File.Create(strPath))
                    {
                        // Writes the whole array in one call; a null AudioData throws here and is
                        // handled by the catch below.
                        fObj.Write(AudioData, 0, AudioData.Length);
                    }
                }
                catch
                {
                    // Deletes any partly written file before rethrowing, so a later call does not
                    // find a truncated file at this path and reuse it.
                    if (File.Exists(strPath))
                        File.Delete(strPath);
                    throw;
                }
            }
            // Returns a file URI built from the absolute temp path.
            return new Uri(strPath);
        }

        /// <summary>
        /// The entity id as defined in the data context
        /// </summary>
        protected override int EntityId
        {
            // Maps the base class's entity id onto Pk in both directions.
            get { return Pk; }
            set { Pk = value; }
        }

        /// <summary>
        /// Both arguments must be AlarmQueue instances or the casts throw InvalidCastException;
        /// each field takes the fresh value only when NeoCompare.Compare on this instance's value
        /// and the original's value returns true.
        /// </summary>
        protected override void Refresh(NeoLinq.IContextEntity originalEntity, NeoLinq.IContextEntity freshEntity, bool bAutoSyncOnly = false)
        {
            AlarmQueue originalAlarmQueue = (AlarmQueue)originalEntity;
            AlarmQueue freshAlarmQueue = (AlarmQueue)freshEntity;

            // With bAutoSyncOnly true, only CreateVersion, Pk and Version can be taken from the
            // fresh entity; every other field keeps its current value.
            if (!bAutoSyncOnly && NeoCompare.Compare(this.AudioData, originalAlarmQueue.AudioData))
                this.AudioData = freshAlarmQueue.AudioData;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.AudioFileName, originalAlarmQueue.AudioFileName))
                this.AudioFileName = freshAlarmQueue.AudioFileName;
            if (NeoCompare.Compare(this.CreateVersion, originalAlarmQueue.CreateVersion))
                this.CreateVersion = freshAlarmQueue.CreateVersion;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.IsDeleted, originalAlarmQueue.IsDeleted))
                this.IsDeleted = freshAlarmQueue.IsDeleted;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.Node_fk, originalAlarmQueue.Node_fk))
                this.Node_fk = freshAlarmQueue.Node_fk;
            // Pk, CreateVersion, IsDeleted and Version have private setters, so Refresh, inside
            // the class, is where they get assigned here.
            if (NeoCompare.Compare(this.Pk, originalAlarmQueue.Pk))
                this.Pk = freshAlarmQueue.Pk;
            if (!bAutoSyncOnly && NeoCompare.Compare(this.PlayType, originalAlarmQueue.PlayType))
                this.PlayType = freshAlarmQueue.PlayType;
            if (NeoCompare.Compare(this.Version, originalAlarmQueue.Version))
                this.Version = freshAlarmQueue.Version;
        }

        [DataMember]
        public byte[] AudioData
        {
            get { return _audioData; }
            set { SetProperty<byte[]>(ref _audioData, value, "AudioData"); }
        }

        [DataMember]
        public string AudioFileName
        {
            get { return _audioFileName; }
            set { SetProperty<string>(ref _audioFileName, value, "AudioFileName"); }
        }

        [DataMember]
        public long CreateVersion
        {
            get { return _createVersion; }
            private set { SetProperty<long>(ref _createVersion, value, "CreateVersion"); }
        }

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            private set { SetProperty<bool>(ref _isDeleted, value, "IsDeleted"); }
        }

        /// <summary>
        /// Both accessors pass _nodeRef along with the key field, so the key is read and written
        /// through the foreign-key helpers rather than from the field alone.
        /// </summary>
        [DataMember]
        public int Node_fk
        {
            get { return GetForeignKey<Node>(ref _node_fk, _nodeRef); }
            set { SetForeignKey<Node>(ref _node_fk, value, ref _nodeRef, "Node_fk"); }
        }

        [DataMember]
        public int Pk
        {
            get { return _pk; }
            private set { SetProperty<int>(ref _pk, value, "Pk"); }
        }

        [DataMember]
        public int PlayType
        {
            get { return _playType; }
            set { SetProperty<int>(ref _playType, value, "PlayType"); }
        }

        [DataMember]
        public long Version
        {
            get { return _version; }
            private set { SetProperty<long>(ref _version, value, "Version"); }
        }

        /// <summary>
        /// Alarm rows whose AlarmQueue_fk points at this queue, obtained from GetCollection on each
        /// read and kept out of serialization.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<Alarm> Alarms
        {
            get { return GetCollection<Alarm>(o => o.AlarmQueue_fk); }
        }

        /// <summary>
        /// Resolves the Node from _nodeRef and _node_fk; the setter passes both fields by ref, so
        /// SetReference can change the key along with the reference.
        /// </summary>
        public Node Node
        {
            get { return GetReference<Node>(ref _nodeRef, _node_fk); }
            set { SetReference<Node>(ref _nodeRef, value, ref _node_fk, "Node"); }
        }

        [IgnoreDataMember]
        public NeoEntityCollection<AlarmType> AlarmTypes
        {
            get { return GetCollection<AlarmType>(o => o.AlarmQueue_fk); }
        }

        /// <summary>
        /// Alarm types that name this queue through TestAlarmQueue_fk rather than AlarmQueue_fk;
        /// one AlarmType can show up here and in AlarmTypes at once.
        /// </summary>
        [IgnoreDataMember]
        public NeoEntityCollection<AlarmType> TestAlarmQueueAlarmTypes
        {
            get { return GetCollection<AlarmType>(o => o.TestAlarmQueue_fk); }
        }
    }
}
