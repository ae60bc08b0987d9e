/*
 * Describes a schedule type by name, with a numeric id derived from that name, a display name, an
 * icon and a mutable list of levels.
 */
using System.Collections.Generic;
using System.Drawing;
using Solrovia.Unison.Schema.Properties;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    public class ScheduleDetail
    {
        public string ScheduleTypeName { get; private set; }

        public int ScheduleTypeId { get; set; }
        
        public string Name { get; set; }

        private Bitmap _icon = Resources.ImageDefaultSchedule;
        public Bitmap Icon
        {
            get
            {
                return _icon;
            }

            // Setting an icon disposes the one held before, starting with the default schedule
            // image.
            set
            {
                if (_icon != null)
                    _icon.Dispose();

                _icon = value;
            }
        }

        private readonly List<ScheduleLevel> _levels = new List<ScheduleLevel>();

        public List<ScheduleLevel> Levels { get { return _levels; } }

        /// <summary>
        /// The type name is fixed after construction. Its hash via HashCode gives ScheduleTypeId,
        /// and Name starts as the same text but can be changed.
        /// </summary>
        public ScheduleDetail(string typeName)
        {
            ScheduleTypeName = typeName;
            ScheduleTypeId = HashCode.GetHashCode(typeName);
            Name = typeName;
        }
    }
}
