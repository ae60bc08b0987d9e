/*
 * Keeps entities by their EntityId through weak references, so the cache does not keep them alive.
 * Every lookup goes through GetEntity, which removes an entry once its target has been collected.
 * IsCached, GetItem, Add and the enumerator all rely on that pruning.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NeoLinq
{
    class StandardCache : ITableCache, IEnumerable<IContextEntity>
    {
        public StandardCache()
        {
            Cache = new Dictionary<int, WeakReference>();
        }

		Dictionary<int, WeakReference> Cache { get; set; }

		IContextEntity GetEntity(int id)
        {
			WeakReference wr;
			if (!Cache.TryGetValue(id, out wr))
				return null;

			if (wr == null)
				return null;

			if (!wr.IsAlive)
			{
				Cache.Remove(id);
				return null;
			}

			var entity = (IContextEntity)wr.Target;
			if (entity == null)
			{
				Cache.Remove(id);
				return null;
			}
			else
				return entity;
        }

        public bool IsCached(int id)
        {
			return GetEntity(id) != null;
        }

        public IContextEntity GetItem(int id)
        {
			return GetEntity(id);
        }

        public void Add(IContextEntity entity)
        {
            if (entity == null)
                throw new ArgumentNullException("entity");
            // IsCached prunes an entry whose entity was collected, so adding a new entity under
            // that id succeeds instead of throwing.
            if (IsCached(entity.EntityId))
                throw new ArgumentException("Entity already cached");
            if (entity.EntityId < 1)
                throw new ArgumentOutOfRangeException("entity.EntityId");
			
			Cache.Add(entity.EntityId, new WeakReference(entity));
        }

        public void Remove(IContextEntity entity)
        {
            if (entity == null)
                throw new ArgumentNullException("entity");

			Cache.Remove(entity.EntityId);
		}

        public int ItemCount
        {
            // Also counts entries whose targets are already collected, since only lookups remove
            // them.
            get { return Cache.Count; }
        }

        public IEnumerator<IContextEntity> GetEnumerator()
        {
			// Keys are copied to a list first because GetEntity can remove entries during the
			// loop.
			foreach (int id in Cache.Keys.ToList())
			{
				var entity = GetEntity(id);
				if (entity != null)
					yield return entity;
			}
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
