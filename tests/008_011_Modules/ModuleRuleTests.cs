/*
 * Checks the driver modules' rules for access control, user data fields, alarms, card profiles,
 * schedules and calendars against in-memory data built with FakeUnisonData. Dependencies a test
 * does not exercise are passed as null. Each test builds its own data, so tests share no state.
 * The schedule and calendar tests share the ScheduleData and NewScheduleManager helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Reserved;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.AccessControl;
using Solrovia.Unison.Driver.AccessControl.Manager;
using Solrovia.Unison.Driver.AccessControl.Versioning;
using Solrovia.Unison.Driver.Alarms;
using Solrovia.Unison.Driver.Alarms.Manager;
using Solrovia.Unison.Driver.CardProfiles;
using Solrovia.Unison.Driver.CardProfiles.Manager;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Schedules;
using Solrovia.Unison.Driver.Schedules.Manager;
using Solrovia.Unison.Model.Entities;
using Xunit;

namespace Tests.Modules
{
    public class ModuleRuleTests
    {
        /// <summary>
        /// Serves as the generic type argument for the handlers and as the property source for
        /// UserDataProvider. Note carries no attribute, so the provider has to match it to a data
        /// field by name.
        /// </summary>
        private class Door { public string Note { get; set; } }

        [Fact]
        public void AccessControl_ChangeSetFollowsLinksToTheNodeTreePath()
        {
            // Only AccessControlMap and GetChanges are used, so every dependency except the log
            // can be null.
            var manager = new AccessControlManager(null, null, null, null, null, new NullLog(), null);
            var map = manager.AccessControlMap;
            // The chain under test runs from tree path \1\2\ to group 10, then to user 20, then to
            // cards 30 and 31. \1\2\ lies under \1\, so a query at \1\ reaches group 10.
            map.AddOrUpdate(new AccessGroupMemberVersion { Pk = 1, GroupPk = 10, TreePath = @"\1\2\", CreateVersion = 1, UpdateVersion = 1 });
            map.AddOrUpdate(new AccessGroupUserVersion { Pk = 2, UserPk = 20, GroupPk = 10, CreateVersion = 1, UpdateVersion = 1 });
            map.AddOrUpdate(new UserVersion { Pk = 20, CreateVersion = 1, UpdateVersion = 1 });
            map.AddOrUpdate(new CardVersion { Pk = 30, UserPk = 20, CreateVersion = 1, UpdateVersion = 1 });
            // Card 31 was created at version 5, which is after the query's version 1. Card 30 was
            // created at version 1, which is not after it, so only 31 counts as added.
            map.AddOrUpdate(new CardVersion { Pk = 31, UserPk = 20, CreateVersion = 5, UpdateVersion = 5 });
            // Card 40 belongs to user 99, who has no group link, so it is outside the node's tree.
            map.AddOrUpdate(new CardVersion { Pk = 40, UserPk = 99, CreateVersion = 5, UpdateVersion = 5 });

            // A card added since version 1 for a user linked to the node is added; a card of an
            // unlinked user is not reported.
            var added = manager.GetChanges(1, @"\1\");
            // 5 is the highest version stored in the map at this point.
            Assert.Equal(5, added.Version);
            Assert.Equal(new[] { 31 }, added.FilterAdded(AccessControlEntityType.Card));
            // Exactly one change is reported, so neither user 20 nor card 30 shows up as added.
            Assert.Single(added.ToList());

            // Removing the user's only membership removes the user and all its live cards.
            map.AddOrUpdate(new AccessGroupUserVersion { Pk = 2, UserPk = 20, GroupPk = 10, CreateVersion = 1, UpdateVersion = 6, IsDeleted = true });
            // The membership was deleted at version 6, which is inside a window starting at 5.
            // Card 30 is removed as well, even though it predates the window.
            var removed = manager.GetChanges(5, @"\1\");
            Assert.Equal(new[] { 20 }, removed.FilterRemoved(AccessControlEntityType.User));
            // Sorted first, so the check does not depend on the order the cards come back in.
            Assert.Equal(new[] { 30, 31 }, removed.FilterRemoved(AccessControlEntityType.Card).OrderBy(c => c));

            // Another branch of the tree never had them.
            Assert.True(manager.GetChanges(5, @"\7\").IsEmpty);
        }

        [Fact]
        public void AccessControl_UndecoratedPropertyIsWrittenToItsDatabaseField()
        {
            // Field 4 is named after the property Note and has the separate ID 7. With<UserData>()
            // supplies the empty table the provider writes into.
            var data = new FakeUnisonData()
                .With(new UserDataField { Pk = 4, Name = "Note", UserDataFieldID = 7, DeviceTypeFk = 0 })
                .With<UserData>();
            var provider = new UserDataProvider(ReservedDriver.DriverSchema, (IDriverContextInfo)FakeUnisonData.Default(typeof(IDriverContextInfo)), null, data);

            provider.SetProperty<Door>(new User { Pk = 20 }, d => d.Note, "Night shift");

            // Single() proves that exactly one row was written for the one property.
            var row = data.NewContext().UserDatas.Single();
            Assert.Equal("Night shift", row.Value);
            // The row points at the field's Pk (4), not at its UserDataFieldID (7).
            Assert.Equal(4, row.UserDataField.Pk);
        }

        [Fact]
        public void Alarms_ChangeReachesTheHandlerFunctionsAsTheirAlarmChangeType()
        {
            AlarmChangeSet received = null;
            // Only Update is supplied, and it captures the change set it receives.
            var handler = new AlarmChangeHandler<Door>(new AlarmChangeHandlerFunctions { Update = (nc, cs) => { received = cs; return true; } });
            // The expected mapping is: Added gives Create, Updated with only AckDate gives
            // Acknowledge, Updated with CloseDate gives Close, and Deleted gives Close.
            var changes = new[]
            {
                new AlarmChange { ChangeType = ChangeType.Added, ChangeData = new AlarmInfo { Pk = 1 } },
                new AlarmChange { ChangeType = ChangeType.Updated, ChangeData = new AlarmInfo { Pk = 2, AckDate = DateTime.UtcNow } },
                new AlarmChange { ChangeType = ChangeType.Updated, ChangeData = new AlarmInfo { Pk = 3, AckDate = DateTime.UtcNow, CloseDate = DateTime.UtcNow } },
                new AlarmChange { ChangeType = ChangeType.Deleted, ChangeData = new AlarmInfo { Pk = 4 } },
            };

            // Update and Synchronize are called through the interface type.
            IUpdateHandler<Door, AlarmInfo, AlarmChangeSet> asHandler = handler;
            // The version 12 passed in here must carry through to the set the callback receives.
            Assert.True(asHandler.Update(null, new AlarmChangeSet(changes, 12)));

            Assert.Equal(12, received.Version);
            Assert.Equal("Create Acknowledge Close Close", string.Join(" ", received.Select(c => c.AlarmChangeType)));
            // Synchronize is not supported and throws NotImplementedException.
            Assert.Throws<NotImplementedException>(() => asHandler.Synchronize(null, new AlarmInfo[0]));
        }

        [Fact]
        public void CardProfiles_ChangesInTheWindow_FieldEditsUpdateTheirProfile_DeletionWins()
        {
            CardProfile Profile(int pk, string name, long created, long version, bool deleted, params CardProfileField[] fields) =>
                new CardProfile { Pk = pk, Name = name, CreateVersion = created, Version = version, IsDeleted = deleted, CardProfileFields = fields.ToList() };
            // This field edit at version 7 falls inside the (5,9] window even though its profile's
            // own version is 3. The deleted field must not be counted.
            var fieldEdit = new CardProfileField { CardProfileFk = 1, FieldLength = 8, Version = 7 };
            var goneField = new CardProfileField { CardProfileFk = 1, IsDeleted = true, Version = 1 };
            // In the window (5,9], Visitor was created at 6 and Old was deleted at 8. Later (10)
            // and Quiet (2) fall outside.
            var data = new FakeUnisonData()
                .With(Profile(1, "Badge", 2, 3, false, fieldEdit, goneField),
                      Profile(2, "Visitor", 6, 6, false),
                      Profile(3, "Old", 1, 8, true),
                      Profile(4, "Later", 10, 10, false),
                      Profile(5, "Quiet", 1, 2, false))
                .With(fieldEdit, goneField);
            var task = new CardProfileChangeHandlerTask<Door>(data, null, null, null, null, new NullLog(), new DriverLevelCodeHandler());

            // GetChanges is non-public, so it is invoked by reflection. Its second parameter is
            // passed by reference, and reflection writes the new value back into the args array.
            var getChanges = typeof(CardProfileChangeHandlerTask<Door>).GetMethod("GetChanges", BindingFlags.NonPublic | BindingFlags.Instance);

            var args = new object[] { 5L, 9L };
            var changes = (ChangeSet<CardProfileInfo>)getChanges.Invoke(task, args);

            // The end of the window drops from 9 to 8, the highest version among the reported
            // changes: field 7, Visitor 6 and Old 8.
            Assert.Equal(8L, args[1]);
            // Badge reports one field because its deleted field is dropped. Old is reported as
            // Deleted even though it was created before the window.
            Assert.Equal("Badge Updated 1, Visitor Added 0, Old Deleted 0",
                         string.Join(", ", Enumerable.Range(0, changes.Count).Select(i => changes[i])
                                                     .Select(c => $"{c.ChangeData.Name} {c.ChangeType} {c.ChangeData.Fields.Count()}")));

            // Badge is in (0,5] but its field was edited at 7: the new version stays at 5, so the
            // next window still covers Visitor, added at 6.
            var earlier = new object[] { 0L, 5L };
            getChanges.Invoke(task, earlier);
            Assert.Equal(5L, earlier[1]);
        }

        /// <summary>
        /// Builds three schedule nodes, the day types Monday (WeekDayID 1) and Holiday (WeekDayID
        /// 8), and the segments passed in.
        /// </summary>
        private static FakeUnisonData ScheduleData(params TimeTableSegment[] segments)
        {
            var reserved = ReservedDriver.DriverSchema;
            // The node type uses the reserved schema's first schedule type, which makes
            // LoadAccessSchedules return these nodes.
            var accessType = new NodeType
            {
                NodeTypeId = reserved.ScheduleRepository.GetSchedules().First().ScheduleTypeId,
                DeviceType = new DeviceType { DeviceTypeID = reserved.Id }
            };
            return new FakeUnisonData()
                .With(new Node { Pk = 3, Name = "Always", NodeType = accessType },
                      new Node { Pk = 5, Name = "Office", NodeType = accessType },
                      new Node { Pk = 6, Name = "Late", NodeType = accessType })
                .With(new Solrovia.Unison.Model.Entities.DayType { Pk = 1, Name = "Monday", WeekDayID = 1 },
                      new Solrovia.Unison.Model.Entities.DayType { Pk = 2, Name = "Holiday", WeekDayID = 8 })
                .With(segments);
        }

        /// <summary>
        /// The Autofac container is built empty. The null arguments are not reached by these tests.
        /// </summary>
        private static ScheduleManager NewScheduleManager(FakeUnisonData data) =>
            new ScheduleManager(data, null, null, null, new ContainerBuilder().Build(), null, new NullLog(), null, null, null);

        [Fact]
        public void Schedules_ResolvedFromSegmentsPerDayType_AlwaysScheduleFirst()
        {
            // StartMinute 480 is 08:00, and a length of 600 minutes ends at 18:00. The deleted
            // Holiday segment leaves Holiday with no intervals.
            var manager = NewScheduleManager(ScheduleData(
                new TimeTableSegment { Node_fk = 5, DayType_fk = 1, StartMinute = 480, Length = 600, Level = 1 },
                new TimeTableSegment { Node_fk = 5, DayType_fk = 2, StartMinute = 0, Length = 60, Level = 1, IsDeleted = true }));

            var office = manager.LoadSchedule(5);
            Assert.Equal(new[] { "Monday", "Holiday" }, office.Days.Select(d => d.DayType.Name));
            // WeekDayID 1 maps to Monday. WeekDayID 8 has no DayOfWeek, which is why Holiday's is
            // null.
            Assert.Equal(DayOfWeek.Monday, office.Days.First().DayType.DayOfWeek);
            Assert.Null(office.Days.Last().DayType.DayOfWeek);
            Assert.Equal("08:00 - 18:00 (Level=1)", office.Days.First().Intervals.Single().ToString());
            Assert.Empty(office.Days.Last().Intervals);

            var access = manager.LoadAccessSchedules().ToList();
            // The node with no segments, Always (Pk 3), comes first.
            Assert.Equal(new[] { 3, 5, 6 }, access.Select(s => s.Pk));
            // Every day of Always holds a single AlwaysOn interval.
            Assert.All(access[0].Days, d => Assert.Equal(ScheduleInterval.AlwaysOn, d.Intervals.Single()));
            // An unknown node gives null rather than throwing.
            Assert.Null(manager.LoadSchedule(99));
        }

        [Fact]
        public void Schedules_MergeTakesTheHigherLevelOfEachMinute()
        {
            // The Late segment runs from 17:00 (1020) to 20:00. It overlaps Office's 08:00 to
            // 18:00 at the same level, so the two join.
            var manager = NewScheduleManager(ScheduleData(
                new TimeTableSegment { Node_fk = 5, DayType_fk = 1, StartMinute = 480, Length = 600, Level = 1 },
                new TimeTableSegment { Node_fk = 6, DayType_fk = 1, StartMinute = 1020, Length = 180, Level = 1 }));

            var merged = manager.Merge(manager.LoadSchedule(5), manager.LoadSchedule(6));

            // The merged schedule keeps the first schedule's Pk.
            Assert.Equal(5, merged.Pk);
            Assert.Equal("DayType: Monday Intervals: [08:00 - 20:00 (Level=1)]", merged.Days.First().ToString());
            // The interval lengths add up to 1440, a whole day, while the day's text shows only
            // the level-1 interval.
            Assert.Equal(1440, merged.Days.First().Intervals.Sum(i => i.Length));
            // Merging with null gives back the first schedule.
            Assert.Equal(merged, manager.Merge(merged, null));
        }

        [Fact]
        public void Calendar_ActiveIsTheDefaultCalendarsLiveSpecialDays()
        {
            // Main is the default calendar. Its special days are New Year (version 9) and Gone
            // (deleted, version 11). Elsewhere belongs to the other calendar.
            var data = ScheduleData()
                .With(new Solrovia.Unison.Model.Entities.Calendar { Pk = 1, Name = "Other" },
                      new Solrovia.Unison.Model.Entities.Calendar { Pk = 2, Name = "Main", IsDefault = true, Version = 4 })
                .With(new SpecialDay { Calendar_fk = 2, Name = "New Year", DayType_fk = 2, NextDate = new DateTime(2031, 1, 1), Recurring = SpecialDayRecurringType.Yearly, Version = 9 },
                      new SpecialDay { Calendar_fk = 2, Name = "Gone", DayType_fk = 2, NextDate = new DateTime(2031, 2, 1), IsDeleted = true, Version = 11 },
                      new SpecialDay { Calendar_fk = 1, Name = "Elsewhere", DayType_fk = 2, NextDate = new DateTime(2031, 3, 1) });

            var active = NewScheduleManager(data).Active;

            Assert.Equal("Main", active.Name);
            // Single() shows that the deleted day and the other calendar's day are both left out.
            var day = active.Days.Single();
            Assert.Equal("New Year", day.Name);
            Assert.Equal("Holiday", day.DayType.Name);
            Assert.Equal(2, day.Recurrence);
            // 11 is the highest of the calendar's 4 and its special days' 9 and 11, so the deleted
            // day's version still counts.
            Assert.Equal(11, active.Version);
        }
    }
}
