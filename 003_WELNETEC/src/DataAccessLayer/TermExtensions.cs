/*
 * Wraps the term-locking procedures and the lookup of a node's term for an event whose Expression
 * is null. FetchTerm locks a node's terms for a subscriber before reading the term, and lets any
 * lock error propagate. The LockTerms variants map the DateTime extremes before calling a
 * procedure, and they only log failures. FindTerm runs the same lookup without a lock.
 */
using System;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using NeoLinq;
using Solrovia.Unison.Support;
using Solrovia.Unison.Abstractions.Enums;
using WELNETEC.Support;

namespace WELNETEC.DataAccessLayer
{
  static public class TermExtensions
  {
    /// <summary>
    /// Throws before any database call when the node is not initialised. It throws again when no
    /// matching term exists after the lock.
    /// </summary>
    static public Term FetchTerm(this DatastoreTable<Term> pThis, Node pNode, Event pEvent, Subscriber pSubscriber)
    {
      if (!pNode.Init)
        throw new Exception("Cannot lock un-initialized node!");

      var db = pThis.Context;
      // A null lock end is passed here. The procedure is called directly so a lock failure
      // reaches the caller instead of the lookup running without the lock.
      db.SpLockTerms(pNode.Pk, pSubscriber.Pk, null);
      // Matches the term for this node and event whose Expression is null, after NotDeleted().
      var iTerm = (from t in pThis where t.Node == pNode && t.Event == pEvent && t.Expression == null select t).NotDeleted().FirstOrDefault();
      //another operator might have deleted it, in a very small window
      if (iTerm == null)
        throw new Exception("Term not found after lock?!");

      return iTerm;
    }

    /// <summary>
    /// Forwards both primary keys to the key-based overload below, so its date mapping and error
    /// logging apply.
    /// </summary>
    static public void LockTerms(this DatastoreTable<Term> table, Node node, Subscriber subscriber, DateTime? until = null)
    {
      table.LockTerms(node.Pk, subscriber.Pk, until);
    }

    static public void LockTerms(this DatastoreTable<Term> table, int nodePK, int subscriberPK, DateTime? dtUntil = null)
    {
      try
      {
        // DateTime.MaxValue and DateTime.MinValue are replaced with Tools.MaxDateTime and
        // Tools.MinDateTime before reaching the procedure, and null passes through unchanged.
        if (dtUntil == DateTime.MaxValue)
          dtUntil = Tools.MaxDateTime;

        if (dtUntil == DateTime.MinValue)
          dtUntil = Tools.MinDateTime;
        table.Context.SpLockTerms(nodePK, subscriberPK, dtUntil);
      }
      catch (Exception pException)
      {
        // Any exception is logged at Error level and not rethrown, so the caller cannot tell from
        // this method whether the lock was taken.
        DebugTools.DebugTools.DebugLog(DebugLevel.Error, pException.ToString());
      }
    }

    /// <summary>
    /// Uses the same date mapping and logging as LockTerms, but calls the procedure keyed on a
    /// graphic template node.
    /// </summary>
    static public void LockTermsByGraphicTemplateNode(this DatastoreTable<Term> table, int templateNodePK, Subscriber subscriber, DateTime? untilDate = null)
    {
      try
      {
        if(untilDate == DateTime.MaxValue)
          untilDate = Tools.MaxDateTime;
        if(untilDate == DateTime.MinValue)
          untilDate = Tools.MinDateTime;
        table.Context.SpLockTermsByGraphicTemplateNode(templateNodePK, subscriber.Pk, untilDate);
      }
      catch(Exception pException)
      {
        DebugTools.DebugTools.DebugLog(DebugLevel.Error, pException.ToString());
      }
      return;
    }

    /// <summary>
    /// Calls the lock procedure with only the subscriber key set and the node key and end time
    /// null. Exceptions are not caught here.
    /// </summary>
    static public void PingLockedTerms(this DatastoreTable<Term> pThis, Subscriber pSubscriber)
    {
      pThis.Context.SpLockTerms(null, pSubscriber.Pk, null);
    }

    /// <summary>
    /// Applies the same filter as FetchTerm without taking a lock, and returns null when no term
    /// matches.
    /// </summary>
    static public Term FindTerm(this DatastoreTable<Term> pThis, Node pNode, Event pEvent)
    {
      var t = (from s in pThis where s.Node == pNode && s.Event == pEvent && s.Expression == null select s).NotDeleted().FirstOrDefault();
      return t;
    }


  }
}
