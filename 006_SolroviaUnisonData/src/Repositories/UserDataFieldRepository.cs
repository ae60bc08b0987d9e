/*
 * Creates and saves user data field records and gives each one a designer group string of the form
 * index;letter+number, which places it in a designer tab. Both public overloads funnel into one
 * private method that builds the entity, adds it and saves at once. The designer group is copied
 * from an existing non-deleted field with the same field id and device type. Otherwise a new one
 * is derived from the highest tab letter found, with its number raised by 5 and rolled to the next
 * letter after 95, and it is prefixed by the smallest numeric index already in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Data.Extensions;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories {
    public class UserDataFieldRepository : FullRepositoryBase<UserDataField>, IUserDataFieldRepository {
        /// <summary>
        /// When a device key is given, that device's type key is looked up once and kept on the
        /// repository.
        /// </summary>
        public UserDataFieldRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true, int devicePk = 0) : base(dbContext, allowProxyCreation, devicePk) {
            if (devicePk != 0) {
                this.DeviceType_Fk = dbContext.Devices.FirstOrDefault(d => d.Pk == devicePk).DeviceTypeFk;
            }
        }

        private int? DeviceType_Fk { get; set; }

        public UserDataField AddAndSaveUserDataField(
            string name,
            bool isUnique,
            bool isRequired,
            bool isHidden,
            string possibleValues,
            UserDataFieldId fieldId,
            DeviceType deviceType,
            string defaulValue,
            string description,
            string inputMask = ".*",
            int? minValue = null,
            int? maxValue = null) {
            // Stores the possible values exactly as given and marks the field as a multi-select
            // list.
            return this.AddAndSaveUserDataField(name, isUnique, isRequired, isHidden, possibleValues, fieldId, UserDataFieldType.MultiSelectList, deviceType, defaulValue, description, inputMask, minValue, maxValue);
        }

        public UserDataField AddAndSaveUserDataField(
            string name,
            bool isUnique,
            bool isRequired,
            bool isHidden,
            UserDataFieldId fieldId,
            DeviceType deviceType,
            IEnumerable<string> list,
            string defaulValue,
            string description) {
            // Joins the list with ';', so ["a","b"] becomes "a;b", and marks the type as List with
            // the default input mask and no min or max.
            return this.AddAndSaveUserDataField(name, isUnique, isRequired, isHidden, string.Join(";", list), fieldId, UserDataFieldType.List, deviceType, defaulValue, description);
        }

        private UserDataField AddAndSaveUserDataField(
            string name,
            bool isUnique,
            bool isRequired,
            bool isHidden,
            string possibleValues,
            UserDataFieldId fieldId,
            UserDataFieldType fieldType,
            DeviceType deviceType,
            string defaulValue,
            string description,
            string inputMask = ".*",
            int? minValue = null,
            int? maxValue = null) {
            var newUserDataField = new UserDataField {
                Name = name,
                FieldType = fieldType,
                IsUnique = isUnique,
                IsRequired = isRequired,
                IsHidden = isHidden,
                InputMask = inputMask,
                PossibleValues = possibleValues,
                UserDataFieldID = (int)fieldId,
                DeviceTypeFk = deviceType?.Pk,
                DefaultValue = defaulValue,
                Description = description,
                MinValue = minValue,
                MaxValue = maxValue,
                DesignerGroup = this.ValidateBeforeCreatingNewDesignerGroup(fieldId, deviceType?.Pk)
            };

            // Each call saves its field right away, so the next call's designer group lookup
            // includes it.
            this.Add(newUserDataField);
            this.SaveChanges();

            return newUserDataField;
        }

        private string ValidateBeforeCreatingNewDesignerGroup(UserDataFieldId userDataFieldId, int? deviceTypePk) {

            // A null device type key matches fields whose key is also null, so fields without a
            // device type can share a group too.
            if (this.Query().NotDeleted().ToList().Any(udf => udf.UserDataFieldID == (int)userDataFieldId && udf.DeviceTypeFk == deviceTypePk))
                return this.Query().NotDeleted().ToList().First(udf => udf.UserDataFieldID == (int)userDataFieldId && udf.DeviceTypeFk == deviceTypePk)?.DesignerGroup;

            return this.GetNewDesignerGroupValue();
        }

        private string GetNewDesignerGroupValue() {
            // Get max tabDesignerGroup that exist
            var tabInfos = this.Query().NotDeleted().ToList().OrderByDescending(uf => this.GetTabGroupInfo(uf.DesignerGroup, ';')).Select(uf => uf.DesignerGroup).ToArray();

            // With no non-deleted field yet, the first field opens a fresh first tab at 10 with
            // no index.
            if (tabInfos.Length == 0)
                return $"{string.Empty};A10";

            // This assumes that every DesignerGroup holds a ';'. Otherwise the indexing in
            // GetTabGroupInfo throws.
            var maxTabInfo = tabInfos[0].ToString();

            // Keeps the value with the greatest first letter compared as chars, so lowercase
            // letters rank above every uppercase one. On a tie, the earlier value in the
            // descending order stays.
            for (var i = 1; i < tabInfos.Length; i++) {
                if (tabInfos[i].AsEnumerable()?.Where(char.IsLetter).ToArray()[0] > maxTabInfo.AsEnumerable()?.Where(char.IsLetter).ToArray()[0])
                    maxTabInfo = tabInfos[i];
            }

            var controlsOrderByDesignerGroupDescending = this.Query().NotDeleted().ToList().OrderByDescending(udf => this.GetTabGroupInfo(udf.DesignerGroup, ';'));
            var smallestTabIndex = this.GetSmallestTabIndex(controlsOrderByDesignerGroupDescending);

            var tabInfo = maxTabInfo.Where(char.IsLetter).First();
            var tabIndex = maxTabInfo?.Split(';')[1].Where(char.IsDigit).ToArray();
            var tabIndexInt = int.Parse(new string(tabIndex));

            // For "3;B45" the result is "<smallest>;B50", and for "3;B95" it moves to the next tab
            // as "<smallest>;C10". Numbers therefore run from 10 to 95 in steps of 5, and after
            // 'Z' the letters continue at 'a'.
            if (tabIndexInt >= 95) {
                tabIndexInt = 10;
                if (tabInfo == 'Z') {
                    tabInfo = 'a';
                } else {
                    tabInfo++;
                }
            } else {
                tabIndexInt += 5;
            }

            return $"{smallestTabIndex};{tabInfo}{tabIndexInt}";
        }

        private string GetSmallestTabIndex(IOrderedEnumerable<UserDataField> controls) {
            if (controls == null || !controls.Any())
                return string.Empty;

            // A field has no index when the part before ';' is empty, as in ";A10". If no field
            // has an index, the prefix stays empty.
            int countControlsWithoutGroupDesignerInfo = controls.Count(c => this.GetTabGroupInfo(c.DesignerGroup, ';', withIndex: true) == string.Empty);

            if (controls.Count() == countControlsWithoutGroupDesignerInfo)
                return string.Empty;

            // The other prefixes are parsed as integers and the smallest is returned as text, so
            // "3;B45" and "1;A20" give "1".
            return controls.Where(c => this.GetTabGroupInfo(c.DesignerGroup, ';', withIndex: true) != string.Empty).Select(c => Convert.ToInt32(this.GetTabGroupInfo(c.DesignerGroup, ';', withIndex: true))).Min().ToString();
        }

        /// <summary>
        /// With withIndex set, this returns the text before the first delimiter. Otherwise it
        /// returns the text after it, up to any second delimiter.
        /// </summary>
        private string GetTabGroupInfo(string designerGroup, char delimeter, bool withIndex = false) {
            if (withIndex)
                return designerGroup.Split(delimeter)[0];

            return designerGroup.Split(delimeter)[1];
        }
    }
}
