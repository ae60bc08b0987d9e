/*
 * Reads and writes typed application settings that are stored as text in a DatastoreTable of
 * GlobalSetting rows, and supplies fallback defaults and parsing for alarm display formats. Every
 * typed getter and both setters go through GetSetting. On a cache miss, GetSetting loads all
 * non-deleted rows into the table's element cache, keyed as "Id" plus the numeric setting ID, then
 * reads the requested key and throws if nothing is found. The getters convert the stored text, and
 * the setters write text back and submit the table's context at once. The GetDefault methods
 * ignore the table and return resource strings or fixed values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Solrovia.Unison.Abstractions.Enums;
using WELNETEC;
using WELNETEC.Properties;

namespace WELNETEC.DataAccessLayer
{
    public static class GlobalSettingExtensions
    {
        public static GlobalSetting GetSetting(this DatastoreTable<GlobalSetting> pTable, GlobalSettingID eSetting)
        {
            // The key is built from the enum's integer value, so an ID whose value is 42 gets the
            // key "Id42". The bulk load below must format keys the same way, or lookups would
            // never match.
            string sGSKey = GetSettingCacheKey(eSetting);

            // On the first miss for any key, all non-deleted rows are cached together, so later
            // lookups for other settings find them in the cache instead of querying one at a time.
            if (!pTable.IsElementCached(sGSKey))
            {
                //Cache Level 1 items
                Dictionary<string, GlobalSetting> dictTmp = pTable.Where(s => !s.IsDeleted).ToSafeDictionary(s => GetSettingCacheKey(s.SettingID), s => s);
                pTable.SetInElementCache(dictTmp);
            }

            // GetFromElementCache is given a fallback query for the single row and the same
            // not-deleted filter that the bulk load uses.
            GlobalSetting gsItem = pTable.GetFromElementCache(sGSKey, () => pTable.FirstOrDefault(s => s.SettingID == eSetting && !s.IsDeleted), s => !s.IsDeleted);
            if (gsItem == null)
            {
                // A missing or deleted setting surfaces as an InvalidCastException rather than a
                // null return, so every getter and setter below throws for an unknown ID.
                throw new InvalidCastException(string.Format("Setting {0} not found!", eSetting));
            }

            return gsItem;

        }

        /// <summary>
        /// This is the only place the cache key format is defined, and both the bulk load and the
        /// single lookup use it.
        /// </summary>
        private static string GetSettingCacheKey(GlobalSettingID id)
        {
            return string.Format("Id{0}", (int)id);
        }

        public static string GetSettingString(this DatastoreTable<GlobalSetting> pTable, GlobalSettingID eSetting)
        {
            return pTable.GetSetting(eSetting).Value;
        }

        public static int GetSettingInt(this DatastoreTable<GlobalSetting> pTable, GlobalSettingID eSetting)
        {
            // int.Parse uses the current culture and throws FormatException on empty or
            // non-numeric text.
            return int.Parse(pTable.GetSetting(eSetting).Value);
        }

        public static double GetSettingDouble(this DatastoreTable<GlobalSetting> pTable, GlobalSettingID eSetting)
        {
            // The value is parsed with the invariant culture, so "1.5" reads as 1.5 whatever the
            // machine's locale; SetSettingDouble writes values in the same form.
            return double.Parse(pTable.GetSetting(eSetting).Value, CultureInfo.InvariantCulture);
        }

        public static bool GetSettingBool(this DatastoreTable<GlobalSetting> pTable, GlobalSettingID eSetting)
        {
            GlobalSetting gs = pTable.GetSetting(eSetting);

            // "0" and "1" are checked first. Anything else goes to bool.Parse, which accepts
            // "True" or "false" in any letter case and throws FormatException on other text such
            // as "yes".
            if (gs.Value == "0")
            {
                return false;
            }
            else if (gs.Value == "1")
            {
                return true;
            }
            else
            {
                return bool.Parse(gs.Value);
            }
        }

        public static TEnum GetSettingEnum<TEnum>(this DatastoreTable<GlobalSetting> table, GlobalSettingID globalSettingID) where TEnum : struct
        {
            TEnum value;
            // Enum.TryParse accepts a member name or its numeric text, and text that matches
            // neither yields default(TEnum) instead of an exception. TEnum must be an enum type at
            // run time, otherwise TryParse throws ArgumentException.
            if (Enum.TryParse(table.GetSetting(globalSettingID).Value, out value))
            {
                return value;
            }

            return default(TEnum);
        }

        public static Color GetSettingColor(this DatastoreTable<GlobalSetting> pTable, GlobalSettingID eSetting)
        {
            GlobalSetting gs = pTable.GetSetting(eSetting);

            // Empty text is rejected with an exception before any parsing is tried.
            if (gs.Value == string.Empty)
                throw new Exception(string.Format("Color from SettingID {0} is not valid", eSetting.ToString()));
            int color;
            // Numeric text is read as a packed 32-bit ARGB value, so "-65536" is 0xFFFF0000, which
            // is opaque red. Any other text is handed to Color.FromName as a color name such as
            // "Red".
            if (int.TryParse(gs.Value, out color))
            {
                return Color.FromArgb(color);
            }
            return Color.FromName(gs.Value);
        }

        public static Keys GetSettingKey(this DatastoreTable<GlobalSetting> pTable, GlobalSettingID eSetting)
        {
            GlobalSetting gs = pTable.GetSetting(eSetting);

            if (gs.Value == string.Empty)
                throw new Exception(string.Format("Key value from SettingID {0} is not valid", eSetting.ToString()));

            Keys key = Keys.None;
            // Keys accepts a name such as "F2", a numeric value, or comma-joined flags such as
            // "Control, F2". Text that cannot be parsed gives Keys.None.
            if (Enum.TryParse(gs.Value, out key))
            {
                return key;
            }
            return Keys.None;
        }

        public static DateTime GetSettingDateTime(this DatastoreTable<GlobalSetting> pTable, GlobalSettingID eSetting)
        {
            // The text is read with invariant-culture formatting rules, and Convert.ToDateTime
            // throws FormatException on text it cannot read.
            return Convert.ToDateTime(pTable.GetSetting(eSetting).Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// This and the other GetDefault methods do not read pTable. They return resource strings
        /// or fixed values and are called as extensions on the table, like the getters.
        /// </summary>
        public static string GetDefaultNotAllowingSwitchingOp(this DatastoreTable<GlobalSetting> pTable)
        {
            return Resources.NotAllowCancellingSwtichingOperator;
        }

        public static string GetDefaultSubscriberLockTimeout(this DatastoreTable<GlobalSetting> pTable)
        {
            return Resources.Subscriber_LockTimeout;
        }

        public static string GetDefaultSubscriberPingTimeout(this DatastoreTable<GlobalSetting> pTable)
        {
            return Resources.Subscriber_PingTimeout;
        }

        public static string GetDefaultSubscriberCleanDeletesInterval(this DatastoreTable<GlobalSetting> pTable)
        {
            return Resources.Subscriber_CleanDeletesInterval;
        }
        public static string GetDefaultSubscriberCleanSubscribersInterval(this DatastoreTable<GlobalSetting> pTable)
        {
            return Resources.Subscriber_CleanSubscribersInterval;
        }

        public static string GetDefaultMustBeAttendedTimeOut(this DatastoreTable<GlobalSetting> pTable)
        {
            return Resources.SegmentationProfile_MustBeAttendedTimeOut;
        }

        public static string GetDefaultDataBasesSizeLimit(this DatastoreTable<GlobalSetting> pTable)
        {
            return Resources.GlobalSetting_DataBasesSizeLimit;
        }

        
        public static string GetDefaultGraphicSoftwareRendering(this DatastoreTable<GlobalSetting> pTable)
        {
            return Resources.GlobalSetting_Adv_GraphicSoftwareRendering;
        }

        public static string GetDefaultClientLoggingDestination(this DatastoreTable<GlobalSetting> pTable)
        {
            // No resource backs this default, so the empty string is returned.
            return string.Empty;
        }

		public static string GetDefaultAlarmWindow(this DatastoreTable<GlobalSetting> pTable)
		{
			return Resources.GlobalSetting_DefaultAlarmWindow;
		}

        public static Keys GetDefaultCommandKey(this DatastoreTable<GlobalSetting> pTable, GlobalSettingID eSetting)
        {

            // Command settings map to function keys F2 to F9, with F7 left unassigned. The two
            // grouped commands get Keys.None, the same as any ID not listed.
            switch (eSetting)
            {
                case GlobalSettingID.AcknowledgeNodeAlarmsCommand:
                    {
                        return Keys.F2;
                    }
                case GlobalSettingID.KillNodeAlarmsCommand:
                    {
                        return Keys.F3;
                    }
                case GlobalSettingID.ViewAlarmResponsesCommand:
                    {
                        return Keys.F4;
                    }
                case GlobalSettingID.ViewNodeAlarmsCommand:
                    {
                        return Keys.F5;
                    }
                case GlobalSettingID.ViewNodeInformationCommand:
                    {
                        return Keys.F6;
                    }
                case GlobalSettingID.ViewNodeSettingsCommand:
                    {
                        return Keys.F8;
                    }
                case GlobalSettingID.AcquireVideoCommand:
                    {
                        return Keys.F9;
                    }
                case GlobalSettingID.ClearTheaterTrunkAssignmentCommand:
                case GlobalSettingID.RejectNodeAlarmsCommand:
                    {
                        return Keys.None;
                    }
                default:
                    {
                        return Keys.None;
                    }
            }
        }

        public static string GetDefaultMask(this DatastoreTable<GlobalSetting> pTable, GlobalSettingID eSetting)
        {
            // Only the user ID, first-name and last-name masks have resource defaults; every other
            // ID gets ".*".
            switch (eSetting)
            {
                case GlobalSettingID.UserIDMask:
                    {
                        return Resources.GlobalSetting_IDMask;
                    }
                case GlobalSettingID.UserFirstNameMask:
                    {
                        return Resources.GlobalSetting_FirstNameMask;
                    }
                case GlobalSettingID.UserLastNameMask:
                    {
                        return Resources.GlobalSetting_LastNameMask;
                    }
                default:
                    {
                        return ".*";
                    }
            }
        }
        
        public static Color GetDefaultSettingColor(this DatastoreTable<GlobalSetting> pTable, GlobalSettingID eSetting)
        {
            // Unlike the key and mask defaults, an ID with no listed color throws instead of
            // falling back, so passing a non-color ID here raises an exception.
            switch (eSetting)
            {
                case GlobalSettingID.KAI_ALRM_CRITICAL_BGCOLOR:
                    {
                        return Color.Red;
                    }
                case GlobalSettingID.KAI_ALRM_CRITICAL_FONTCOLOR:
                    {
                        return Color.White;
                    }
                case GlobalSettingID.KAI_ALRM_MAJOR_BGCOLOR:
                    {
                        return Color.Sienna;
                    }
                case GlobalSettingID.KAI_ALRM_MAJOR_FONTCOLOR:
                    {
                        return Color.White;
                    }
                case GlobalSettingID.KAI_ALRM_MINOR_BGCOLOR:
                    {
                        return Color.Olive;

                    }
                case GlobalSettingID.KAI_ALRM_MINOR_FONTCOLOR:
                    {
                        return Color.White;
                    }
                case GlobalSettingID.KAI_ALRM_INF_BGCOLOR:
                    {
                        return Color.Green;
                    }
                case GlobalSettingID.KAI_ALRM_INF_FONTCOLOR:
                    {
                        return Color.White;
                    }
				case GlobalSettingID.KAI_ALRM_NONE_BGCOLOR:
					{
						return Color.Blue;
					}
				case GlobalSettingID.KAI_ALRM_NONE_FONTCOLOR:
					{
						return Color.White;
					}
				case GlobalSettingID.KAI_CONST_NODE_COREMISMATCH_BGCOLOR:
                    {
                        return Color.Sienna;
                    }
                case GlobalSettingID.KAI_CONST_NODE_UNDEFINED_BGCOLOR:
                    {
                        return Color.LightGreen;
                    }
                case GlobalSettingID.KAI_CONST_NODE_EXTERNAL_BGCOLOR:
                    {
                        return Color.Pink;
                    }
                case GlobalSettingID.KAI_CONST_NODE_HIDDEN_BGCOLOR:
                    {
                        return Color.LightYellow;
                    }
                case GlobalSettingID.KAI_CONST_NODE_ISA_BGCOLOR:
                    {
                        return Color.LightBlue;
                    }
                case GlobalSettingID.KAI_CONST_STATE_DIALING_BGCOLOR:
                    {
                        return Color.Blue;
                    }
                case GlobalSettingID.KAI_CONST_STATE_BUSY_BGCOLOR:
                    {
                        return Color.Red;
                    }
                case GlobalSettingID.KAI_CONST_STATE_TALKING_BGCOLOR:
                    {
                        return Color.Green;
                    }
                case GlobalSettingID.KAI_CONST_STATE_RINGING_BGCOLOR:
                    {
                        return Color.Purple;
                    }
                case GlobalSettingID.KAI_CONST_STATE_DISCONNECTED_BGCOLOR:
                    {
                        return Color.Yellow;
                    }
                case GlobalSettingID.KAI_CONST_STATE_TEST_BGCOLOR:
                    {
                        return Color.Blue;
                    }
                case GlobalSettingID.KAI_CONST_STATE_ASSIGNED_BGCOLOR:
                    {
                        return Color.Olive;
                    }
                case GlobalSettingID.KAI_CONST_STATE_IDLE_BGCOLOR:
                    {
                        return Color.Green;
                    }
                case GlobalSettingID.KAI_CONST_TROUBLE_COLOR:
                    {
                        return Color.Fuchsia;
                    }
                default:
                    {
                        throw new Exception(string.Format("SettingID {0} in GetDefaultSettingColor is not of Color type", eSetting));
                    }
            }
        }

        public static void SetSetting(this DatastoreTable<GlobalSetting> pTable, GlobalSettingID eSetting, Object value)
        {
            // This goes through GetSetting, so only an existing, non-deleted row can be updated
            // and no row is ever created. value.ToString() formats with the current culture, and a
            // null value throws NullReferenceException.
            GlobalSetting gs = pTable.GetSetting(eSetting);
            gs.Value = value.ToString();
            // Each call submits immediately, so changing several settings in a row causes one
            // submit per setting.
            pTable.Context.SubmitChanges();
        }

        public static void SetSettingDouble(this DatastoreTable<GlobalSetting> pTable, GlobalSettingID eSetting, double value)
        {
            GlobalSetting gs = pTable.GetSetting(eSetting);
            // Invariant formatting lets GetSettingDouble read the value back on any machine. Under
            // a culture with a comma decimal separator, SetSetting would write 1.5 as "1,5".
            gs.Value = value.ToString(CultureInfo.InvariantCulture);
            pTable.Context.SubmitChanges();
        }

        public static AlarmFormatsByPriority GetAlarmFormatPriorityGlobalSettings(this GlobalSetting gs)
        {   
            // The setting text holds eight semicolon-separated fields in a fixed order: priority,
            // prefix symbol, symbol color, text color, background color, highlight color, font
            // name and font style. For "2;Dot;Red;White;Black;Yellow;Arial;Bold", PriorityValue is
            // 2 and PrefixSymbol is the Dot resource, and missing trailing fields become empty
            // strings. An empty first field makes Convert.ToInt32 throw FormatException.
            AlarmFormatsByPriority GetCurrentPriorityGlobalSettings = new AlarmFormatsByPriority()
            {
                PriorityValue = Convert.ToInt32( GetAlarmFormatInfo(gs.Value, 0,';') ),                           
                PrefixSymbol = GetSelectedPrefixSymbol(GetAlarmFormatInfo(gs.Value, 1,';')),
                SymbolColor = GetAlarmFormatInfo(gs.Value, 2,';') ,
                TextColor = GetAlarmFormatInfo(gs.Value, 3,';') ,
                BGColor = GetAlarmFormatInfo(gs.Value, 4,';') ,
                HighlightColor = GetAlarmFormatInfo(gs.Value, 5,';') ,
                FontName = GetAlarmFormatInfo(gs.Value, 6,';') ,
                FontStyle = GetAlarmFormatInfo(gs.Value, 7,';') ,
                SettingID = gs.SettingID,
                Pk = gs.Pk
            };

            return GetCurrentPriorityGlobalSettings; 
        }

        private static string GetSelectedPrefixSymbol(string pSymbol)
        {
            string lblSelected = string.Empty;

            // Only exact, case-sensitive enum member names such as "Dot" match. Any other text,
            // including empty text, yields an empty string rather than the blank symbol resource.
            if (pSymbol == PrefixSymbols.Asterisk.ToString())
            {
                lblSelected = GetPrefixSymbol(PrefixSymbols.Asterisk);
            }
            else if (pSymbol == PrefixSymbols.Dot.ToString())
            {
                lblSelected = GetPrefixSymbol(PrefixSymbols.Dot);
            }
            else if (pSymbol == PrefixSymbols.Exclamation.ToString())
            {
                lblSelected = GetPrefixSymbol(PrefixSymbols.Exclamation);
            }
            else if (pSymbol == PrefixSymbols.Plus.ToString())
            {
                lblSelected = GetPrefixSymbol(PrefixSymbols.Plus);
            }

            return lblSelected;
        }

        private static string GetAlarmFormatInfo(string settingValue, int index, char delimiter)
        {
            // Returns the field at the zero-based index, or empty text when the value has too few
            // fields; for "2;Dot", index 1 gives "Dot" and index 2 gives empty text. Empty fields
            // between delimiters are kept, so field positions stay fixed.
            if (settingValue.Split(delimiter).Count() > index)
                return settingValue.Split(delimiter)[index];
            return string.Empty;
        }

        public static string GetPrefixSymbol(PrefixSymbols pSymbol)
        {            
            // Any value other than the four symbols, such as a cast integer, falls back to the
            // blank symbol resource.
            switch (pSymbol)
            {
                case PrefixSymbols.Dot:
                    return Resources.PrefixSymbol_Dot;
                case PrefixSymbols.Plus:
                    return Resources.PrefixSymbol_Plus;
                case PrefixSymbols.Asterisk:
                    return Resources.PrefixSymbol_Asterisk;
                case PrefixSymbols.Exclamation:
                    return Resources.PrefixSymbol_Exclamation;                                        
                default:
                    return Resources.PrefixSymbol_Blank;
            }
        }
    }
}
