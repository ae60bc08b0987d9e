/*
 * Reads and writes a user's user-defined field values as typed values for this driver. Reads find
 * a schema decoration by property name, or by declaring type in ConvertTo, and take its field ID.
 * They then pick the live UserData row for this driver's device type from user.UserDatas and parse
 * its text. That needs UserDatas and each row's UserDataField loaded, which GetUserData provides
 * by attaching field definitions. Writes turn the value into text and go through SetUserData,
 * which stores only fields absent from the schema and upserts the row in a new data context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Common.UserFields;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.AccessControl
{
    internal class UserDataProvider : IUserDataProvider
    {
        private readonly DriverSchema _schema;
        /// <summary>
        /// Field lookups in ExtractFieldValue and SetUserData are limited to definitions with this
        /// DeviceTypeFk, so fields of other driver types are ignored.
        /// </summary>
        private readonly int _deviceTypeKey;
        private readonly IAccessControlContextFactory _accessControlContextFactory;
        private readonly IUnisonDataContextFactory _unisonDataContext;

        public UserDataProvider(
            DriverSchema schema, 
            IDriverContextInfo driverInfo, 
            IAccessControlContextFactory contextFactory,
            IUnisonDataContextFactory unisonDataContext)
        {
            _schema = schema;          
            _deviceTypeKey = driverInfo.DriverTypePk;
            _accessControlContextFactory = contextFactory;          
            _unisonDataContext = unisonDataContext;
        }

        /// <summary>
        /// Builds a new TUserDataClass and fills each decorated property whose field converts to a
        /// non-null value. Properties with no matching live row or an unlisted field type keep what
        /// the parameterless constructor gave them.
        /// </summary>
        public TUserDataClass ConvertTo<TUserDataClass>(User user)
            where TUserDataClass : new()
        {
            // create an instance of the data fields class
            var dataFieldObject = new TUserDataClass();

            // iterate through the properties in the data filed schema
            // and get the values from the user data and place them in the data fields class
            var dataClassProperties = _schema.UserDataFieldRepository.Decorations.Where(
                d => d.PropertyInfo.DeclaringType != null
                && d.PropertyInfo.DeclaringType.IsAssignableFrom(typeof(TUserDataClass))); //ignore decorations from other data fields classes

            // The decorations left are those declared on TUserDataClass itself or on a base class
            // or interface of it, because IsAssignableFrom is called on the declaring type.
            foreach (var fieldDefinition in dataClassProperties)
            {
                var fieldString = ExtractFieldValue(user, fieldDefinition.Decoration.UserDataFieldID);

                object value = null;

                // Only the listed field types are converted; any other type leaves value null.
                switch (fieldDefinition.Decoration.FieldType)
                {
                    case UserDataFieldType.Boolean:
                    case UserDataFieldType.Integer:
                    case UserDataFieldType.Long:
                    case UserDataFieldType.Date:
                    case UserDataFieldType.ByMask:
                    case UserDataFieldType.List:
                    case UserDataFieldType.ByteArray:
                    case UserDataFieldType.EditList:
                        value = UserDataFieldsConvert.GetFromSQLObjectValue(fieldString, fieldDefinition.Decoration.FieldType);
                        break;
                }

                // A null value, from an unlisted type or a null conversion result, skips the
                // assignment instead of writing null over the default.
                if (value != null)
                {
                    fieldDefinition.PropertyInfo.SetValue(dataFieldObject, value);
                }
            }

            return dataFieldObject;
        }

        /// <summary>
        /// Loads the user by primary key and attaches the matching field definition to each of its
        /// UserData rows, so ExtractFieldValue can read UserDataField on each row. Returns null
        /// when no user has that key.
        /// </summary>
        public IEnumerable<UserData> GetUserData(int userPk)
        {
            using (var context = _accessControlContextFactory.New())
            {
                var user = context.Users.FirstOrDefault(x => x.Pk == userPk);
                var udfs = context.UserDataFields;

                if (user != null && udfs != null)
                {
                    foreach (var userData in user.UserDatas)
                    {
                        // Matches the row's foreign key against all field definitions, whatever
                        // their device type or deleted flag; a row with no match gets null.
                        userData.UserDataField = udfs.FirstOrDefault(x => x.Pk == userData.UserDataFieldFk);
                    }
                    return user.UserDatas;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the stored boolean for the property named by the expression. Returns false when
        /// the property has no decoration, the user has no live row, or the text is not a boolean.
        /// </summary>
        public bool GetProperty<T>(User user, Expression<Func<T, bool>> property)
        {
            var propertyName = PropertyHelper.FindProperty(property).Name;
            // Matches by property name alone, so if two data classes declare a decorated property
            // with the same name, the first decoration in the repository is used whatever T is.
            var dataFieldProperty = _schema.UserDataFieldRepository.Decorations.FirstOrDefault(p => p.PropertyInfo.Name == propertyName);
            if (dataFieldProperty == null)
            {
                return false;
            }

            var squlString = ExtractFieldValue(user, dataFieldProperty.Decoration.UserDataFieldID);
            if (string.IsNullOrWhiteSpace(squlString))
            {
                return false;
            }

            bool booleanValue;
            // bool.TryParse accepts "True" or "false" in any letter case, so a value written by
            // SetProperty as "True" reads back true, while "1" or "yes" gives false.
            if (bool.TryParse(squlString, out booleanValue))
            {
                return booleanValue;
            }

            return false;
        }

        /// <summary>
        /// Uses the same lookup as the boolean overload; empty, whitespace or non-integer text
        /// gives 0, so "12" gives 12 but "12.5" or "abc" gives 0.
        /// </summary>
        public int GetProperty<T>(User user, Expression<Func<T, int>> property)
        {
            var propertyName = PropertyHelper.FindProperty(property).Name;
            var dataFieldProperty = _schema.UserDataFieldRepository.Decorations.FirstOrDefault(p => p.PropertyInfo.Name == propertyName);
            if (dataFieldProperty == null)
            {
                return 0;
            }

            var squlString = ExtractFieldValue(user, dataFieldProperty.Decoration.UserDataFieldID);
            if (string.IsNullOrWhiteSpace(squlString))
            {
                return 0;
            }

            int intValue;
            if (int.TryParse(squlString, out intValue))
            {
                return intValue;
            }

            return 0;
        }

        /// <summary>
        /// Only a missing decoration or a missing row maps to an empty string; unlike the boolean
        /// and integer overloads, whitespace text is returned unchanged.
        /// </summary>
        public string GetProperty<T>(User user, Expression<Func<T, string>> property)
        {
            var propertyName = PropertyHelper.FindProperty(property).Name;
            var dataFieldProperty = _schema.UserDataFieldRepository.Decorations.FirstOrDefault(p => p.PropertyInfo.Name == propertyName);
            if (dataFieldProperty == null)
            {
                return string.Empty;
            }

            var squlString = ExtractFieldValue(user, dataFieldProperty.Decoration.UserDataFieldID);
            if (squlString == null)
            {
                return string.Empty;
            }

            return squlString;
        }

        /// <summary>
        /// Enum values are stored as their integer text, so "3" reads back as the value 3 of TEnum.
        /// A missing decoration, missing row or non-integer text gives the zero value.
        /// </summary>
        public TEnum GetProperty<T, TEnum>(User user, Expression<Func<T, TEnum>> property) where TEnum : struct, IConvertible 
        {
            var propertyName = PropertyHelper.FindProperty(property).Name;
            var dataFieldProperty = _schema.UserDataFieldRepository.Decorations.FirstOrDefault(p => p.PropertyInfo.Name == propertyName);
            if (dataFieldProperty == null)
            {
                return (TEnum)(object)0;
            }

            var squlString = ExtractFieldValue(user, dataFieldProperty.Decoration.UserDataFieldID);
            if (squlString == null)
            {
                return (TEnum)(object)0;
            }

            int enumValue;
            if (int.TryParse(squlString, out enumValue))
            {
                // Unboxing a boxed int as TEnum succeeds only when the underlying type of TEnum is
                // int; other underlying types throw InvalidCastException.
                return (TEnum)(object)enumValue;
            }

            return (TEnum)(object)0;
        }

        /// <summary>
        /// value.ToString() writes "True" or "False", which the boolean GetProperty parses back.
        /// </summary>
        public void SetProperty<T>(User user, Expression<Func<T, bool>> property, bool value)
        {
            var propertyName = PropertyHelper.FindProperty(property).Name;
            SetUserData(user, propertyName, value.ToString());
        }

        public void SetProperty<T>(User user, Expression<Func<T, int>> property, int value)
        {
            var propertyName = PropertyHelper.FindProperty(property).Name;
            SetUserData(user, propertyName, value.ToString());
        }

        /// <summary>
        /// The string is passed on as it is, null included.
        /// </summary>
        public void SetProperty<T>(User user, Expression<Func<T, string>> property, string value)
        {
            var propertyName = PropertyHelper.FindProperty(property).Name;
            SetUserData(user, propertyName, value);
        }

        /// <summary>
        /// Writes the integer value of the enum as text, so a value of 3 is stored as "3". The
        /// (int)(object) unboxing needs an int-based enum, as in GetProperty.
        /// </summary>
        public void SetProperty<T, TEnum>(User user, Expression<Func<T, TEnum>> property, TEnum value) where TEnum : struct, IConvertible
        {
            var propertyName = PropertyHelper.FindProperty(property).Name;
            SetUserData(user, propertyName, ((int)(object)value).ToString());
        }

        /// <summary>
        /// Stores a value for a field not declared in the schema. It finds the field definition by
        /// name and device type, finds or creates the user's live row for it, converts the text
        /// using that definition and saves.
        /// </summary>
        void SetUserData(User user, string propertyName, string value)
        {
            var dataFieldProperty = _schema.UserDataFieldRepository.Decorations.FirstOrDefault(p => p.PropertyInfo.Name == propertyName);
            // Properties that have a schema decoration are not written by this method; it returns
            // without touching the database.
            if (dataFieldProperty != null)
            {
                // this udf has been defined in the schema so it will be in the user class 

                return;
            }

            using (var context = _unisonDataContext.NewContext())
            {
                // this udf has not been defined in the schema so it will be stored in the database only
                // and is synchronized to devices via ad-hoc data

                // check that the data field being written is defined in the db
                var table_udfProperty = context.UserDataFields.FirstOrDefault(
                    udf => udf.Name == propertyName
                    && udf.DeviceTypeFk == _deviceTypeKey
                    && udf.IsDeleted == false);
                // When no live definition with this name exists for this device type, nothing is
                // written and no error is raised.
                if (table_udfProperty == null)
                {
                    //the data field with the provided name doesnt exist
                    return;
                }

                // check of the data field record already exists
                var table_userData = context.UserDatas
                    .FirstOrDefault(ud => ud.UserFk == user.Pk
                        && ud.UserDataField.UserDataFieldID != null && ud.UserDataField.UserDataFieldID == table_udfProperty.UserDataFieldID
                        && ud.UserDataField.DeviceTypeFk != null && ud.UserDataField.DeviceTypeFk == _deviceTypeKey
                        && ud.IsDeleted == false && ud.UserDataField.IsDeleted == false);

                // The new row is linked through the UserDataField navigation property instead of a
                // foreign key value, and Add marks it for insertion on SaveChanges.
                if (table_userData == null)
                {
                    //the user data for the user and the specified field doesnt exist - create it

                    table_userData = new Unison.Model.Entities.UserData
                    {
                        UserFk = user.Pk,
                        UserDataField = table_udfProperty
                    };
                    context.UserDatas.Add(table_userData);
                }

                // The same assignment serves both a new and an existing row, and one SaveChanges
                // commits the insert or the update.
                table_userData.Value = UserDataFieldsConvert.GetSQLStringFromValue(value, table_udfProperty);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Upserts a row keyed by field and user foreign keys. It copies Value as given, with no
        /// conversion and no check against the schema or device type.
        /// </summary>
        void SetUserData(UserData userData)
        {
            using (var context = _unisonDataContext.NewContext())
            {
                // Matches on the two foreign keys alone, so a row marked deleted is also found and
                // updated.
                var table_userData = context.UserDatas
                    .FirstOrDefault(x => x.UserDataFieldFk == userData.UserDataFieldFk && x.UserFk == userData.UserFk);

                if (table_userData == null)
                {
                    // the data does not already exist (we didnt find it) - create a new one
                    table_userData = new Unison.Model.Entities.UserData
                    {
                        UserFk = userData.UserFk,
                        UserDataFieldFk = userData.UserDataFieldFk,
                    };
                    context.UserDatas.Add(table_userData);
                }

                // add the new or update the existing one
                table_userData.Value = userData.Value;
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Returns the value of the first live row that matches the field ID and this driver's
        /// device type, or null if there is none. Needs user.UserDatas and each row's UserDataField
        /// to be loaded.
        /// </summary>
        string ExtractFieldValue(User user, int userDataFieldId)
        {
            var userDataField = user.UserDatas.FirstOrDefault(
                ud => ud.UserDataField.UserDataFieldID == userDataFieldId
                && ud.UserDataField.DeviceTypeFk == _deviceTypeKey
                && ud.IsDeleted == false
                && ud.UserDataField.IsDeleted == false);

            return userDataField == null ? null : userDataField.Value;
        }
    }
}
