/*
 * Resolves the database table name for each entity type by reading the TableAttribute on its
 * class, and keeps the results in static properties. The static constructor fills every property
 * once, before the class is first used, by calling ByType. ByType is public and works for any
 * type. A type without the attribute gets an empty string, so callers must handle empty names.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Reflection;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.TableTracker
{
    public static class TableNames
    {
        /// <summary>
        /// The setters are private, so only the static constructor assigns these values and they
        /// cannot be changed from outside.
        /// </summary>
        public static string Node { get; private set; }
        public static string NodeParam { get; private set; }
        public static string NodeRelation { get; private set; }
        public static string NodeReference { get; private set; }
        public static string MethodCall { get; private set; }
        public static string MethodCallParam { get; private set; }
        public static string AccessGroupMember { get; private set; }
        public static string AccessGroupUser { get; private set; }
        public static string User { get; private set; }
        public static string UserBitmap { get; private set; }
        public static string UserData { get; private set; }
        public static string UserDataField { get; private set; }
        public static string Card { get; private set; }
        public static string AccessGroup { get; private set; }
        public static string SpecialDay { get; private set; }
        public static string DayType { get; private set; }
        public static string TimeTableSegment { get; private set; }
        public static string Device { get; private set; }
        public static string CardProfile { get; private set; }
        public static string CardProfileField { get; private set; }
        public static string Term { get; private set; }
        public static string Alarm { get; private set; }


        /// <summary>
        /// Each property needs its own assignment here. A property added without a matching line
        /// stays null.
        /// </summary>
        static TableNames()
        {
            Node = ByType(typeof(Node));
            NodeParam = ByType(typeof(NodeParam));
            NodeRelation = ByType(typeof(NodeRelation));
            NodeReference = ByType(typeof(NodeReference));
            MethodCall = ByType(typeof(MethodCall));
            MethodCallParam = ByType(typeof(MethodCallParam));
            AccessGroupMember = ByType(typeof(AccessGroupMember));
            AccessGroupUser = ByType(typeof(AccessGroupUser));
            User = ByType(typeof(User));
            UserBitmap = ByType(typeof(UserBitmap));
            UserData = ByType(typeof(UserData));
            UserDataField = ByType(typeof(UserDataField));
            Card = ByType(typeof(Card));
            AccessGroup = ByType(typeof(AccessGroup));
            SpecialDay = ByType(typeof(SpecialDay));
            DayType = ByType(typeof(DayType));
            TimeTableSegment = ByType(typeof(TimeTableSegment));
            Device = ByType(typeof(Device));
            CardProfile = ByType(typeof(CardProfile));
            CardProfileField = ByType(typeof(CardProfileField));
            Term = ByType(typeof(Term));
            Alarm = ByType(typeof(Alarm));
        }

        /// <summary>
        /// Attribute.GetCustomAttribute, in this overload, also searches base classes, so an entity
        /// can inherit its table name. A null entityType makes the call throw instead of returning
        /// empty.
        /// </summary>
        public static string ByType(Type entityType)
        {
            var attr = Attribute.GetCustomAttribute(entityType, typeof(TableAttribute)) as TableAttribute;
            if (attr != null)
                return attr.Name;
             
            // An empty string stands for a type that has no TableAttribute.
            return string.Empty;
        }
    }

}
