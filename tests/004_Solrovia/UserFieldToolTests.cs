/*
 * Tests the user-field helpers UserFieldTool and UserDataTool on in-memory objects, with no
 * database. Two private classes implement the settings and field interfaces as plain property
 * bags, which the generic helpers read, create and fill. The tests cover building a special user
 * field from global settings and writing it back, field-type rules that depend on a special
 * field's id, possible-values text, date defaults and multi-select text. Each test builds its own
 * inputs, so no state is shared.
 */
using System;
using System.Linq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Extensions;
using Solrovia.Unison.Abstractions.Interfaces;
using Xunit;

namespace Tests.Abstractions
{
    public class UserFieldToolTests
    {
        /// <summary>
        /// An in-memory global setting; the tests set only SettingID, Value and IsDeleted.
        /// </summary>
        private class Setting : IGlobalSetting
        {
            public int Pk { get; set; }
            public bool IsDeleted { get; set; }
            public long Version { get; set; }
            public long CreateVersion { get; set; }
            public GlobalSettingID SettingID { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// An in-memory user field, the type that GetSpecialUserField&lt;Field&gt; creates and
        /// fills.
        /// </summary>
        private class Field : IUserDataField
        {
            public int Pk { get; set; }
            public bool IsDeleted { get; set; }
            public long Version { get; set; }
            public long CreateVersion { get; set; }
            public string Name { get; set; }
            public UserDataFieldType FieldType { get; set; }
            public bool IsUnique { get; set; }
            public bool IsHidden { get; set; }
            public string InputMask { get; set; }
            public string PossibleValues { get; set; }
            public string DesignerGroup { get; set; }
            public int? UserDataFieldID { get; set; }
            public bool IsRequired { get; set; }
            public string DefaultValue { get; set; }
            public int? MaxValue { get; set; }
            public int? MinValue { get; set; }
            public string Description { get; set; }
            public bool IsSystemField { get; set; }
        }

        [Fact]
        public void SpecialFieldIsBuiltFromItsSettingsAndWrittenBack()
        {
            // The fourth row is a deleted duplicate of UserLastNameText with "Old". The assertions
            // expect "Surname", so the live row has to win.
            var settings = new[]
            {
                new Setting { SettingID = GlobalSettingID.UserLastNameText, Value = "Surname" },
                new Setting { SettingID = GlobalSettingID.UserLastNameDesignGroup, Value = "1" },
                new Setting { SettingID = GlobalSettingID.UserLastNameMask, Value = "[A-Z]*" },
                new Setting { SettingID = GlobalSettingID.UserLastNameText, Value = "Old", IsDeleted = true },
            };

            // The settings are first narrowed to the special-field settings, and then the
            // last-name field is built from them.
            Field field = UserFieldTool.GetSpecialUserField<Field>(SpecialUserDataFieldID.LastNameFieldId, UserFieldTool.GetSpecialUserFieldSettings(settings));

            Assert.Equal("Surname", field.Name);
            Assert.Equal("[A-Z]*", field.InputMask);
            // The field's UserDataFieldID carries the special id cast to int.
            Assert.Equal((int)SpecialUserDataFieldID.LastNameFieldId, field.UserDataFieldID);
            Assert.True(field.IsSystemField);

            // After a rename, the write-back is expected to land in settings[0], the live row, and
            // not in the deleted one at index 3.
            field.Name = "Family name";
            UserFieldTool.SetSpecialUserField(field, settings);
            Assert.Equal("Family name", settings[0].Value);
            // Writing back a field whose UserDataFieldID is 5 is expected to throw
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => UserFieldTool.SetSpecialUserField(new Field { UserDataFieldID = 5 }, settings));
        }

        [Fact]
        public void SpecialFieldsTakeNameAndMaskOnlyForTheNamedFields()
        {
            // For special ids the id can change the type's answer: a PinCode field of type ByMask
            // is expected to refuse a mask yet take a maximum, and its minimum is expected to be 4
            // even as an Integer.
            Assert.True(UserFieldTool.SupportsInputMask(UserDataFieldType.Integer, (int)SpecialUserDataFieldID.UserIdFieldId));
            Assert.False(UserFieldTool.SupportsInputMask(UserDataFieldType.ByMask, (int)SpecialUserDataFieldID.PinCodeFieldId));
            Assert.True(UserFieldTool.SupportsMaxValue(UserDataFieldType.ByMask, (int)SpecialUserDataFieldID.PinCodeFieldId));
            Assert.Equal(4, UserFieldTool.GetMinValue(UserDataFieldType.Integer, (int)SpecialUserDataFieldID.PinCodeFieldId));
        }

        [Fact]
        public void PossibleValuesParseAndWriteBack()
        {
            // Entries are separated by ';' and written as title=value. "Maybe" has no '=', so it
            // is expected to serve as both title and value.
            var parsed = UserFieldTool.GetPossibleValues("Yes=1;No=0;Maybe", UserDataFieldType.List);

            Assert.Equal(new[] { ("Yes", "1"), ("No", "0"), ("Maybe", "Maybe") }, parsed);
            // The round trip gives back the same text, so an entry whose title equals its value is
            // written without '='.
            Assert.Equal("Yes=1;No=0;Maybe", UserFieldTool.PossibleValuesToString(parsed));
            // true picks the title "Ja" out of "Ja=1".
            Assert.Equal("Ja", UserFieldTool.GetBoolTitle(true, "Ja=1"));
            // Empty text for a Boolean field is still expected to give two entries.
            Assert.Equal(2, UserFieldTool.GetPossibleValues("", UserDataFieldType.Boolean).Count);
        }

        [Fact]
        public void DateDefaultsAreOffsetsOrValues()
        {
            // The type decides first: the same "0:0:7" is an Offset for Date but None for Integer,
            // and a plain number is a Value for DateAndTime.
            Assert.Equal(UserDataFieldDefaultDateType.Offset, UserFieldTool.GetUserDataFieldDefaultDateType(UserDataFieldType.Date, "0:0:7"));
            Assert.Equal(UserDataFieldDefaultDateType.Value, UserFieldTool.GetUserDataFieldDefaultDateType(UserDataFieldType.DateAndTime, "636000000000000000"));
            Assert.Equal(UserDataFieldDefaultDateType.None, UserFieldTool.GetUserDataFieldDefaultDateType(UserDataFieldType.Integer, "0:0:7"));
            // The offset is resolved against today, and the result is expected to be seven days
            // later.
            Assert.Equal(DateTime.Today.AddDays(7), UserFieldTool.GetDateTimeFromSetting("0:0:7", UserDataFieldType.Date));
            // Text that cannot be read is expected to give null, not an exception.
            Assert.Null(UserFieldTool.GetDateTimeFromSetting("soon", UserDataFieldType.Date));
        }

        [Fact]
        public void MultiSelectTextIsSortedAndTrimmed()
        {
            // The text is split on commas and the items trimmed. The empty item and the second "a"
            // are expected to drop out, leaving {a, b}.
            var set = UserDataTool.StringToMultiSelect("b, a,,a ");
            // The set's order is not relied on, so it is sorted before the comparison.
            Assert.Equal(new[] { "a", "b" }, set.OrderBy(v => v));
            // Written back, the items come sorted and joined by bare commas.
            Assert.Equal("a,b", UserDataTool.MultiSelectToString(set));
        }
    }
}
