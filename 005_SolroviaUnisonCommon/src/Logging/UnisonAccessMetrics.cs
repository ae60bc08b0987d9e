/*
 * Publishes access-control counts through System.Diagnostics.Metrics. ObserableMetric holds three
 * counters (added, deleted, updated) and an observable up-down counter whose callback reads a
 * running TotalCount. Each subclass creates its instruments on a shared Meter under its own names,
 * all tagged with UnisonAccessMetrics.Tags. UnisonAccessMetrics creates one meter and one metric
 * object each for users, cards and access groups, and its methods pass straight through to them.
 * Add and Delete move the running total with their counters, Update only counts, and SetTotal
 * overwrites the total without touching any counter.
 */
using System.Diagnostics.Metrics;

using Microsoft.Extensions.Configuration;

namespace Solrovia.Unison.Common.Logging;

/// <summary>
/// The instrument properties stay null here and are assigned by each derived constructor, so a
/// subclass must set all four before any Add, Delete or Update call.
/// </summary>
public abstract class ObserableMetric
{
   protected ObserableMetric()
   {

   }
   /// <summary>
   /// Running total that the observable counter reports each time it is collected; it is not an
   /// instrument itself, so it only changes through Add, Delete and SetTotal.
   /// </summary>
   protected int TotalCount { get; set; } = 0;
   protected Counter<int> AddedCounter { get; set; } = default!;
   protected Counter<int> DeletedCounter { get; set; } = default!;
   protected Counter<int> UpdatedCounter { get; set; } = default!;
   /// <summary>
   /// Kept so the observable instrument stays referenced; its values come from the callback that
   /// reads TotalCount.
   /// </summary>
   protected ObservableUpDownCounter<int> TotalCounter { get; set; } = default!;
   public void Add()
   {
      AddedCounter.Add(1);
      TotalCount++;
   }

   /// <summary>
   /// Moves the counter and the total by the same amount: with a total of 5, Add(3) records 3 on
   /// the added counter and leaves the total at 8.
   /// </summary>
   public void Add(int delta)
   {
      AddedCounter.Add(delta);
      TotalCount += delta;
   }
   public void Delete()
   {
      DeletedCounter.Add(1);
      TotalCount--;
   }
   /// <summary>
   /// No lower bound is applied, so a total of 1 followed by Delete(3) reports -2.
   /// </summary>
   public void Delete(int delta)
   {
      DeletedCounter.Add(delta);
      TotalCount -= delta;
   }
   /// <summary>
   /// Update counts changes to existing items and leaves TotalCount as it is.
   /// </summary>
   public void Update()
   {
      UpdatedCounter.Add(1);
   }
   public void Update(int delta)
   {
      UpdatedCounter.Add(delta);
   }
   /// <summary>
   /// Replaces the running total outright; later Add and Delete calls move it from this new value.
   /// </summary>
   public void SetTotal(int count)
   {
      TotalCount = count;
   }
}
public class ObserableUsersMetric : ObserableMetric
{
   public ObserableUsersMetric(Meter meter) : base()
   {
      // The observable callback closes over this instance, so the reported count follows this
      // object's TotalCount.
      AddedCounter = meter.CreateCounter<int>("unison.access.users.added", "{users}", "Users added to the system.", UnisonAccessMetrics.Tags);
      DeletedCounter = meter.CreateCounter<int>("unison.access.users.deleted", "{users}", "Users deleted from the system.", UnisonAccessMetrics.Tags);
      UpdatedCounter = meter.CreateCounter<int>("unison.access.users.updated", "{users}", "Users updated in the system.", UnisonAccessMetrics.Tags);
      TotalCounter = meter.CreateObservableUpDownCounter<int>("unison.access.users.count", () => TotalCount, "{users}", "Total number of users in the system.", UnisonAccessMetrics.Tags);
   }
}

