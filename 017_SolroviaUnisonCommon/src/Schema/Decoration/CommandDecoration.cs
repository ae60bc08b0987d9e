/*
 * Holds the settable descriptive data of one command: name, numeric id, flags, designer group,
 * page URLs, icon, optional exclusive group and time to live. It has no logic beyond the icon
 * setter; CommandDecoration<TCommand> fills the defaults.
 */
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Schema.Properties;
using System;
using System.Drawing;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    public class CommandDecoration : ICommandDecoration
    {
        public string Name { get; set; }

        public int CommandId { get; set; }

        public MethodFlags Flags { get; set; }

        public string DesignerGroup { get; set; }

        public string PPageUrl { get; set; }

        public string PPageResultUrl { get; set; }

        /// <summary>
        /// Assigning a new icon disposes the bitmap held before, so a caller must not keep using
        /// the old one.
        /// </summary>
        public Bitmap Icon
        {
            get
            {
                return _icon;
            }

            set
            {
                if(_icon != null)
                    _icon.Dispose();

                _icon = value;
            }
        }

        public int? ExclusiveGroupId { get; set; }

        public TimeSpan TimeToLive { get; set; }

        /// <summary>
        /// Starts as the default command image from Resources until an icon is assigned.
        /// </summary>
        private Bitmap _icon = Resources.ImageDefaultCommand;

        public CommandDecoration()
        { }
    }
}
