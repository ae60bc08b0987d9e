/*
 * Fills one ScheduleDetail through a single object that serves as detail, schema and level writer;
 * Details and Levels both return this same instance. Detail calls set a chosen ScheduleDetail
 * member by reflection, and Level adds or updates an entry in the detail's Levels list.
 */
#region using

using System;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

using Solrovia.Unison.Common.Schema.Decoration;

#endregion

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    internal class ScheduleSchemaWriter : IScheduleDetailWriter, IScheduleSchemaWriter, IScheduleLevelWriter
    {
        #region Fields

        private readonly ScheduleDetail _detail;

        #endregion

        #region Constructors

        internal ScheduleSchemaWriter(ScheduleDetail detail)
        {
            this._detail = detail;
        }

        #endregion

        #region Methods

        #region Public Methods

        public IScheduleDetailWriter Detail(Expression<Func<ScheduleDetail, int>> prop, int value)
        {
            SetupDetailsProperty(prop.FindProperty(), value);
            return this;
        }

        public IScheduleLevelWriter Level(int value, string name, Color color)
        {
            return Level(value, name, color, false);
        }

        /// <summary>
        /// Upserts by Value: a level with the same value is changed in place, so Level(1, "Low", c)
        /// followed by Level(1, "Min", c) leaves one level named "Min". Setting isDefault on one
        /// level leaves the flag on other levels as it was.
        /// </summary>
        public IScheduleLevelWriter Level(int value, string name, Color color, bool isDefault)
        {
            var level = _detail.Levels.FirstOrDefault(l => l.Value == value);
            if (level == null)
            {
                level = new ScheduleLevel();
                _detail.Levels.Add(level);
            }

            level.Value = value;
            level.Name = name;
            level.Color = color;
            level.IsDefault = isDefault;

            return this;
        }

        public IScheduleDetailWriter Detail(Expression<Func<ScheduleDetail, string>> prop, string value)
        {
            SetupDetailsProperty(prop.FindProperty(), value);
            return this;
        }

        public IScheduleDetailWriter Detail(Expression<Func<ScheduleDetail, Bitmap>> prop, Bitmap value)
        {
            SetupDetailsProperty(prop.FindProperty(), value);
            return this;
        }

        /// <summary>
        /// Reflective write; PropertyInfo.SetValue throws ArgumentException if the chosen member
        /// has no setter.
        /// </summary>
        private void SetupDetailsProperty(PropertyInfo pInfo, object value)
        {
            pInfo.SetValue(_detail, value);
        }

        #endregion

        #region Properties

        public IScheduleDetailWriter Details => this;
        public IScheduleLevelWriter Levels => this;

        #endregion

        #endregion
    }
}
