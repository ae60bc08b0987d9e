/*
 * Collects the latest known version for each table of a database, keeping one TableVersionInfo per
 * table name and only the highest-versioned one. Merge folds in either another DatabaseVersionInfo
 * (all its tables plus its database version) or a single TableVersionInfo, and ignores any other
 * object. Version is the largest table version or the initial version, and DbVersion also takes
 * the separately tracked database version into account.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Common;
using Solrovia.Unison.Model.TableTracker;

namespace Solrovia.Unison.Driver.Core.TableTracker
{
  internal sealed class DatabaseVersionInfo: IMergeable, IEnumerable<TableVersionInfo>
  {
    private readonly long _initialVersion;
    private readonly Dictionary<string, TableVersionInfo> _tableChanges = new Dictionary<string, TableVersionInfo>();
    private long _dbVersion;

    public DatabaseVersionInfo()
    {
    }

    public DatabaseVersionInfo(long initialVersion)
    {
      _initialVersion = initialVersion;
      _dbVersion = initialVersion;
    }

    public long Version
    {
      get
      {
        if (_tableChanges.Values.Count == 0)
        {
          return _initialVersion;
        }

        // The initial version acts as a floor: with initial 10 and tables at 7 and 12 this gives
        // 12, and with a single table at 7 it stays 10.
        return Math.Max(_tableChanges.Values.Max(t => t.Version), _initialVersion);
      }
    }

    public long DbVersion => Math.Max(Version, _dbVersion);

    public void Merge(object moreContent)
    {
      var databaseVersion = moreContent as DatabaseVersionInfo;
      if (databaseVersion != null)
      {
        foreach (var change in databaseVersion)
        {
          Add(change);
        }
        // The incoming table versions were added above, so only the separately tracked database
        // version needs combining here, by taking the larger value.
        _dbVersion = Math.Max(_dbVersion, databaseVersion._dbVersion);
      }
      else
      {
        var tableVersion = moreContent as TableVersionInfo;
        if (tableVersion != null)
        {
          Add(tableVersion);
        }
      }
    }

    public void Add(TableVersionInfo versionInfo)
    {
      TableVersionInfo changeInfo;

      if (!_tableChanges.TryGetValue(versionInfo.TableName, out changeInfo))
      {
        _tableChanges.Add(versionInfo.TableName, versionInfo);
      }
      else
      {
        // An equal or older version is ignored, so re-adding the same change keeps the instance
        // stored first.
        if (changeInfo.Version < versionInfo.Version)
        {
          _tableChanges.Remove(versionInfo.TableName);
          _tableChanges.Add(versionInfo.TableName, versionInfo);
        }
      }
    }

    /// <summary>
    /// Only table entries are removed; _initialVersion and _dbVersion are kept, so Version falls
    /// back to the initial value afterwards.
    /// </summary>
    public void Clear()
    {
      _tableChanges.Clear();
    }

    #region IEnumerable<TableVersionInfo> Members

    public IEnumerator<TableVersionInfo> GetEnumerator()
    {
      return _tableChanges.Values.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return _tableChanges.Values.GetEnumerator();
    }

    #endregion
  }
}
