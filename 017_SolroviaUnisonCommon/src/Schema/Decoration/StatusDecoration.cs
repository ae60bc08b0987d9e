/*
 * Describes a status property: its event name and id, display group, icon, visibility and
 * per-value labels, plus a default value kept as a raw int. The abstract base holds everything
 * that does not depend on the property's CLR type. The generic subclass converts between that type
 * and the int store, so int, bool and enum statuses share one representation. Defaults for an
 * undecorated property are built by reflection from its PropertyInfo, with the property type as
 * the generic argument.
 */
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Reserved.States;
using Solrovia.Unison.Schema.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    /// <summary>
    /// Maps a status value to text or colour to display
    /// </summary>
    public abstract class StatusDecoration : IStatusDecoration
    {
        public int EventId { get; set; }

        public string Name { get; set; }

        public int EventGlobalType { get; set; }

        public string DesignGroup { get; set; }

        /// <summary>
        /// Returns the raw int store whatever the generic status type is; a bool default reads as 1
        /// or 0 here.
        /// </summary>
        public int GetDefaultValue()
        {
            return DefaultValueStore;
        }

        /// <summary>
        /// Set by derived types DefaultValue property, to allow us to store the raw value
        /// </summary>
        [IgnoreDataMember]
        internal int DefaultValueStore { get; set; }

        private Bitmap _icon = Resources.ImageDefaultEvent;

        public Bitmap Icon
        {
            get => _icon;
            // Disposes the bitmap it held before storing the new one, so a bitmap that has been
            // replaced here must not be used elsewhere afterwards.
            set
            {
                _icon?.Dispose();
                _icon = value;
            }
        }
        
        public NodeStatusVisibility Visibility { get; set; }
        
        public int VisibilityPriority { get; set; }
        
        public bool IsDefaultBlockable { get; set; }
        
        private List<StatusLabel> _labels;
        
        public IEnumerable<IStatusLabel> Labels
        {
            get { return _labels ?? Enumerable.Empty<IStatusLabel>(); }
        }
        
        /// <summary>
        /// Keeps at most one label per value. An existing label for the same value is removed and
        /// the new one is appended, so replacing value 2 in labels 1,2,3 leaves the order 1,3,2.
        /// </summary>
        public void SetLabel(int value, string label, Bitmap icon = null)
        {
            if (_labels == null)
            {
                _labels = new List<StatusLabel>();
            }

            var oldLabel = _labels.FirstOrDefault(l => l.Value == value);
            if (oldLabel != null)
            {
                _labels.Remove(oldLabel);
            }

            _labels.Add(new StatusLabel(value, label, icon));
        }

        public bool IsGlobal { get; private set; }

        protected StatusDecoration()
        {
        }

        /// <summary>
        /// Creates StatusDecoration&lt;T&gt; with T set to the property type by reflection, because
        /// that type is only known at run time. The event id is hashed from the full property name,
        /// the default is 0 and visibility is Never. IsGlobal is true when the declaring type
        /// implements IGlobalState.
        /// </summary>
        internal static StatusDecoration BuildDefaultFromPropertyInfo(PropertyInfo pInfo)
        {
            var status = (StatusDecoration) Activator.CreateInstance(typeof(StatusDecoration<>)
                .MakeGenericType(new[] {pInfo.PropertyType}));
            status.Name = PropertyHelper.FullName(pInfo);
            status.EventId = HashCode.GetHashCode(status.Name);
            status.DefaultValueStore = 0;
            status.DesignGroup = string.Empty;
            status.Visibility = NodeStatusVisibility.Never;
            status.VisibilityPriority = 0;
            status.IsGlobal = typeof(IGlobalState).IsAssignableFrom(pInfo.DeclaringType);
            return status;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class StatusDecoration<TStatus> : StatusDecoration
    {
        private readonly Action<TStatus> _setDefault;
        private readonly Func<TStatus> _getDefault;

        /// <summary>
        /// Picks the converters between TStatus and the int store once per instance. Any other type
        /// logs a warning and gets converters that store 0 and return default(TStatus).
        /// </summary>
        public StatusDecoration()
        {
            var t = typeof(TStatus);
            if (t == typeof(int))
            {
                _setDefault = SetIntDefault;
                _getDefault = GetIntDefault;
            }
            else if (t == typeof(bool))
            {
                _setDefault = SetBoolDefault;
                _getDefault = GetBoolDefault;
            }
            else if (t.IsEnum)
            {
                // All enums are at heart an int. 
                // The decoration stores values as int, since a single event can hold any integer value, not just the specific representation of the enum type
                _setDefault = SetIntDefault;
                _getDefault = GetIntDefault;
                _setDefault(default(TStatus));
            }
            else
            {
                SupervisorLog.Warning("Invalid generic type requested <" + t.Name + "> for StatusDecoration - supported types are int, bool, and Enum.");
                _setDefault = SetUnkownDefault;
                _getDefault = GetUnknownDefault;
            }
        }

        /// <summary>
        /// Gets or sets the default value (for querying for an event of this type)
        /// </summary>
        public TStatus DefaultValue
        {
            get { return _getDefault(); }
            set { _setDefault(value); }
        }

        private void SetBoolDefault(TStatus value)
        {
            // True is stored as 1 and false as 0. Reading treats any store above 0 as true, so a
            // raw value of 5 reads back as true.
            DefaultValueStore = (bool) (object) value ? 1 : 0;
        }

        private TStatus GetBoolDefault()
        {
            return (TStatus) Convert.ChangeType(DefaultValueStore > 0, typeof(bool));
        }

        private void SetIntDefault(TStatus value)
        {
            DefaultValueStore = (int) (object) value;
        }

        private TStatus GetIntDefault()
        {
            return (TStatus) Convert.ChangeType(DefaultValueStore, typeof(int));
        }

        private void SetUnkownDefault(TStatus value)
        {
            DefaultValueStore = 0;
        }

        private TStatus GetUnknownDefault()
        {
            return default(TStatus);
        }
    }
}
