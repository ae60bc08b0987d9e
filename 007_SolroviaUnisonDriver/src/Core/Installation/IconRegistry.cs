/*
 * Assigns numeric ids to bitmaps, reusing the id of the first registered icon that IsMatch reports
 * as equal. Otherwise it appends the icon with the next number.
 */
using System.Collections.Generic;
using System.Drawing;
using Solrovia.Unison.Common.Schema;

namespace Solrovia.Unison.Driver.Core.Installation
{
	internal class IconRegistry
	{
		private readonly List<IconDetails> _icons = new List<IconDetails>();

		public int GetIconId(Bitmap icon)
		{
			foreach (var registeredIcon in _icons)
			{
				if (registeredIcon.Icon.IsMatch(icon))
				{
					return registeredIcon.IconId;
				}
			}

			// Ids are 1-based and follow insertion order: the first distinct icon gets 1 and the
			// second gets 2, while a matching icon returns its existing id.
			var newIcon = new IconDetails { Icon = icon, IconId = _icons.Count + 1 };
			_icons.Add(newIcon);
			return newIcon.IconId;
		}

		public IEnumerable<IconDetails> GetRegisteredIcons()
		{
			return _icons;
		}
	}

	internal class IconDetails
	{
		public int IconId;
		public Bitmap Icon;
	}
}
