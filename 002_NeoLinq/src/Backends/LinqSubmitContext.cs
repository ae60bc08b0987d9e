/*
 * Runs insert SQL through a second, non-tracking DataContext that shares this one's connection,
 * mapping and transaction, and returns the first result row.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Text.RegularExpressions;

namespace NeoLinq.Backends
{
	public class LinqSubmitContext : DataContext
	{
		private DataContext _translator;

		public LinqSubmitContext(IDbConnection connection, MappingSource mapping)
			: base(connection, mapping)
		{
			_translator = new DataContext(connection, mapping);
			_translator.ObjectTrackingEnabled = false;
		}

		protected T PerformInsert<T>(string sql, params object[] values)
		{
			for (int i = 0; i < values.Length; i++)
			{
				if (values[i] == null)
				{
					values[i] = 0;
					// For i = 1 the lookahead matches @p1 but not @p10; the 0 only keeps the array
					// slot filled.
					sql = Regex.Replace(sql, string.Format("@p{0}(?!\\d)", i), "NULL");
				}
			}

			_translator.Transaction = Transaction;
			return _translator.ExecuteQuery<T>(sql, values).First();
		}
	}
}
