/*
 * Static helpers that turn global settings into system-defined user data field entities and write
 * edited entities back into those settings. They also pack a tab index and a sort group into a
 * field's DesignerGroup string ("tab;sortGroup", with ';' inside values swapped for the escape
 * character). Date default values are resolved from UTC tick strings or "years:months:days"
 * offsets relative to today. The Supports* methods tell an editor which options apply to a field
 * type, with negative field IDs handled separately, and the possible-values helpers parse and
 * rebuild "name=key;..." lists.
 */
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Extensions.Properties;
using Solrovia.Unison.Abstractions.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Solrovia.Unison.Abstractions.Extensions
{
    public static class UserFieldTool
    {
        /// <summary>
        /// Separates the tab index from the tab name or sort group in setting values and
        /// DesignerGroup strings, so that splitting on it yields the two parts.
        /// </summary>
        public const Char Delimiter = (Char)';';
        /// <summary>
        /// Character code 27 replaces ';' inside tab names and sort groups when they are stored, so
        /// a stored value still splits into exactly two parts. Readers swap it back to ';'.
        /// </summary>
        public const Char Escape = (Char)(Int32)27;
        /// <summary>
        /// Separates years, months and days in offset default values. The date parsers split on the
        /// literal ':', which matches this constant.
        /// </summary>
        public const Char DateTimeOffsetSeparator = ':';

        /// <summary>
        /// Setting IDs that belong to the special user fields, listed per field as text, design
        /// group, mask, default value or visibility entries.
        /// </summary>
        public static readonly GlobalSettingID[] UserFieldSettingIDs = new GlobalSettingID[]
        {
            GlobalSettingID.UserIDText,
            GlobalSettingID.UserIDDesignGroup,
            GlobalSettingID.UserIDMask,
            GlobalSettingID.UserFirstNameText,
            GlobalSettingID.UserFirstNameDesignGroup,
            GlobalSettingID.UserFirstNameMask,
            GlobalSettingID.UserLastNameText,
            GlobalSettingID.UserLastNameDesignGroup,
            GlobalSettingID.UserLastNameMask,
            GlobalSettingID.UserValidUntil,
            GlobalSettingID.UserValidUntilDesignGroup,
            GlobalSettingID.UserField_ValidUntilFieldDefaultValue,
            GlobalSettingID.UserField_AccessFlagsFieldName,
            GlobalSettingID.UserAccessDesignGroup,
            GlobalSettingID.UserField_AllowAutomaticDeletionFieldName,
            GlobalSettingID.UserAllowAutomaticDeletionDesignGroup,
            GlobalSettingID.UserPinCodeVisible,
            GlobalSettingID.UserPinCodeDesignGroup,
        };

        /// <summary>
        /// Drops settings flagged as deleted and keys the rest by SettingID. ToDictionary throws
        /// ArgumentException if two non-deleted settings share an ID, so duplicates among live
        /// settings are not tolerated.
        /// </summary>
        public static IReadOnlyDictionary<GlobalSettingID, IGlobalSetting> GetSpecialUserFieldSettings(IEnumerable<IGlobalSetting> settings)
        {
            return settings.Where(s => s.IsDeleted == false).ToDictionary(s => s.SettingID);
        }

        /// <summary>
        /// The dictionary built here holds only the one given setting. Any case in the overload
        /// below that reads another setting ID will therefore throw KeyNotFoundException. The call
        /// works only for a field whose case needs this single setting, e.g. the valid-from field
        /// with its design-group setting.
        /// </summary>
        public static TEntity GetSpecialUserField<TEntity>(SpecialUserDataFieldID fieldId, IGlobalSetting setting)
            where TEntity : class, IUserDataField, new()
        {
            return GetSpecialUserField<TEntity>(fieldId, GetSpecialUserFieldSettings(new IGlobalSetting[] { setting }));
        }

        /// <summary>
        /// Each case creates a fresh TEntity, copies values from the settings, stamps the enum's
        /// integer as UserDataFieldID and marks it as a system field. A setting a case needs but
        /// the dictionary lacks throws KeyNotFoundException. An ID with no case throws
        /// ArgumentException.
        /// </summary>
        public static TEntity GetSpecialUserField<TEntity>(SpecialUserDataFieldID fieldId, IReadOnlyDictionary<GlobalSettingID, IGlobalSetting> specialUserFieldSettings)
            where TEntity : class, IUserDataField, new()
        {
            switch (fieldId)
            {
                case SpecialUserDataFieldID.UserIdFieldId:
                    TEntity entityUserIdField = new TEntity();
                    entityUserIdField.Name = specialUserFieldSettings[GlobalSettingID.UserIDText].Value;
                    entityUserIdField.DesignerGroup = specialUserFieldSettings[GlobalSettingID.UserIDDesignGroup].Value;
                    entityUserIdField.InputMask = specialUserFieldSettings[GlobalSettingID.UserIDMask].Value;
                    // Only the user ID field is made unique and required; the other special fields
                    // leave these flags at the entity's defaults.
                    entityUserIdField.IsUnique = true;
                    entityUserIdField.IsRequired = true;
                    entityUserIdField.FieldType = UserDataFieldType.ByMask;
                    entityUserIdField.UserDataFieldID = (Int32)fieldId;
                    entityUserIdField.IsSystemField = true;
                    return entityUserIdField;
                case SpecialUserDataFieldID.FirstNameFieldId:
                    TEntity entityFirstNameField = new TEntity();
                    entityFirstNameField.Name = specialUserFieldSettings[GlobalSettingID.UserFirstNameText].Value;
                    entityFirstNameField.DesignerGroup = specialUserFieldSettings[GlobalSettingID.UserFirstNameDesignGroup].Value;
                    entityFirstNameField.InputMask = specialUserFieldSettings[GlobalSettingID.UserFirstNameMask].Value;
                    entityFirstNameField.FieldType = UserDataFieldType.ByMask;
                    entityFirstNameField.UserDataFieldID = (Int32)fieldId;
                    entityFirstNameField.IsSystemField = true;
                    return entityFirstNameField;
                case SpecialUserDataFieldID.LastNameFieldId:
                    TEntity entityLastNameField = new TEntity();
                    entityLastNameField.Name = specialUserFieldSettings[GlobalSettingID.UserLastNameText].Value;
                    entityLastNameField.DesignerGroup = specialUserFieldSettings[GlobalSettingID.UserLastNameDesignGroup].Value;
                    entityLastNameField.InputMask = specialUserFieldSettings[GlobalSettingID.UserLastNameMask].Value;
                    entityLastNameField.FieldType = UserDataFieldType.ByMask;
                    entityLastNameField.UserDataFieldID = (Int32)fieldId;
                    entityLastNameField.IsSystemField = true;
                    return entityLastNameField;
                case SpecialUserDataFieldID.ValidFromFieldId:
                    TEntity entityValidFromField = new TEntity();
                    // The name is a fixed literal here, not a setting, and SetSpecialUserField
                    // writes back only the design group for this field.
                    entityValidFromField.Name = "Valid from";
                    entityValidFromField.DesignerGroup = specialUserFieldSettings[GlobalSettingID.UserValidFromDesignGroup].Value;
                    entityValidFromField.FieldType = UserDataFieldType.DateAndTime;
                    entityValidFromField.UserDataFieldID = (Int32)fieldId;
                    entityValidFromField.IsSystemField = true;
                    return entityValidFromField;
                case SpecialUserDataFieldID.ValidUntilFieldId:
                    // An empty or whitespace default is turned into null, so the entity has no
                    // default at all. SetSpecialUserField stores a null default as an empty
                    // string, so the two methods round-trip.
                    string defaultValue = specialUserFieldSettings[GlobalSettingID.UserField_ValidUntilFieldDefaultValue].Value;
                    if (String.IsNullOrWhiteSpace(defaultValue))
                    {
                        defaultValue = null;
                    }
                    TEntity entityValidUntilField = new TEntity();
                    entityValidUntilField.Name = "Valid until";
                    entityValidUntilField.DesignerGroup = specialUserFieldSettings[GlobalSettingID.UserValidUntilDesignGroup].Value;
                    entityValidUntilField.FieldType = UserDataFieldType.DateAndTime;
                    entityValidUntilField.DefaultValue = defaultValue;
                    entityValidUntilField.UserDataFieldID = (Int32)fieldId;
                    entityValidUntilField.IsSystemField = true;
                    return entityValidUntilField;
                case SpecialUserDataFieldID.AccessFlagsFieldId:
                    TEntity entityAccessFlagsField = new TEntity();
                    entityAccessFlagsField.Name = "Access flags";
                    entityAccessFlagsField.DesignerGroup = specialUserFieldSettings[GlobalSettingID.UserAccessDesignGroup].Value;
                    entityAccessFlagsField.FieldType = UserDataFieldType.MultiSelectList;
                    entityAccessFlagsField.UserDataFieldID = (Int32)fieldId;
                    entityAccessFlagsField.IsSystemField = true;
                    return entityAccessFlagsField;
                case SpecialUserDataFieldID.AllowAutomaticDeletionFieldId:
                    TEntity entityAllowAutoDelField = new TEntity();
                    entityAllowAutoDelField.Name = "Allow automatic deletion";
                    entityAllowAutoDelField.DesignerGroup = specialUserFieldSettings[GlobalSettingID.UserAllowAutomaticDeletionDesignGroup].Value;
                    entityAllowAutoDelField.FieldType = UserDataFieldType.Boolean;
                    entityAllowAutoDelField.UserDataFieldID = (Int32)fieldId;
                    entityAllowAutoDelField.IsSystemField = true;
                    return entityAllowAutoDelField;
                case SpecialUserDataFieldID.PinCodeFieldId:
                    // Int32.Parse throws FormatException if the stored length is not a plain
                    // integer. That aborts this call, and any enumeration of
                    // GetAllSpecialUserFields, before the entity is built.
                    Int32 length = Int32.Parse(specialUserFieldSettings[GlobalSettingID.UserPinCodeLength].Value);
                    TEntity entityPinCodeField = new TEntity();
                    entityPinCodeField.Name = "PIN code";
                    entityPinCodeField.DesignerGroup = specialUserFieldSettings[GlobalSettingID.UserPinCodeDesignGroup].Value;
                    // The tripled braces emit literal braces around the number, so a length of 4
                    // gives the mask "[0-9]{4}".
                    entityPinCodeField.InputMask = $"[0-9]{{{length}}}";
                    entityPinCodeField.FieldType = UserDataFieldType.ByMask;
                    entityPinCodeField.UserDataFieldID = (Int32)fieldId;
                    // Min and max are both the length, so the PIN has a fixed length.
                    // SetSpecialUserField later reads MaxValue back into the length setting.
                    entityPinCodeField.MinValue = length;
                    entityPinCodeField.MaxValue = length;
                    entityPinCodeField.IsSystemField = true;
                    return entityPinCodeField;
                default:
                    throw new ArgumentException($"Unknown special user field ID {fieldId}");
            }
        }

        /// <summary>
        /// Accepts two formats: an offset "years:months:days" relative to today, or a count of UTC
        /// ticks converted to local time. Blank or unrecognised input returns null.
        /// </summary>
        public static DateTime? GetDateTimeFromSetting(String setting, UserDataFieldType fieldType, Boolean? setToMidnight = null)
        {
            if (String.IsNullOrWhiteSpace(setting))
            {
                return null;
            }

            Boolean isDate = fieldType == UserDataFieldType.Date;

            // Only a value with three or more ':'-separated parts counts as an offset. A tick
            // string has no colon, and "1:2" has only two parts, so it falls to the tick parse
            // below and fails.
            if (setting.Split(':').Count() > 2)
            {
                // For non-blank input GetDateTimeSettingOffset always returns a tuple, so this
                // null branch does not trigger after the blank check above.
                var delta = GetDateTimeSettingOffset(setting);
                if (delta == null)
                {
                    return null;
                }

                DateTime offsetTarget;

                // For non-Date fields the anchor is today at 23:59:59 when setToMidnight is true,
                // or when it is null and the day count is whole. Otherwise the anchor is 00:00:00,
                // so a fractional day adds hours. Example on a DateAndTime field with
                // setToMidnight null: "0:0:7" gives 23:59:59 seven days ahead, while "0:1:0.5"
                // gives 12:00 one month ahead.
                if (!isDate && (setToMidnight == true || (setToMidnight == null && (Int32)delta.Value.days == delta.Value.days)))
                {
                    offsetTarget = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59, DateTimeKind.Local);
                }
                else
                {
                    offsetTarget = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0, DateTimeKind.Local);
                }

                // Years, then months, then days are added in that order. AddMonths clamps to the
                // end of a shorter month: Jan 31 plus one month lands on the last day of February
                // before the days are added.
                offsetTarget = offsetTarget.AddYears(delta.Value.years);
                offsetTarget = offsetTarget.AddMonths(delta.Value.months);
                offsetTarget = offsetTarget.AddDays(delta.Value.days);
                // Date fields started at midnight, so truncating only removes hours contributed by
                // a fractional day count.
                if (isDate)
                {
                    offsetTarget = offsetTarget.Date;
                }

                return offsetTarget;
            }

            // The tick count is read as UTC and converted to local time; Date fields then drop the
            // time part. A negative or too-large tick count makes the DateTime constructor throw
            // ArgumentOutOfRangeException instead of returning null.
            if (Int64.TryParse(setting, out Int64 ticks))
            {
                var parsedTicks = new DateTime(ticks, DateTimeKind.Utc).ToLocalTime();
                if (isDate)
                {
                    parsedTicks = parsedTicks.Date;
                }
                return parsedTicks;
            }

            return null;
        }

        /// <summary>
        /// Splits on ':' and parses the first three parts, ignoring any further parts. A part that
        /// fails TryParse is left at 0, so "1:x:3" yields (1, 0, 3). Days are parsed with the
        /// current culture's number format.
        /// </summary>
        public static (Int32 years, Int32 months, Double days)? GetDateTimeSettingOffset(String setting)
        {
            if (String.IsNullOrWhiteSpace(setting))
            {
                return null;
            }

            var split = setting.Split(':');
            Int32 years = 0;
            Int32 months = 0;
            Double days = 0.0;
            if (split.Length > 0)
            {
                Int32.TryParse(split[0], out years);
            }
            if (split.Length > 1)
            {
                Int32.TryParse(split[1], out months);
            }
            if (split.Length > 2)
            {
                Double.TryParse(split[2], out days);
            }
            return (years, months, days);
        }

        /// <summary>
        /// Builds the offset string read by GetDateTimeSettingOffset, e.g. (1, 2, 7) gives "1:2:7".
        /// The double is formatted with the current culture, matching the culture-dependent parse
        /// when the culture is unchanged.
        /// </summary>
        public static String GetDateTimeOffsetSetting(Int32 years, Int32 months, Double days)
        {
            return $"{years}{DateTimeOffsetSeparator}{months}{DateTimeOffsetSeparator}{days}";
        }

        /// <summary>
        /// Returns null on invalid string.
        /// </summary>
        public static DateTime? GetDateTimeFromTick(String setting, UserDataFieldType fieldType = UserDataFieldType.Date)
        {
            if (String.IsNullOrWhiteSpace(setting))
            {
                return null;
            }

            // Same conversion as the tick branch of GetDateTimeFromSetting. The default field type
            // is Date, so callers get a date-only value unless they pass another type.
            if (Int64.TryParse(setting, out Int64 ticks))
            {
                DateTime ticksDate = new DateTime(ticks, DateTimeKind.Utc).ToLocalTime();
                if (fieldType == UserDataFieldType.Date)
                {
                    ticksDate = ticksDate.Date;
                }
                return ticksDate;
            }
            return null;
        }

        /// <summary>
        /// Returns normalized date string, or null if unable to parse date.
        /// </summary>
        public static String GetDateTimeStringFromSetting(String setting, UserDataFieldType fieldType = UserDataFieldType.Date)
        {
            if (String.IsNullOrWhiteSpace(setting))
            {
                return null;
            }

            // Offset values are returned unchanged because they are relative and have no fixed
            // date to format.
            if (setting?.Split(DateTimeOffsetSeparator)?.Length > 2)
            {
                return setting;
            }

            // Tick strings are tried first. Anything else goes through DateTime.TryParse with the
            // current culture. For DateAndTime the parsed value is converted with ToLocalTime,
            // which treats a value without time-zone information as UTC and shifts it.
            DateTime? parsed = GetDateTimeFromTick(setting, fieldType);
            if (parsed == null)
            {
                if (!DateTime.TryParse(setting, out DateTime normal))
                {
                    return null;
                }

                if (fieldType == UserDataFieldType.DateAndTime)
                {
                    parsed = normal.ToLocalTime();
                }
                else
                {
                    parsed = normal.Date;
                }
            }

            // Date fields use the culture's short date pattern "d" and DateAndTime fields use the
            // short date and time pattern "g". Any other field type gets the original string back
            // even when it parsed.
            switch (fieldType)
            {
                case UserDataFieldType.Date:
                    if (!parsed.HasValue)
                    {
                        return null;
                    }
                    return parsed.Value.ToString("d");
                case UserDataFieldType.DateAndTime:
                    if (!parsed.HasValue)
                    {
                        return null;
                    }
                    return parsed.Value.ToString("g");
            }
            return setting;
        }

        #region User data fields

        /// <summary>
        /// A lazy iterator: the settings dictionary is built on the first MoveNext, so duplicate or
        /// missing settings throw during enumeration, not at the call. Every SpecialUserDataFieldID
        /// value is visited, and each needs a case in GetSpecialUserField or enumeration stops with
        /// ArgumentException.
        /// </summary>
        public static IEnumerable<TEntity> GetAllSpecialUserFields<TEntity>(IEnumerable<IGlobalSetting> settings)
            where TEntity : class, IUserDataField, new()
        {
            IReadOnlyDictionary<GlobalSettingID, IGlobalSetting> allSettings = GetSpecialUserFieldSettings(settings);

            foreach (SpecialUserDataFieldID specialUserFieldID in Enum.GetValues(typeof(SpecialUserDataFieldID)))
            {
                yield return GetSpecialUserField<TEntity>(specialUserFieldID, allSettings);
            }
        }

        /// <summary>
        /// Updates the global settings for a special user field to match values in entity.
        /// <para><paramref name="entity"/>.UserDataFieldID must be a valid <see cref="SpecialUserDataFieldID"/> </para>
        /// </summary>
        /// <param name="entity">The entity to update the corresponding global setting values from.</param>
        /// <param name="settings">Global settings.</param>
        public static void SetSpecialUserField<TEntity>(TEntity entity, IEnumerable<IGlobalSetting> settings)
            where TEntity : class, IUserDataField, new()
        {
            // Filters and keys the settings as GetSpecialUserFieldSettings does. The assignments
            // below change Value on the setting objects taken from the caller's collection.
            // Nothing is returned, and nothing is saved here.
            var settingsById = settings.Where(s => s.IsDeleted == false).ToDictionary(s => s.SettingID);

            // A missing UserDataFieldID becomes a null enum and lands in the default case. Only
            // the three name fields write name, design group and mask; the other fields write only
            // their design group, plus a default or length where noted.
            switch ((SpecialUserDataFieldID?)entity.UserDataFieldID)
            {
                case SpecialUserDataFieldID.UserIdFieldId:
                    settingsById[GlobalSettingID.UserIDText].Value = entity.Name;
                    settingsById[GlobalSettingID.UserIDDesignGroup].Value = entity.DesignerGroup;
                    settingsById[GlobalSettingID.UserIDMask].Value = entity.InputMask;
                    break;
                case SpecialUserDataFieldID.FirstNameFieldId:
                    settingsById[GlobalSettingID.UserFirstNameText].Value = entity.Name;
                    settingsById[GlobalSettingID.UserFirstNameDesignGroup].Value = entity.DesignerGroup;
                    settingsById[GlobalSettingID.UserFirstNameMask].Value = entity.InputMask;
                    break;
                case SpecialUserDataFieldID.LastNameFieldId:
                    settingsById[GlobalSettingID.UserLastNameText].Value = entity.Name;
                    settingsById[GlobalSettingID.UserLastNameDesignGroup].Value = entity.DesignerGroup;
                    settingsById[GlobalSettingID.UserLastNameMask].Value = entity.InputMask;
                    break;
                case SpecialUserDataFieldID.ValidFromFieldId:
                    settingsById[GlobalSettingID.UserValidFromDesignGroup].Value = entity.DesignerGroup;
                    break;
                case SpecialUserDataFieldID.ValidUntilFieldId:
                    settingsById[GlobalSettingID.UserValidUntilDesignGroup].Value = entity.DesignerGroup;
                    // A null default is stored as an empty string; GetSpecialUserField reads blank
                    // back as null.
                    settingsById[GlobalSettingID.UserField_ValidUntilFieldDefaultValue].Value = entity.DefaultValue ?? String.Empty;
                    break;
                case SpecialUserDataFieldID.AccessFlagsFieldId:
                    settingsById[GlobalSettingID.UserAccessDesignGroup].Value = entity.DesignerGroup;
                    break;
                case SpecialUserDataFieldID.AllowAutomaticDeletionFieldId:
                    settingsById[GlobalSettingID.UserAllowAutomaticDeletionDesignGroup].Value = entity.DesignerGroup;
                    break;
                case SpecialUserDataFieldID.PinCodeFieldId:
                    // The PIN length comes from MaxValue alone and MinValue is ignored. A null
                    // MaxValue leaves the stored length as it was.
                    if (entity.MaxValue != null)
                    {
                        settingsById[GlobalSettingID.UserPinCodeLength].Value = entity.MaxValue.Value.ToString();
                    }
                    settingsById[GlobalSettingID.UserPinCodeDesignGroup].Value = entity.DesignerGroup;
                    break;

                default:
                    throw new ArgumentException($"Unknown special user field ID {entity.UserDataFieldID}");
            }
        }

        /// <summary>
        /// Tab settings are recognised only by a numeric SettingID from 10001 to 11999. Each value
        /// must match the "index;name" format or CreateTab throws.
        /// </summary>
        public static List<TEntity> GetUserFieldTabs<TEntity>(IEnumerable<IGlobalSetting> settings)
            where TEntity : class, IUserDataTab, new()
        {
            return settings.Where(s =>
            {
                var value = (Int32)s.SettingID;
                return value > 10000 && value < 12000;
            })
            .Select(s => CreateTab<TEntity>(s.SettingID, s.Value)).ToList();
        }

        public static TEntity CreateTab<TEntity>(IGlobalSetting setting)
            where TEntity : IUserDataTab, new()
        {
            return CreateTab<TEntity>(setting.SettingID, setting.Value);
        }

        /// <summary>
        /// Parses "index;name", e.g. "3;Contact" gives Index 3 and Name "Contact", with the escape
        /// character turned back into ';'. A value with no delimiter throws
        /// IndexOutOfRangeException, and a non-numeric index throws FormatException.
        /// </summary>
        public static TEntity CreateTab<TEntity>(GlobalSettingID settingID, String value)
            where TEntity : IUserDataTab, new()
        {
            var split = value.Split(UserFieldTool.Delimiter);
            var index = Int32.Parse(split[0]);
            return new TEntity
            {
                SettingID = (Int32)settingID,
                Index = index,
                Name = split[1].Replace(UserFieldTool.Escape, UserFieldTool.Delimiter),
            };
        }

        /// <summary>
        /// The inverse of CreateTab: ';' in the name is replaced by Escape so the stored value
        /// splits into exactly index and name. A null Name throws NullReferenceException.
        /// </summary>
        public static String GetSettingValue(this IUserDataTab tab)
        {
            return $"{tab.Index}{Delimiter}{tab.Name.Replace(Delimiter, Escape)}";
        }

        /// <summary>
        /// DesignerGroup holds "tabIndex;sortGroup". "4;a10" yields 4. Both ";a10" and a bare "a10"
        /// yield null. A non-numeric first part throws FormatException, and a null DesignerGroup
        /// throws NullReferenceException.
        /// </summary>
        public static Int32? GetTabId(this IUserDataField field)
        {
            var parts = field.DesignerGroup.Split(Delimiter);
            if (parts.Length > 1 && !String.IsNullOrEmpty(parts[0]))
            {
                return Int32.Parse(parts[0]);
            }
            return null;
        }

        /// <summary>
        /// The current sort group is read before DesignerGroup is overwritten. A null tabIndex
        /// writes an empty first part, e.g. ";a10", which GetTabId reads as null.
        /// </summary>
        public static void SetTabId(this IUserDataField field, Int32? tabIndex)
        {
            var sortGroup = field.GetSortGroup();
            field.DesignerGroup = $"{tabIndex}{Delimiter}{sortGroup}";
        }

        public static String GetSortGroup(this IUserDataField field)
        {
            return GetSortGroup(field.DesignerGroup);
        }

        /// <summary>
        /// Returns the part after the first delimiter with Escape turned back into ';', so "4;a10"
        /// gives "a10". A string with no delimiter is returned whole. Parts after the second are
        /// ignored.
        /// </summary>
        public static String GetSortGroup(String designerGroup)
        {
            var parts = designerGroup.Split(Delimiter);
            if (parts.Length > 1)
            {
                return parts[1].Replace(Escape, Delimiter);
            }
            return designerGroup;
        }

        /// <summary>
        /// The existing tab index is kept and the new sort group is escaped before joining. A null
        /// tab index produces ";sortGroup", and a null sortGroup throws.
        /// </summary>
        public static void SetSortGroup(this IUserDataField field, String sortGroup)
        {
            var tabIndex = GetTabId(field);
            field.DesignerGroup = $"{tabIndex}{Delimiter}{sortGroup.Replace(Delimiter, Escape)}";
        }

        /// <summary>
        /// Gets next sort group.
        /// Raises the number by 5; from 95 on the number restarts at 10 with the next letter.
        /// </summary>
        public static String GetNextSortGroup(String sortGroup)
        {
            // Uses the first letter anywhere in the string, or 'a' if there is none. A null
            // sortGroup throws ArgumentNullException.
            var charArray = sortGroup.Where(c => Char.IsLetter(c)).DefaultIfEmpty('a').First();

            // All digits in the string are concatenated, so "a1b2" reads as 12. No digits, or a
            // run too long for Int32, makes TryParse fail and the number starts at 0. An empty
            // string therefore becomes "a5".
            if (!Int32.TryParse(new String(sortGroup.Where(c => Char.IsDigit(c)).ToArray()), out int authorityGroup))
            {
                authorityGroup = 0;
            }

            // last possible group
            if (authorityGroup >= 95)
            {
                authorityGroup = 10;

                // Only uppercase 'Z' wraps to 'a'; any other letter moves to the next character
                // code. Example: "b95" becomes "c10", while "a20" becomes "a25".
                if (charArray == 'Z')
                {
                    charArray = 'a';
                }
                else
                {
                    charArray++;
                }
            }
            else
            {
                authorityGroup += 5;
            }

            return $"{charArray}{authorityGroup}";
        }

        /// <summary>
        /// Validates if the sort group fits the format 'a10', 'b54'.
        /// </summary>
        public static Boolean ValidateSortGroup(String sortGroup)
        {
            // Accepts one letter followed by one or more digits: "a10" and "b5" pass, while "a",
            // "10a" and "ab1" fail. Char.IsLetter and Char.IsDigit also accept non-ASCII letters
            // and digits.
            if (String.IsNullOrWhiteSpace(sortGroup))
            {
                return false;
            }

            // must start with char a letter
            if (!Char.IsLetter(sortGroup.First()))
            {
                return false;
            }

            // at least 1 number
            if (sortGroup.Length < 2)
            {
                return false;
            }

            // rest must be numbers
            if (!sortGroup.Skip(1).All(c => Char.IsDigit(c)))
            {
                return false;
            }

            return true;
        }

        public static Boolean SupportsDescription(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            // A negative ID rejects the option whatever the field type. A null ID compares false
            // with 0 under lifted comparison, so it is treated like a regular field; fieldType is
            // not used here.
            if (userDataFieldID < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only list-style types and Boolean carry possible values; ByMask, Double and every type
        /// not listed return false.
        /// </summary>
        public static Boolean SupportsPossibleValues(UserDataFieldType fieldType)
        {
            switch (fieldType)
            {
                case UserDataFieldType.List:
                case UserDataFieldType.EditList:
                case UserDataFieldType.Boolean:
                case UserDataFieldType.MultiSelectList:
                    return true;
                case UserDataFieldType.ByMask:
                case UserDataFieldType.Double:
                default:
                    return false;
            }
        }

        public static Boolean SupportsPossibleValues(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            // Negative IDs never offer possible values, even when the field type would.
            if (userDataFieldID < 0)
            {
                return false;
            }

            return SupportsPossibleValues(fieldType);
        }

        /// <summary>
        /// Only ByMask, EditList and Double take an input mask.
        /// </summary>
        public static Boolean SupportsInputMask(UserDataFieldType fieldType)
        {
            switch (fieldType)
            {
                case UserDataFieldType.ByMask:
                case UserDataFieldType.EditList:
                case UserDataFieldType.Double:
                    return true;
            }

            return false;
        }

        public static Boolean SupportsInputMask(SpecialUserDataFieldID id)
        {
            // Only IDs -3 through -1 inclusive take a mask when the field is decided by ID.
            if ((Int32)id >= -3 && (Int32)id <= -1)
            {
                return true;
            }

            return false;
        }

        public static Boolean SupportsInputMask(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            // For negative IDs the ID alone decides and fieldType is ignored. The comparison
            // guarantees a value, so .Value cannot throw here.
            if (userDataFieldID < 0)
            {
                return SupportsInputMask((SpecialUserDataFieldID)userDataFieldID.Value);
            }

            return SupportsInputMask(fieldType);
        }

        /// <summary>
        /// Only ByMask, Integer and Double can be marked unique.
        /// </summary>
        public static Boolean SupportsUnique(UserDataFieldType fieldType)
        {
            switch (fieldType)
            {
                case UserDataFieldType.ByMask:
                case UserDataFieldType.Integer:
                case UserDataFieldType.Double:
                    return true;
            }

            return false;
        }

        public static Boolean SupportsUnique(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            if (userDataFieldID < 0)
            {
                return false;
            }

            return SupportsUnique(fieldType);
        }

        public static Boolean SupportsRequired(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            // Negative IDs cannot be switched between required and optional; regular and null IDs
            // always can.
            if (userDataFieldID < 0)
            {
                return false;
            }

            return true;
        }

        public static Boolean SupportsName(SpecialUserDataFieldID id)
        {
            // Same -3 through -1 range as the mask check: only these negative IDs have an editable
            // name.
            if ((Int32)id >= -3 && (Int32)id <= -1)
            {
                return true;
            }

            return false;
        }

        public static Boolean SupportsName(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            // Negative IDs defer to the range check; every regular or null ID supports a name.
            if (userDataFieldID < 0)
            {
                return SupportsName((SpecialUserDataFieldID)userDataFieldID.Value);
            }

            return true;
        }

        public static Boolean SupportsHidden(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            // Negative IDs cannot be hidden; regular and null IDs can.
            if (userDataFieldID < 0)
            {
                return false;
            }

            return true;
        }

        public static Boolean SupportsDefaultValueString(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            // Each SupportsDefaultValue* method below allows one editor per type for regular
            // fields and none for negative IDs. This one covers ByMask only.
            if (userDataFieldID < 0)
            {
                return false;
            }

            switch (fieldType)
            {
                case UserDataFieldType.ByMask:
                    return true;
            }

            return false;
        }

        public static Boolean SupportsDefaultValueInt(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            // Only Integer fields get an integer default editor.
            if (userDataFieldID < 0)
            {
                return false;
            }

            switch (fieldType)
            {
                case UserDataFieldType.Integer:
                    return true;
            }

            return false;
        }

        public static Boolean SupportsDefaultValueBool(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            // Only Boolean fields get a boolean default editor.
            if (userDataFieldID < 0)
            {
                return false;
            }

            switch (fieldType)
            {
                case UserDataFieldType.Boolean:
                    return true;
            }

            return false;
        }

        public static Boolean SupportsDefaultValueList(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            // Only List fields get a single-choice default editor.
            if (userDataFieldID < 0)
            {
                return false;
            }

            switch (fieldType)
            {
                case UserDataFieldType.List:
                    return true;
            }

            return false;
        }

        public static Boolean SupportsDefaultValueMultiSelect(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            // Only MultiSelectList fields get a multi-select default editor.
            if (userDataFieldID < 0)
            {
                return false;
            }

            switch (fieldType)
            {
                case UserDataFieldType.MultiSelectList:
                    return true;
            }

            return false;
        }

        public static Boolean SupportsDefaultValueEditList(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            // Only EditList fields get an editable-list default editor.
            if (userDataFieldID < 0)
            {
                return false;
            }

            switch (fieldType)
            {
                case UserDataFieldType.EditList:
                    return true;
            }

            return false;
        }

        public static Boolean SupportsDefaultValueDouble(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            // Only Double fields get a numeric default editor.
            if (userDataFieldID < 0)
            {
                return false;
            }

            switch (fieldType)
            {
                case UserDataFieldType.Double:
                    return true;
            }

            return false;
        }

        public static Boolean SupportsDefaultValueDateTime(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            // Among negative IDs only -5 has a date default; regular fields need Date or
            // DateAndTime.
            if (userDataFieldID < 0)
            {
                return userDataFieldID == -5;
            }

            switch (fieldType)
            {
                case UserDataFieldType.Date:
                case UserDataFieldType.DateAndTime:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Evaluates default value for user data field to determine
        /// if it represents an exact date or date with offset.
        /// </summary>
        public static UserDataFieldDefaultDateType GetUserDataFieldDefaultDateType(UserDataFieldType fieldType, String defaultValue)
        {
            // Null is None for every type. For Date and DateAndTime a blank value is None, any
            // value containing ':' is Offset (e.g. "0:0:7"), and anything else, such as a tick
            // count, is Value. Other field types are always None.
            if (defaultValue == null)
            {
                return UserDataFieldDefaultDateType.None;
            }

            switch (fieldType)
            {
                case UserDataFieldType.Date:
                case UserDataFieldType.DateAndTime:
                    if (String.IsNullOrWhiteSpace(defaultValue))
                    {
                        return UserDataFieldDefaultDateType.None;
                    }

                    if (defaultValue.Contains(DateTimeOffsetSeparator))
                    {
                        return UserDataFieldDefaultDateType.Offset;
                    }

                    return UserDataFieldDefaultDateType.Value;
            }

            return UserDataFieldDefaultDateType.None;
        }

        public static Boolean SupportsMinValue(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            // Min values apply to ByMask, EditList, Integer, Date, DateAndTime and Double;
            // negative IDs never show a minimum.
            if (userDataFieldID < 0)
            {
                return false;
            }

            switch (fieldType)
            {
                case UserDataFieldType.ByMask:
                case UserDataFieldType.EditList:
                case UserDataFieldType.Integer:
                case UserDataFieldType.Date:
                case UserDataFieldType.DateAndTime:
                case UserDataFieldType.Double:
                    return true;
            }

            return false;
        }

        public static Boolean SupportsMaxValue(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            // Among negative IDs only the PIN field has a maximum; regular fields follow the same
            // type list as SupportsMinValue.
            if (userDataFieldID < 0)
            {
                return userDataFieldID == (Int32)SpecialUserDataFieldID.PinCodeFieldId ? true : false;
            }

            return SupportsMinValue(fieldType, userDataFieldID);
        }

        public static String GetMinUnitName(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            // The PIN field's limits are lengths. Any other negative ID falls back to the plain
            // value label.
            if (userDataFieldID < 0)
            {
                return userDataFieldID == (Int32)SpecialUserDataFieldID.PinCodeFieldId ? Resources.MinLength : Resources.MinValue;
            }

            // Mask and edit-list limits are lengths, date limits are day offsets, and every other
            // type uses the plain value label.
            switch (fieldType)
            {
                case UserDataFieldType.ByMask:
                case UserDataFieldType.EditList:
                    return Resources.MinLength;

                case UserDataFieldType.Date:
                case UserDataFieldType.DateAndTime:
                    return Resources.MinDaysOffset;
            }

            return Resources.MinValue;
        }

        public static String GetMaxUnitName(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            // Mirrors GetMinUnitName with the max labels, so both ends of a range get matching
            // units.
            if (userDataFieldID < 0)
            {
                return userDataFieldID == (Int32)SpecialUserDataFieldID.PinCodeFieldId ? Resources.MaxLength : Resources.MaxValue;
            }

            switch (fieldType)
            {
                case UserDataFieldType.ByMask:
                case UserDataFieldType.EditList:
                    return Resources.MaxLength;

                case UserDataFieldType.Date:
                case UserDataFieldType.DateAndTime:
                    return Resources.MaxDaysOffset;
            }

            return Resources.MaxValue;
        }

        public static Int32 GetMinValue(UserDataFieldType fieldType, Int32? userDataFieldID)
        {
            // The PIN field returns 4 no matter what its field type is.
            if (userDataFieldID == (Int32)SpecialUserDataFieldID.PinCodeFieldId)
            {
                return 4;
            }

            // Mask and edit-list limits are lengths, so their minimum is 0; every other type
            // returns Int32.MinValue.
            if (fieldType == UserDataFieldType.ByMask || fieldType == UserDataFieldType.EditList)
            {
                return 0;
            }

            return Int32.MinValue;
        }

        /// <summary>
        /// Gets value title, to be used as UI string and evaluates substitution for special values (i.e. user data field default).
        /// Supports any format string with one placeholder that is foreseen as title name.
        /// </summary>
        public static String GetBoolTitle(Boolean? value, List<(String name, String key)> possibleValues, String formatString = null)
        {
            // AddDefaultBool appends entries for keys "0" and "1" to the caller's list when they
            // are missing, so the list is changed by this call. A null list throws
            // ArgumentNullException from the LINQ call.
            AddDefaultBool(possibleValues, UserDataFieldType.Boolean);

            if (value == null)
            {
                // The formatString is passed to String.Format with the title as its only argument,
                // so it should use just {0}.
                return formatString == null
                    ? Resources.UserDataFieldBool_Null
                    : String.Format(formatString, Resources.UserDataFieldBool_Null);
            }

            if (value.Value)
            {
                // If no entry has key "1", FirstOrDefault returns a default tuple with a null
                // name. A blank name, whether found or defaulted, falls back to the resource text.
                var trueValue = possibleValues.FirstOrDefault(i => i.key == "1").name;
                if (String.IsNullOrWhiteSpace(trueValue))
                {
                    trueValue = Resources.UserDataFieldBool_True;
                }

                return formatString == null
                    ? trueValue
                    : String.Format(formatString, trueValue);
            }
            else
            {
                var falseValue = possibleValues.FirstOrDefault(i => i.key == "0").name;
                if (String.IsNullOrWhiteSpace(falseValue))
                {
                    falseValue = Resources.UserDataFieldBool_False;
                }

                return formatString == null
                    ? falseValue
                    : String.Format(formatString, falseValue);
            }
        }

        public static String GetBoolTitle(Boolean? value, String possibleValues, String formatString = null)
        {
            // The stored "name=key;..." string is parsed into a new list first, so the defaults
            // added inside never reach the field.
            return GetBoolTitle(value, ParsePossibleValues(possibleValues), formatString);
        }

        public static String GetBoolTitle(Boolean? value, IUserDataField userDataField, String formatString = null)
        {
            return GetBoolTitle(value, userDataField.PossibleValues, formatString);
        }

        public static List<(String name, String key)> GetPossibleValues(IUserDataField userDataField, Boolean addDefaults = true)
        {
            return GetPossibleValues(userDataField.PossibleValues, userDataField.FieldType, addDefaults);
        }

        /// <summary>
        /// addDefaults matters only for Boolean fields; other types get exactly the parsed entries.
        /// </summary>
        public static List<(String name, String key)> GetPossibleValues(String possibleValues, UserDataFieldType type, Boolean addDefaults = true)
        {
            var parsed = ParsePossibleValues(possibleValues);
            if (addDefaults)
            {
                AddDefaultBool(parsed, type);
            }
            return parsed;
        }

        private static void AddDefaultBool(List<(String name, String key)> possibleValues, UserDataFieldType type)
        {
            // Non-Boolean lists are left unchanged.
            if (type != UserDataFieldType.Boolean)
            {
                return;
            }

            // add default bool possible values if not present
            if (!possibleValues.Any(i => i.key == "0"))
            {
                possibleValues.Add(new ValueTuple<String, String>(Resources.UserDataFieldBool_False, "0"));
            }

            if (!possibleValues.Any(i => i.key == "1"))
            {
                possibleValues.Add(new ValueTuple<String, String>(Resources.UserDataFieldBool_True, "1"));
            }
        }

        /// <summary>
        /// Entries are split on ';' and then on '=', with empty pieces dropped. The name is the
        /// first piece and the key is the last. "Yes=1;No=0;Maybe" gives (Yes,1), (No,0),
        /// (Maybe,Maybe), and "a=b=c" gives (a,c). An entry that is only "=" leaves no pieces, so
        /// First throws InvalidOperationException.
        /// </summary>
        private static List<(String name, String key)> ParsePossibleValues(String possibleValues)
        {
            List<(String name, String key)> result = new List<(String name, String key)>();
            if (possibleValues == null)
            {
                return result;
            }

            foreach (var pair in possibleValues.Split(new String[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
            {
                var keyValue = pair.Split(new String[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                result.Add((keyValue.First(), keyValue.Last()));
            }
            return result;
        }

        public static List<String> GetPossibleValuesOnly(IUserDataField userDataField)
        {
            // With defaults added, a Boolean field always lists keys "0" and "1" even if its
            // stored text lacks them.
            return GetPossibleValues(userDataField, addDefaults: true).Select(i => i.key).ToList();
        }

        public static List<String> GetPossibleValuesTextsOnly(IUserDataField userDataField)
        {
            return GetPossibleValues(userDataField, addDefaults: true).Select(i => i.name).ToList();
        }

        public static String PossibleValuesToString(IEnumerable<(String name, String key)> possibleValues)
        {
            StringBuilder result = new StringBuilder();
            // Distinct removes only pairs equal in both name and key. A blank key, or a key equal
            // to its name, is written as the bare name. [(Yes,1),(Maybe,Maybe)] therefore becomes
            // "Yes=1;Maybe", which ParsePossibleValues reads back as the same pairs.
            foreach (var pair in possibleValues.Distinct())
            {
                String separator = result.Length > 0 ? ";" : String.Empty;
                if (String.IsNullOrWhiteSpace(pair.key) || pair.key == pair.name)
                {
                    result.Append(separator + pair.name);
                }
                else
                {
                    result.Append(separator + pair.name + "=" + pair.key);
                }
            }
            return result.ToString();
        }

        public static String GetDefaultStringValue(IUserDataField userDataField)
        {
            if (userDataField.DefaultValue == null)
            {
                return null;
            }
            // Date defaults are evaluated through GetDateTimeFromSetting, so an offset resolves
            // against the current time on each call. The flag passed on is true only for Date
            // fields. Other types return the stored text as is.
            switch (userDataField.FieldType)
            {
                case UserDataFieldType.Date:
                case UserDataFieldType.DateAndTime:
                    return UserDataTool.DateOrDateTimeToStringN(GetDateTimeFromSetting(userDataField.DefaultValue, userDataField.FieldType), userDataField.FieldType == UserDataFieldType.Date);
            }
            return userDataField.DefaultValue;
        }

        #endregion

    }
}
