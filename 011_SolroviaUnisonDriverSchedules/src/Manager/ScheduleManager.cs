/*
 * Keeps the driver's schedule data in memory and serves it to per-node change handler tasks.
 * DoWork reads the database change versions. When day types or special days change, it reloads the
 * default calendar and the always schedule and clears the schedule cache. It raises
 * ScheduleVersion for any watched table and then pulses all tasks. A schedule is built from a
 * schedule node's live time table segments, with one day per live day type. The always schedule is
 * open all day instead and is handed out as a clone. Merge combines two schedules minute by
 * minute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using Autofac;
using Solrovia.Unison.Common;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Reserved;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Core.Behaviour;
using Solrovia.Unison.Driver.Core.TableTracker;
using Solrovia.Unison.Driver.Core.TaskManager;
using Solrovia.Unison.Driver.Core.Version;
using Solrovia.Unison.Driver.IdResolvers;
using Solrovia.Unison.Driver.Loading;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Model.TableTracker;
using Entities = Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.Schedules.Manager
{
    /// <summary>
    /// Loads schedules (schedule nodes and their time table segments) and the active calendar,
    /// and runs the schedule and calendar change handler tasks of each node.
    /// </summary>
    internal sealed class ScheduleManager : BaseManager
    {
        private readonly IUnisonDataContextFactory _dataContextFactory;
        private readonly INodeContextProvider _contextAllocator;
        private readonly IVersionProviderService _versionProvider;
        private readonly ILifetimeScope _container;
        private readonly IDriverLevelCodeHandler _handler;
        private readonly IDriverLogger _logger;
        private readonly IDriverContextInfo _driverContext;
        private readonly DriverSchema _schema;
        private readonly UnisonNodeTypeResolver _typeResolver;
        /// <summary>
        /// Schedules by schedule node key, each tagged with the version it was loaded for; the
        /// cache is cleared whenever day types or special days change.
        /// </summary>
        private readonly Dictionary<int, ScheduleInfo> _scheduleCache = new Dictionary<int, ScheduleInfo>();
        /// <summary>
        /// Guards the lazy loading and reloading of _active and _alwaysSchedule.
        /// </summary>
        private readonly object _loadLock = new object();
        private Calendar _active;
        private Schedule _alwaysSchedule;

        /// <summary>
        /// Only changes on these tables count in DoWork; the versions of other tables are ignored.
        /// </summary>
        public override ITableChangeFilter Filter { get; } = new ManagerTableChangeFilter(
            TableNames.TimeTableSegment,
            TableNames.DayType,
            TableNames.SpecialDay,
            TableNames.Node);

        public ScheduleManager(
            IUnisonDataContextFactory dataContextFactory,
            IChangeHandlerTaskRunner taskRunner,
            INodeContextProvider contextAllocator,
            IVersionProviderService versionProvider,
            ILifetimeScope container,
            IDriverLevelCodeHandler handler,
            IDriverLogger logger,
            IDriverContextInfo driverContext,
            DriverSchema schema,
            UnisonNodeTypeResolver typeResolver) : base(taskRunner, versionProvider)
        {
            _dataContextFactory = dataContextFactory;
            _contextAllocator = contextAllocator;
            _versionProvider = versionProvider;
            _container = container;
            _handler = handler;
            _logger = logger;
            _driverContext = driverContext;
            _schema = schema;
            _typeResolver = typeResolver;
        }

        private long _scheduleVersion;

        /// <summary>
        /// The highest version seen on the schedule tables; schedule tasks read changes up to it.
        /// </summary>
        public long ScheduleVersion
        {
            get => Interlocked.Read(ref _scheduleVersion);
            private set => Interlocked.Exchange(ref _scheduleVersion, value);
        }

        /// <summary>
        /// The default calendar with its special days; loaded on first use and again when day types
        /// or special days change.
        /// </summary>
        public Calendar Active
        {
            get
            {
                lock (_loadLock)
                {
                    // Loaded under the lock on first read; DoWork replaces it under the same lock,
                    // so readers get either the old or the new calendar.
                    return _active ?? (_active = LoadActiveCalendar());
                }
            }
        }

        /// <summary>
        /// The always schedule: the first access schedule node, open all day on every day type.
        /// </summary>
        public Schedule AlwaysSchedule
        {
            get
            {
                lock (_loadLock)
                {
                    // A null result is not kept, so each read queries again until such a node
                    // exists.
                    return _alwaysSchedule ?? (_alwaysSchedule = LoadAlwaysSchedule());
                }
            }
        }

        /// <summary>
        /// Yields a task only for each handler interface registered for the node type. Each task
        /// gets its own version record, keyed by the node and the handler's name, so the two tasks
        /// of one node track their progress apart.
        /// </summary>
        protected override IEnumerable<IHandlerTask> GetHandlerTasks<TNodeType>(INodeEssence node)
        {
            if (_container.IsRegistered<IScheduleChangeHandler<TNodeType>>())
            {
                yield return new ScheduleChangeHandlerTask<TNodeType>(
                    _dataContextFactory,
                    this,
                    _versionProvider.GetOrCreate(node.Pk, "ScheduleChangeHandler"),
                    _contextAllocator,
                    _container,
                    _logger,
                    _handler,
                    _driverContext);
            }

            if (_container.IsRegistered<ICalendarChangeHandler<TNodeType>>())
            {
                yield return new CalendarChangeHandlerTask<TNodeType>(
                    this,
                    _versionProvider.GetOrCreate(node.Pk, "CalendarChangeHandler"),
                    _contextAllocator,
                    _container,
                    _logger,
                    _handler);
            }
        }

        public override void DoWork()
        {
            var dbVersionInfo = GetDatabaseVersionInfo();
            var tableVersions = dbVersionInfo.Where(v => Filter.InterestedInTable(v.TableName)).ToList();

            // When no watched table has changed, only the manager version moves on.
            if (tableVersions.Any())
            {
                // Day types shape the always schedule and the calendar; special days the calendar.
                if (tableVersions.Any(v => v.TableName == TableNames.DayType || v.TableName == TableNames.SpecialDay))
                {
                    lock (_loadLock)
                    {
                        _active = LoadActiveCalendar();
                        _alwaysSchedule = LoadAlwaysSchedule();
                    }

                    // Cached schedules hold the old day types, so they are dropped along with
                    // them.
                    lock (_scheduleCache)
                    {
                        _scheduleCache.Clear();
                    }
                }

                // Example: segment version 40 and node version 52 give ScheduleVersion 52. Node
                // and segment changes alone do not clear the cache, since GetScheduleInfo reloads
                // when asked for a higher version.
                ScheduleVersion = tableVersions.Max(v => v.Version);
            }

            // Taken from the whole database version, even when no watched table changed.
            ManagerVersion = dbVersionInfo.DbVersion;

            // Called on every pass, whether or not a watched table changed.
            Tasks.PulseAll();
        }

        /// <summary>
        /// The schedule of a schedule node with its create version and deletion, or null when the
        /// node does not exist. A schedule already loaded at this version or later is reused.
        /// </summary>
        public ScheduleInfo GetScheduleInfo(int schedulePk, long version)
        {
            lock (_scheduleCache)
            {
                // Example: with a schedule cached at version 40, a request for 35 or 40 reuses it
                // and a request for 45 reloads it.
                if (_scheduleCache.TryGetValue(schedulePk, out var cached) && cached.Version >= version)
                {
                    return cached;
                }
            }

            // The load runs outside the lock, so two callers may load the same node, and the later
            // store wins.
            using (var context = _dataContextFactory.NewContext())
            {
                // Deleted nodes are loaded too and reported through IsDeleted, unlike in
                // LoadSchedule.
                var node = context.Nodes.FirstOrDefault(n => n.Pk == schedulePk);
                if (node == null)
                {
                    return null;
                }

                // Version is the requested version, not the node's row version. The always
                // schedule node gets the shared always schedule itself, not a clone.
                var info = new ScheduleInfo
                {
                    CreateVersion = node.CreateVersion,
                    Version = version,
                    IsDeleted = node.IsDeleted,
                    Schedule = schedulePk == AlwaysSchedule?.Pk ? AlwaysSchedule : BuildSchedule(context, node, null)
                };

                lock (_scheduleCache)
                {
                    _scheduleCache[schedulePk] = info;
                }

                return info;
            }
        }

        public int? GetSchedulePk(PropertyInfo propertyInfo, int nodePk)
        {
            // Null when the resolver knows no id for the property.
            var propertyId = _typeResolver.ResolvePropertyId(propertyInfo);
            if (!propertyId.HasValue)
            {
                return null;
            }

            // A schedule property is stored as a relation from the node to the schedule node.
            using (var context = _dataContextFactory.NewContext())
            {
                // The first live relation of that property type wins; the result is null when
                // there is none.
                return context.NodeRelations
                    .Where(r => r.OwnerNodeFk == nodePk && r.LocalType == propertyId.Value && !r.IsDeleted)
                    .Select(r => (int?)r.TargetNodeFk)
                    .FirstOrDefault();
            }
        }

        public int? GetSchedulePk<T>(Expression<Func<T, object>> prop, int nodePk) => GetSchedulePk(PropertyHelper.FindProperty(prop), nodePk);

        public Schedule LoadSchedule<T>(Expression<Func<T, object>> prop, int nodePk) => LoadSchedule(PropertyHelper.FindProperty(prop), nodePk);

        public Schedule LoadSchedule(PropertyInfo propertyInfo, int nodePk)
        {
            var schedule = LoadSchedule(GetSchedulePk(propertyInfo, nodePk));
            // The type name comes from the property's schedule data; without it, TypeName is left
            // as built.
            var typeName = _typeResolver.PropertyScheduleData(propertyInfo)?.ScheduleTypeName;
            if (schedule != null && typeName != null)
            {
                // Keeps the text after the last dot, so X.Y.Z becomes Z; a name without a dot
                // stays whole, since LastIndexOf gives -1.
                schedule.TypeName = typeName.Substring(typeName.LastIndexOf('.') + 1);
            }

            return schedule;
        }

        /// <summary>
        /// A new schedule object for the schedule node, or null when there is none.
        /// </summary>
        public Schedule LoadSchedule(int? schedulePk)
        {
            if (!schedulePk.HasValue)
            {
                return null;
            }

            // The always schedule is handed out as a clone, so a caller's changes cannot reach the
            // shared copy.
            if (schedulePk == AlwaysSchedule?.Pk)
            {
                return (Schedule)AlwaysSchedule.Clone();
            }

            using (var context = _dataContextFactory.NewContext())
            {
                // A deleted or missing node gives null.
                var node = context.Nodes.FirstOrDefault(n => n.Pk == schedulePk.Value && !n.IsDeleted);
                return node == null ? null : BuildSchedule(context, node, null);
            }
        }

        /// <summary>
        /// The schedules of the platform's access schedule types, in key order (the always schedule
        /// first).
        /// </summary>
        public IEnumerable<Schedule> LoadAccessSchedules() => LoadSchedulesOfType(ReservedDriver.DriverSchema);

        /// <summary>
        /// The schedules of this driver's own schedule types, in key order.
        /// </summary>
        public IEnumerable<Schedule> LoadConfigSchedules() => LoadSchedulesOfType(_schema);

        /// <summary>
        /// A copy of schedule1 where each minute takes the higher level of the two schedules on the
        /// same day type; a day type only schedule2 has is copied over.
        /// </summary>
        public Schedule Merge(Schedule schedule1, Schedule schedule2)
        {
            if (schedule1 == null || schedule2 == null)
            {
                // With one schedule missing, the result is a clone of the other; with both
                // missing, it is null.
                return (Schedule)(schedule1 ?? schedule2)?.Clone();
            }

            // The key, id, name and type name come from schedule1.
            var merged = new Schedule { Pk = schedule1.Pk, Id = schedule1.Id, Name = schedule1.Name, TypeName = schedule1.TypeName };
            foreach (var day in schedule1.Days)
            {
                // Days pair by day type key; two days with no day type also pair, since both keys
                // are null.
                var other = schedule2.Days.FirstOrDefault(d => d.DayType?.Pk == day.DayType?.Pk);
                if (other == null)
                {
                    merged.AddScheduleDay((ScheduleDay)day.Clone());
                    continue;
                }

                // One level per minute of the day, 0 where no interval covers it; interval bounds
                // are clamped to 0..1440.
                var levels = new int[1440];
                foreach (var interval in day.Intervals.Concat(other.Intervals))
                {
                    for (var minute = Math.Max(interval.Start, 0); minute < Math.Min(interval.End, 1440); minute++)
                    {
                        levels[minute] = Math.Max(levels[minute], interval.Level);
                    }
                }

                var mergedDay = new ScheduleDay { DayType = (DayType)day.DayType?.Clone() };
                // Runs of equal level become intervals, level-0 gaps included. Example: intervals
                // 60-120 at level 1 and 90-180 at level 2 give 0-60 L0, 60-90 L1, 90-180 L2 and
                // 180-1440 L0.
                for (int start = 0, minute = 1; minute <= 1440; minute++)
                {
                    if (minute == 1440 || levels[minute] != levels[start])
                    {
                        mergedDay.AddInterval(new ScheduleInterval { Start = start, Length = minute - start, Level = levels[start] });
                        start = minute;
                    }
                }

                merged.AddScheduleDay(mergedDay);
            }

            // Day types present only in schedule2 are appended after the merged ones.
            foreach (var day in schedule2.Days.Where(d => schedule1.Days.All(s => s.DayType?.Pk != d.DayType?.Pk)))
            {
                merged.AddScheduleDay((ScheduleDay)day.Clone());
            }

            return merged;
        }

        private List<Schedule> LoadSchedulesOfType(DriverSchema schema)
        {
            // A node matches when its device type is the schema's own and its node type is one of
            // the schema's schedule types.
            var scheduleTypeIds = schema.ScheduleRepository.GetSchedules().Select(s => s.ScheduleTypeId).ToList();
            var deviceTypeId = schema.Id;
            // Read once before the query, so the always schedule's key is compared in memory.
            var alwaysPk = AlwaysSchedule?.Pk;

            using (var context = _dataContextFactory.NewContext())
            {
                var nodes = context.Nodes
                    .Where(n => !n.IsDeleted && n.NodeType.DeviceType.DeviceTypeID == deviceTypeId && scheduleTypeIds.Contains(n.NodeType.NodeTypeId))
                    .OrderBy(n => n.Pk)
                    .ToList();

                // Day types are read once and shared by every schedule built here.
                var dayTypes = LoadDayTypes(context);
                // The always schedule node keeps its all-day form rather than its segments.
                return nodes.Select(n => n.Pk == alwaysPk ? (Schedule)AlwaysSchedule.Clone() : BuildSchedule(context, n, dayTypes)).ToList();
            }
        }

        private Schedule BuildSchedule(IUnisonDataContext context, Entities.Node node, List<DayType> dayTypes)
        {
            dayTypes = dayTypes ?? LoadDayTypes(context);
            // Segments are read once for the node and split by day type below; segments of a day
            // type that is no longer live are left out.
            var segments = context.TimeTableSegments.Where(s => s.Node_fk == node.Pk && !s.IsDeleted).ToList();

            var schedule = NewSchedule(node);
            // Every live day type gets a day, which is empty when the node has no segments for it.
            foreach (var dayType in dayTypes)
            {
                var day = new ScheduleDay { DayType = dayType };
                day.AddIntervals(segments
                    .Where(s => s.DayType_fk == dayType.Pk)
                    .OrderBy(s => s.StartMinute)
                    .Select(s => new ScheduleInterval { Start = s.StartMinute, Length = s.Length, Level = s.Level }));
                schedule.AddScheduleDay(day);
            }

            return schedule;
        }

        /// <summary>
        /// Id stays null when no id resolver is registered.
        /// </summary>
        private Schedule NewSchedule(Entities.Node node) => new Schedule
        {
            Pk = node.Pk,
            Name = node.Name,
            Id = _container.ResolveOptional<IScheduleIdResolver>()?.ResolveId(node.Pk)
        };

        /// <summary>
        /// The live day types in key order; Index is the position in that order, and a WeekDayID of
        /// 0 to 6 is the day of the week (Sunday is 0).
        /// </summary>
        private static List<DayType> LoadDayTypes(IUnisonDataContext context)
        {
            // Rows are read before the indexed Select, which then runs in memory. Example:
            // WeekDayID 3 becomes Wednesday, while 7 or -1 gives no weekday.
            return context.DayTypes
                .Where(d => !d.IsDeleted)
                .OrderBy(d => d.Pk)
                .ToList()
                .Select((d, i) => new DayType
                {
                    Index = i,
                    Name = d.Name,
                    DayOfWeek = d.WeekDayID >= 0 && d.WeekDayID <= 6 ? (DayOfWeek?)d.WeekDayID : null,
                    Pk = d.Pk,
                    Version = d.Version
                })
                .ToList();
        }

        private Schedule LoadAlwaysSchedule()
        {
            // First requires the reserved schema to list at least one schedule type; its first
            // type is the always schedule's.
            var scheduleTypeId = ReservedDriver.DriverSchema.ScheduleRepository.GetSchedules().Select(s => s.ScheduleTypeId).First();
            var deviceTypeId = ReservedDriver.DriverSchema.Id;

            using (var context = _dataContextFactory.NewContext())
            {
                // The lowest live node key of that type is taken.
                var node = context.Nodes
                    .Where(n => !n.IsDeleted && n.NodeType.DeviceType.DeviceTypeID == deviceTypeId && n.NodeType.NodeTypeId == scheduleTypeId)
                    .OrderBy(n => n.Pk)
                    .FirstOrDefault();
                if (node == null)
                {
                    return null;
                }

                var schedule = NewSchedule(node);
                foreach (var dayType in LoadDayTypes(context))
                {
                    var day = new ScheduleDay { DayType = dayType };
                    // Each live day type gets only the AlwaysOn interval.
                    day.AddInterval(ScheduleInterval.AlwaysOn);
                    schedule.AddScheduleDay(day);
                }

                return schedule;
            }
        }

        /// <summary>
        /// The default calendar's live special days, or an empty calendar when there is no default
        /// one. Its version is the highest row version of the calendar, its special days (deleted
        /// ones too) and the day types.
        /// </summary>
        private Calendar LoadActiveCalendar()
        {
            using (var context = _dataContextFactory.NewContext())
            {
                var dayTypes = LoadDayTypes(context);
                // The lowest key wins when several live calendars are marked default.
                var calendar = context.Calendars.Where(c => c.IsDefault && !c.IsDeleted).OrderBy(c => c.Pk).FirstOrDefault();
                if (calendar == null)
                {
                    return new Calendar(null, new CalendarDay[0], 0);
                }

                // Deleted special days are read too, so deleting one still raises the calendar
                // version.
                var specialDays = context.SpecialDays.Where(s => s.Calendar_fk == calendar.Pk).ToList();
                // Max never sees an empty list, since the calendar's own version is always added.
                var version = specialDays.Select(s => s.Version)
                    .Concat(dayTypes.Select(d => d.Version))
                    .Concat(new[] { calendar.Version })
                    .Max();

                // Built over in-memory lists, so enumerating the days later does not need the
                // disposed context. A day whose day type is no longer live gets a null DayType.
                var days = specialDays
                    .Where(s => !s.IsDeleted)
                    .OrderBy(s => s.NextDate)
                    .Select(s => new CalendarDay
                    {
                        Name = s.Name,
                        DayType = dayTypes.FirstOrDefault(d => d.Pk == s.DayType_fk),
                        NextDate = s.NextDate,
                        Recurrence = (int)s.Recurring
                    });

                return new Calendar(calendar.Name, days, version);
            }
        }
    }
}