public class ObserableCardsMetric : ObserableMetric
{
   public ObserableCardsMetric(Meter meter) : base()
   {
      AddedCounter = meter.CreateCounter<int>("unison.access.cards.added", "{users}", "Cards added to the system.", UnisonAccessMetrics.Tags);
      DeletedCounter = meter.CreateCounter<int>("unison.access.cards.deleted", "{users}", "Cards deleted from the system.", UnisonAccessMetrics.Tags);
      UpdatedCounter = meter.CreateCounter<int>("unison.access.cards.updated", "{users}", "Cards updated in the system.", UnisonAccessMetrics.Tags);
      TotalCounter = meter.CreateObservableUpDownCounter<int>("unison.access.cards.count", () => TotalCount, "{cards}", "Total number of cards in the system.", UnisonAccessMetrics.Tags);
   }
}

public class ObserableAccessGroupsMetric : ObserableMetric
{
   public ObserableAccessGroupsMetric(Meter meter) : base()
   {
      AddedCounter = meter.CreateCounter<int>("unison.access.access_groups.added", "{users}", "Access Groups added to the system.", UnisonAccessMetrics.Tags);
      DeletedCounter = meter.CreateCounter<int>("unison.access.access_groups.deleted", "{users}", "Access Groups deleted from the system.", UnisonAccessMetrics.Tags);
      UpdatedCounter = meter.CreateCounter<int>("unison.access.access_groups.updated", "{users}", "Access Groups updated in the system.", UnisonAccessMetrics.Tags);
      TotalCounter = meter.CreateObservableUpDownCounter<int>("unison.access.access_groups.count", () => TotalCount, "{access groups}", "Total number of access groups in the system.", UnisonAccessMetrics.Tags);
   }
}

public class UnisonAccessMetrics
{
   private ObserableUsersMetric UsersMetric { get; }
   private ObserableCardsMetric CardsMetric { get; }
   private ObserableAccessGroupsMetric AccessGroupsMetric { get; }

   /// <summary>
   /// One meter named "UnisonAccessMetrics" is shared by all three metric objects; the
   /// configuration argument is not read.
   /// </summary>
   public UnisonAccessMetrics(IMeterFactory meterFactory, IConfiguration configuration)
   {
      var meter = meterFactory.Create("UnisonAccessMetrics");
      UsersMetric = new ObserableUsersMetric(meter);
      CardsMetric = new ObserableCardsMetric(meter);
      AccessGroupsMetric = new ObserableAccessGroupsMetric(meter);
   }

   /// <summary>
   /// A new list is built on each access; every instrument created above carries the tag
   /// unison.category=AccessControl.
   /// </summary>
   public static IEnumerable<KeyValuePair<string, object?>> Tags => new List<KeyValuePair<string, object?>>()
            {
               new KeyValuePair<string, object?>("unison.category", "AccessControl")
            };
   public void AddUser()
   {
      UsersMetric.Add();
   }
   public void DeleteUser()
   {
      UsersMetric.Delete();
   }
   public void UpdateUser()
   {
      UsersMetric.Update();
   }
   /// <summary>
   /// Sets the users total, for example from a count taken at startup, independently of the added
   /// and deleted counters.
   /// </summary>
   public void SetTotalUsers(int totalCount)
   {
      UsersMetric.SetTotal(totalCount);
   }
   public void AddCard()
   {
      CardsMetric.Add();
   }
   public void DeleteCard()
   {
      CardsMetric.Delete();
   }
   public void UpdateCard()
   {
      CardsMetric.Update();
   }
   public void SetTotalCards(int totalCount)
   {
      CardsMetric.SetTotal(totalCount);
   }
   public void AddAccessGroup()
   {
      AccessGroupsMetric.Add();
   }
   public void DeleteAccessGroup()
   {
      AccessGroupsMetric.Delete();
   }
   public void UpdateAccessGroup()
   {
      AccessGroupsMetric.Update();
   }
   public void SetTotalAccessGroups(int totalCount)
   {
      AccessGroupsMetric.SetTotal(totalCount);
   }
}
