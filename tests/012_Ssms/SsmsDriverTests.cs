/*
 * SSMS driver handlers and data maps are checked against FakeSsmsHost, which records each request
 * by operation and element and answers with queued replies, and SsmsHarness. The harness exposes a
 * root node, items, services, node data and status writes. Alarm sync, event polling and
 * access-group sync go through the host. The two id maps read and write a plain dictionary through
 * Provider. The last tests cover property bag numbers, export row mapping and a data contract
 * round trip of a paged document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using QUARIRIA.MessageQueues.Constants;
using QUARIRIA.XMLSchemaLibrary;
using Solrovia.Unison.Driver.AccessControl;
using Solrovia.Unison.Driver.Alarms;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Driver.Node;
using SSMS.Driver;
using SSMS.Driver.Handlers;
using SSMS.Driver.Processes;
using SSMS.Driver.Protocol.DataConnect.Model;
using SSMS.Driver.Protocol.DataConnect.Shared;
using SSMS.Schema.Nodes;
using Xunit;

namespace Tests.Ssms
{
    public class SsmsDriverTests
    {
        private static AlarmInfo Alarm(UnisonNode node, string cookie, DateTime? ack = null, DateTime? reset = null)
        {
            // Every alarm made here has Pk 1 and the same event text; ack and reset dates are
            // optional.
            return new AlarmInfo { Pk = 1, Node = node, Cookie = cookie, AckDate = ack, ResetDate = reset, EventText = "text" };
        }

        [Fact]
        public void AlarmResetOrAcknowledgedInUnisonClearsOrAcknowledgesEverySsmsAlarmOfItsCookie()
        {
            using (var host = new FakeSsmsHost())
            using (var driver = new SsmsHarness(new SsmsServer()))
            {
                driver.Items["SSMSService"] = host.Service();
                var now = DateTime.UtcNow;
                var otherDevice = SsmsHarness.Node(new Reader(), 2, 99);

                // Alarm 1 holds ids 7 and 9 and is both acked and reset, so reset wins and both
                // are cleared. Alarm 2 (id 11) is only acked and is acknowledged. Alarm 3 (id 12)
                // is neither and sends nothing. A cookie that is not AlarmData sends nothing, and
                // neither does an alarm on another device's node.
                var result = AlarmHandler.Synchronise(null, new[]
                {
                    Alarm(driver.Root, new AlarmData(new HashSet<int> { 7, 9 }).ToString(), now, now),
                    Alarm(driver.Root, new AlarmData(11).ToString(), ack: now),
                    Alarm(driver.Root, new AlarmData(12).ToString()),
                    Alarm(driver.Root, "no cookie", reset: now),
                    Alarm(otherDevice, new AlarmData(13).ToString(), reset: now),
                });

                Assert.True(result);
                // Sent reads back every recorded clear request as an array; they are flattened to
                // one line per alarm.
                Assert.Equal(new[] { "Clear 7 text", "Clear 9 text", "Acknowledge 11 text" },
                    host.Sent<XML_AlarmClearRequest[]>("QUARIRIAClearOutstandingAlarm", "AlarmClearRequest").SelectMany(r => r).Select(r => $"{r.AlarmAction} {r.AlarmID} {r.Message}"));
            }
        }

        [Fact]
        public void PolledActivitiesSetAndClearTheMappedStatusesOfTheirDeviceAndAdvanceTheLastEvent()
        {
            using (var host = new FakeSsmsHost())
            using (var driver = new SsmsHarness(new SsmsServer(), SsmsHarness.Node(new Reader { Id = 5 }, 2, 0)))
            {
                driver.Items["SSMSService"] = host.Service();
                // The poll starts from event 100, and the first activity request must ask from
                // that id.
                driver.NodeData["LastEvent"] = "100";
                host.Reply("QUARIRIAGetActivityDocument", new XML_ActivityDocument
                {
                    Bookmark = "page1",
                    Activities = new[]
                    {
                        Activity(100, 9552, 5),  // DoorForced set
                        Activity(101, 9552, 6),  // another reader: not in the tree
                        Activity(102, 9551, 5),  // DoorForced cleared
                    }
                });
                // The empty second document ends the paging, and the empty alarm list answers the
                // outstanding-alarm query that follows.
                host.Reply("QUARIRIAGetActivityDocument", new XML_ActivityDocument());
                host.Reply("QUARIRIAGetOutstandingAlarms", new XML_Alarm[0]);
                var reader = new EventReader();
                // GetEvents is private and is bound as the work action by reflection, so one poll
                // runs on this thread.
                reader.OnWorkAction = (Action)Delegate.CreateDelegate(typeof(Action), reader, typeof(EventReader).GetMethod("GetEvents", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance));

                reader.OnWorkAction();

                // Activity 101 is for reader 6, which has no node, so it writes nothing. Distinct
                // allows the same status write to be repeated.
                Assert.Equal(new[] { "Set DoorForced=True", "Set DoorForced=False" }, driver.StatusWrites.Distinct());
                // The stored event moves to 103, one past the highest id seen, 102.
                Assert.Equal("103", driver.NodeData["LastEvent"]);
                Assert.Equal(100, host.Sent<XML_ActivityRequest>("QUARIRIAGetActivityDocument", "ActivityRequest").First().SearchActivityFromTxnID);
            }
        }

        [Fact]
        public void NewAccessGroupSentToTheHostIsMappedToTheAccessCodeTheHostGaveIt()
        {
            using (var host = new FakeSsmsHost())
            using (var driver = new SsmsHarness(new SsmsServer()))
            {
                var service = host.Service();
                // Only company 3 is in the service's list. Host code 18 belongs to company 2.
                service.CompanyIds.Add(3);
                driver.Items["SSMSService"] = service;
                var groups = new List<AccessGroup> { new AccessGroup { Pk = 4, Name = "Lobby" } };
                // Calls on this context factory return this context. The context answers
                // AccessGroups with group 4 "Lobby" and Cards with an empty list; every other
                // member gives null.
                driver.Services[typeof(IAccessControlContextFactory)] = Fake<IAccessControlContextFactory>.Of((m, a) => Fake<IAccessControlContext>.Of((c, ca) =>
                    c.Name == "get_AccessGroups" ? groups.AsQueryable() : c.Name == "get_Cards" ? (object)new List<Card>().AsQueryable() : null));
                // Code 16 is already mapped to group 5. With 18 in another company, the one Lobby
                // code left for company 3 is 17.
                driver.NodeData["AccessGroupMap"] = "5=16";
                host.Reply("QUARIRIAGetAccessGroups", new[]
                {
                    new XML_AccessGroup { AccessGroupID = 16, AccessGroupDescription = "Lobby", CompanyID = 3 },
                    new XML_AccessGroup { AccessGroupID = 17, AccessGroupDescription = "Lobby", CompanyID = 3 },
                    new XML_AccessGroup { AccessGroupID = 18, AccessGroupDescription = "Lobby", CompanyID = 2 },
                });

                Assert.True(new AccessControlHandler().Synchronize(null, new[] { new AccessControlChange { EntityType = AccessControlEntityType.AccessGroup, EntityPk = 4, ChangeType = AccessControlChangeType.Added } }));

                Assert.Equal(enEditMode.NEW_OR_SAVE, host.Sent<XML_EditAccessCodeDocument>("QUARIRIAEditAccessCode", "EditAccessCodeDocument").Single().EditModeEnumerated);
                // The new pair is appended after the existing one with a semicolon.
                Assert.Equal("5=16;4=17", driver.NodeData["AccessGroupMap"]);
            }
        }

        private static XML_Activity Activity(int id, int mnemonic, int readerId)
        {
            return new XML_Activity { AlarmID = id, ResponseMnemonic = mnemonic, DeviceID = readerId, DeviceTypeEnumerated = enDeviceTypes.READER_DEVICE, When = DateTime.Now, Where = "door" };
        }

        private static Dictionary<string, string> Data(string key, string value) => new Dictionary<string, string> { [key] = value };

        private static INodeDataProvider Provider(Dictionary<string, string> data)
        {
            // Set stores argument 1 under key argument 0. Any other call looks up argument 0 and
            // gives null when the key is absent.
            return Fake<INodeDataProvider>.Of((m, a) => m.Name == "Set" ? data[(string)a[0]] = (string)a[1] : data.TryGetValue((string)a[0], out var v) ? v : null);
        }

        [Fact]
        public void CardHolderMapReadsTheOldSwappedFormatAndCommitsTheNewOne()
        {
            // Stored pairs are read as user=cardholder, so "5=12" is user 5 with cardholder 12.
            // "x=1" does not parse and disappears from the committed value.
            var data = Data("CardHolderMap", "5=12;6=13;x=1");
            var map = new CardHolderIdMap(Provider(data));

            Assert.Equal(5, map.FindUser(12));
            Assert.Equal(6, map.FindUser(13));
            // Cardholder 14 joins user 5, which already had 12.
            map.UpdateOrAdd(14, 5);
            Assert.Equal(new[] { 12, 14 }, map.FindCardholderIds(5));
            Assert.True(map.RemoveUserPk(5));
            map.Commit();

            // After user 5 is removed only cardholder 13 of user 6 is left, written as
            // cardholder=user.
            Assert.Equal("13=6", data["CardHolderMap"]);
        }

        [Fact]
        public void AccessCodeMapStaysOneToOneAndPersistsOnlyWhenChanged()
        {
            var data = Data("AccessGroupMap", "4=17;5=20");
            var map = new AccessCodeIdMapping(Provider(data));

            Assert.Equal(17, map.FindAccesCodeId(4));
            // An unmapped group gives -1.
            Assert.Equal(-1, map.FindAccesCodeId(9));
            // Mapping group 4 to code 20 drops group 5, which held 20, and frees 17, so each code
            // keeps one group.
            map.UpdateOrCreateMap(4, 20);
            Assert.Null(map.Find(5));
            Assert.Equal(4, map.FindReverse(20));
            Assert.Null(map.FindReverse(17));
            map.Commit();
            Assert.Equal("4=20", data["AccessGroupMap"]);

            // Two groups on one access code cannot be read back: the map starts empty and the
            // stored value stays until something changes.
            data["AccessGroupMap"] = "4=17;5=17";
            var corrupt = new AccessCodeIdMapping(Provider(data));
            Assert.Equal(-1, corrupt.FindAccesCodeId(4));
            // Nothing changed since loading, so Commit leaves the stored text as it was.
            corrupt.Commit();
            Assert.Equal("4=17;5=17", data["AccessGroupMap"]);
        }

        [Fact]
        public void PropertyBagNumberIsReadOnlyFromItsKeyAsBase10()
        {
            // Key 3 holds ulong.MaxValue in decimal and key 4 a hex literal; key 5 is absent.
            const string bag = "<PropertyBag xmlns=\"urn:XMLPropertyBag\"><KeyPair key=\"3\" value=\"18446744073709551615\"/><KeyPair key=\"4\" value=\"0x1F\"/></PropertyBag>";

            Assert.Equal(ulong.MaxValue, XmlPropertyBagParser.ReadNumber(bag, 3));
            Assert.Null(XmlPropertyBagParser.ReadNumber(bag, 4));
            Assert.Null(XmlPropertyBagParser.ReadNumber(bag, 5));
            // Input that is not XML gives null rather than an exception.
            Assert.Null(XmlPropertyBagParser.ReadNumber(" ", 3));
        }

        [Fact]
        public void ExportRowBecomesOneCardHolderWithOneCardAndNoNulls()
        {
            // With CardNumber 0 the card's number string comes from CardNumberDisplay; once it is
            // 1234, that number is used instead.
            var raw = new DcExportCardRaw { CardHolderId = 8, CardInfoId = 80, CardNumber = 0, CardNumberDisplay = "A12", CompanyId = 2, CustomerCode = 3, Active = true, ExtendedDoorTimes = true };
            // A null personal data value comes out as "", as does the FirstName left unset.
            raw.PersonalData[1] = null;

            var holder = new DcExportToXmlMapper().Map(raw);

            Assert.Equal(8, holder.CardHolderID);
            Assert.Equal("", holder.FirstName);
            Assert.Equal("A12", holder.CardInfo.Single().CardNumberString);
            Assert.Equal(80, holder.CardInfo.Single().CardID);
            Assert.True(holder.ExtendedDoorTimes);
            Assert.Equal("", holder.PersonalData.Single(p => p.PersonalDataID == 1).Data);
            raw.CardNumber = 1234;
            Assert.Equal("1234", new DcExportToXmlMapper().Map(raw).CardInfo.Single().CardNumberString);
        }

        [Fact]
        public void PagedDocumentsRoundTripAsTheirPaginationBase()
        {
            // The serializer is made for the base Pagination type, yet reading back must give
            // XML_ActivityDocument, so the derived type has to be known to the base contract.
            var serializer = new DataContractSerializer(typeof(Pagination));
            var stream = new MemoryStream();
            // The & in the bookmark checks that XML escaping survives the round trip.
            serializer.WriteObject(stream, new XML_ActivityDocument
            {
                Bookmark = "b&1",
                UsePagination = true,
                Activities = new[] { new XML_Activity { AlarmID = 5, ResponseMnemonic = 9552, Who = new who { FirstName = "Ann", LastName = "Lee" }, DeviceTypeEnumerated = enDeviceTypes.READER_DEVICE } }
            });
            stream.Position = 0;

            var back = Assert.IsType<XML_ActivityDocument>(serializer.ReadObject(stream));

            Assert.Equal("b&1", back.Bookmark);
            Assert.Equal("Ann Lee", back.Activities[0].Who.FirstName + " " + back.Activities[0].Who.LastName);
            Assert.Equal(enDeviceTypes.READER_DEVICE, back.Activities[0].DeviceTypeEnumerated);
        }
    }
}
