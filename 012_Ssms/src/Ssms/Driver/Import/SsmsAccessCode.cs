/*
 * Turns an XML card access group record into an access code that holds the group's id, its
 * description and two member lists: reader groups and individual readers. All the work happens in
 * the constructor. Each XML reader-group or reader entry is copied into an SsmsAccessGroupMember,
 * and its node type is set by the list it came from. A null record or a null list produces an
 * empty list, so both exposed sequences are always non-null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUARIRIA.XMLSchemaLibrary;
using SSMS.Schema.Nodes;

namespace SSMS.Driver.Import
{
    public class SsmsAccessCode
    {
        private readonly List<SsmsAccessGroupMember> _readerGroups;
        private readonly List<SsmsAccessGroupMember> _readers;

        public int AccessGroupId { get; private set; }
        public string AccessGroupDescription { get; private set; }

        /// <summary>
        /// Each getter returns the backing list typed as IEnumerable, so every read sees the same
        /// member objects.
        /// </summary>
        public IEnumerable<SsmsAccessGroupMember> AccessGroupMembersReaderGroups
        {
            get { return _readerGroups; }
        }

        public IEnumerable<SsmsAccessGroupMember> AccessGroupMembersReaders
        {
            get { return _readers; }
        }

        public SsmsAccessCode(int accessGroupId, string accessGroupDescription, XML_CardAccessGroup xmlAccessCodeRights)
        {
            AccessGroupId = accessGroupId;
            // Only null is replaced: an empty string is kept as is. Each null description gets a
            // freshly generated GUID string, so two unnamed codes never share a description.
            AccessGroupDescription = accessGroupDescription ??
                                     Guid.NewGuid().ToString();


            // Both checks are needed because either a null record or a record without ReaderGroups
            // would otherwise throw when dereferenced.
            if (xmlAccessCodeRights != null && xmlAccessCodeRights.ReaderGroups != null)
            {
                var membersRG = xmlAccessCodeRights.ReaderGroups.Select(
                    readerGroup =>
                        new SsmsAccessGroupMember
                        {
                            NodeId = readerGroup.ReaderGroupID,
                            NodeName = readerGroup.ReaderGroupDescription,
                            ActivateTime = readerGroup.ActiveDate,
                            InactivateTime = readerGroup.InactiveDate,
                            TimeCodeId = readerGroup.TimeCodeID,
                            TimeCodeDescription = readerGroup.TimeCodeDescription,
                            NodeType = SSMNodeType.READER_GROUP_DEVICE
                        });
                // Select is lazy, and ToList runs the projection once here. Without it, each later
                // enumeration would build new member objects.
                _readerGroups = membersRG.ToList();
            }
            else
            {
                _readerGroups = new List<SsmsAccessGroupMember>();
            }

            // Readers are handled the same way as reader groups, but each member is tagged
            // READER_DEVICE instead of READER_GROUP_DEVICE.
            if (xmlAccessCodeRights != null && xmlAccessCodeRights.Readers != null)
            {
                var membersR = xmlAccessCodeRights.Readers.Select(
                    reader =>
                        new SsmsAccessGroupMember
                        {
                            NodeId = reader.ReaderID,
                            NodeName = reader.ReaderDescription,
                            ActivateTime = reader.ActiveDate,
                            InactivateTime = reader.InactiveDate,
                            TimeCodeId = reader.TimeCodeID,
                            TimeCodeDescription = reader.TimeCodeDescription,
                            NodeType = SSMNodeType.READER_DEVICE
                        });
                _readers = membersR.ToList();
            }
            else
            {
                _readers = new List<SsmsAccessGroupMember>();
            }
        }
    }
}
