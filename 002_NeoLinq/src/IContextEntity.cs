using System;
using System.Collections.Generic;

namespace NeoLinq
{
	/// <summary>
	/// An entity kept by a NeoContext: identified by EntityId, refreshed from fresh database values
	/// and cloned for change snapshots.
	/// </summary>
	public interface IContextEntity
	{
		NeoContext Context { get; set; }
		bool HaveContext { get; }
		int EntityId { get; set; }
		void Refresh(IContextEntity originalEntity, IContextEntity freshEntity, bool autoSyncOnly);
		IContextEntity Clone(bool clearContext);
		IEnumerable<IContextEntity> LoadReferencesToMe();
		IEnumerable<IContextEntity> LoadReferencesFromMe();
		IEnumerable<IContextEntity> LoadReferencesFromMe(IEnumerable<IContextEntity> allEntities);
		IEnumerable<IContextEntity> LoadReferencesFromMe(Func<Type, int, IContextEntity> getEntity);
	}
}
