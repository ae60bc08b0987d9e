using System;
using Solrovia.Unison.Abstractions.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Versioning;
using System.Net;
using System.Net.Sockets;

namespace WELNETEC.DataAccessLayer
{
    public static class GlobalTools
    {
        /// <summary>
        /// Shared by all threads; NextSecureInt locks on it for every fill.
        /// </summary>
        private static readonly RandomNumberGenerator s_pinRandom = RandomNumberGenerator.Create();

        /// <summary>
        /// Returns a non-IP input lowercased, with no DNS call. For a dotted IPv4 string it does a
        /// reverse lookup and keeps only the first label, e.g. a host entry "alpha.beta.gamma"
        /// yields "alpha". A SocketException from DNS gives an empty string.
        /// </summary>
        public static string GetHostMachineName(string hostNameOrIp)
        {
            // if you pass null or an empty string you do not want to obtain any hostname
            if (string.IsNullOrWhiteSpace(hostNameOrIp))
                return string.Empty;

            // Inputs that fail the strict IPv4 check, IPv6 text included, are treated as host
            // names.
            if (!IsStringValidIp(hostNameOrIp))
                return hostNameOrIp.ToLowerInvariant();

            var address = IPAddress.Parse(hostNameOrIp);
            try
            {
                return Dns.GetHostEntry(address).HostName.Split('.')[0].ToLowerInvariant();
            }
            catch (SocketException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Collects the lowercased input plus what DNS returns: the short reverse name for an IPv4
        /// input, or the resolved addresses for a host name. DNS socket failures are swallowed and
        /// leave just the input, and the set drops duplicates.
        /// </summary>
        public static HashSet<string> GetHostMachineNameAndIps(string hostNameOrIp)
        {
            var stringSet = new HashSet<string>();
            if (string.IsNullOrWhiteSpace(hostNameOrIp)) // if you pass null or an empty string you do not want to obtain any hostname
                return stringSet;
            stringSet.Add(hostNameOrIp.ToLowerInvariant());

            try
            {
                if (IsStringValidIp(hostNameOrIp))
                {
                    string hostName = Dns.GetHostEntry(IPAddress.Parse(hostNameOrIp)).HostName.Split('.')[0].ToLowerInvariant();
                    stringSet.Add(hostName);
                }
                else
                {
                    var ipAddresses = Dns.GetHostAddresses(hostNameOrIp);
                    // Addresses of any family, IPv6 included, are added in their ToString form.
                    stringSet.AddRange(ipAddresses.Select(ip => ip.ToString()));
                }
            }
            catch (SocketException)
            {
            }

            return stringSet;
        }

        public static bool IsStringValidIp(string ip)
        {
            if (!Regex.IsMatch(ip, @"^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$"))
                return false;
            IPAddress dummy;
            bool isIpAddress = IPAddress.TryParse(ip, out dummy);
            return isIpAddress && dummy.AddressFamily == AddressFamily.InterNetwork;
        }

        /// <summary>
        /// Absolute gap, so past and future dates give the same value. DateTime subtraction ignores
        /// Kind, so dtCompare is compared with UtcNow as if it were UTC.
        /// </summary>
        public static double UtcNowDiffMinutes(this DateTime dtCompare)
        {
            return Math.Abs((DateTime.UtcNow - dtCompare).TotalMinutes);
        }

        public static double UtcNowDiffSeconds(this DateTime dtCompare)
        {
            return Math.Abs((DateTime.UtcNow - dtCompare).TotalSeconds);
        }

        public static double UtcNowDiffMilliseconds(this DateTime dtCompare)
        {
            return Math.Abs((DateTime.UtcNow - dtCompare).TotalMilliseconds);
        }

        /// <summary>
        /// Built from the absolute millisecond gap, so unlike a plain DateTime subtraction it is
        /// never negative.
        /// </summary>
        public static TimeSpan UtcNowDiffTimeSpan(this DateTime dtCompare)
        {
            return TimeSpan.FromMilliseconds(dtCompare.UtcNowDiffMilliseconds());
        }

        /// <summary>
        /// Argument order does not matter here or in the two overloads below, because the absolute
        /// value is taken.
        /// </summary>
        public static double DiffSeconds(this DateTime dtA, DateTime dtB)
        {
            return Math.Abs((dtA - dtB).TotalSeconds);
        }

        public static double DiffMilliseconds(this DateTime dtA, DateTime dtB)
        {
            return Math.Abs((dtA - dtB).TotalMilliseconds);
        }

        public static TimeSpan DiffTimeSpan(this DateTime dtA, DateTime dtB)
        {
            return TimeSpan.FromMilliseconds(dtA.DiffMilliseconds(dtB));
        }

        /// <summary>
        /// These four version queries are direct pass-throughs to UnisonVersion.Current.
        /// </summary>
        public static string GetUnisonVersionTag()
        {
            return UnisonVersion.Current.Label;
        }

        public static int GetUnisonBuildNumber()
        {
            return UnisonVersion.Current.Build;
        }

        public static bool IsUnisonReleaseVersion()
        {
            return UnisonVersion.Current.IsReleaseVersion;
        }

        public static bool IsUnisonDevelopmentVersion()
        {
            return UnisonVersion.Current.IsDevelopmentVersion;
        }

        /// <summary>
        /// Compiles with the card's own CardProfile. The private overload validates the profile
        /// first and, if validation fails, throws InvalidOperationException with the validation
        /// message instead of compiling.
        /// </summary>
        public static void CompileCard(Card card)
        {
            CompileCard(card, card.CardProfile);
        }

        public static void DeCompileCard(Card pCard)
        {
            DeCompileCard(pCard, pCard.CardProfile);
        }

        private static void CompileCard(Card card, CardProfile profile)
        {
            string strError;
            if (profile.Validate(out strError))
            {
                CardTools.CompileFieldsToBinaryData(card, profile);
            }
            else
            {
                throw new InvalidOperationException(strError);
            }
        }

        /// <summary>
        /// Public, so a caller can decode with a profile other than the card's; the profile is
        /// validated in the same way before CardTools extracts the fields.
        /// </summary>
        public static void DeCompileCard(Card pCard, CardProfile pCardProfile)
        {
            string str;
            if (!pCardProfile.Validate(out str))
            {
                throw new InvalidOperationException(str);
            }
            CardTools.ExtractFieldsFromBinaryData(pCard, pCardProfile);
        }

        /// <summary>
        /// Returns a uniform value in [0, iMaxExclusive) by rejection sampling: raw 32-bit values
        /// at or above the largest multiple of iMaxExclusive are redrawn, so the modulo has no
        /// bias. For 10, limit = 4294967295 − (4294967295 % 10) = 4294967290, so only 4294967290 to
        /// 4294967295 are redrawn. Inputs of 1 or less, negatives included, return 0 without
        /// drawing.
        /// </summary>
        private static int NextSecureInt(int iMaxExclusive)
        {
            if (iMaxExclusive <= 1)
                return 0;

            byte[] buffer = new byte[4];
            uint limit = uint.MaxValue - (uint.MaxValue % (uint)iMaxExclusive);
            uint value;
            do
            {
                // The generator is shared across threads, so each fill of the buffer is done under
                // a lock on it.
                lock (s_pinRandom)
                    s_pinRandom.GetBytes(buffer);
                value = BitConverter.ToUInt32(buffer, 0);
            } while (value >= limit);

            return (int)(value % (uint)iMaxExclusive);
        }

        /// <summary>
        /// Appends one independent secure digit per position, so leading zeros are kept, as in
        /// "0472". A length of zero or less gives an empty string.
        /// </summary>
        public static string CreateRandomPinCode(int iLength)
        {
            string strCode = "";
            for (int i = 0; i < iLength; i++)
                strCode += NextSecureInt(10);

            return strCode;
        }

        public static string CreateRandomPinCode(WELNETEC4Main pContext)
        {
            return CreateRandomPinCode(pContext.GlobalSettings.GetSettingInt(GlobalSettingID.UserPinCodeLength));
        }

        /// <summary>
        /// Returns a PIN of the configured length that no non-deleted user holds, or an empty
        /// string when none is found.
        /// </summary>
        public static string CreateRandomUniquePinCode(WELNETEC4Main pContext)
        {
            int pinCodeLength = pContext.GlobalSettings.GetSettingInt(GlobalSettingID.UserPinCodeLength);
            List<string> availablePinCodes = pContext.Users.Where(a => !a.IsDeleted).Select(b => b.PinCode).ToList();

            // For up to 6 digits it lists the candidates directly. For length 4 the string "9999"
            // bounds Enumerable.Range(0, 9999), which yields 0 through 9998, and the existing PINs
            // parsed as ints are removed. One survivor is picked at random and zero-padded, so 42
            // becomes "0042". Every stored PIN must parse as an int here, or int.Parse throws.
            if (pinCodeLength <= 6)
            {
                string listPinCodeLengthMax = string.Empty;
                for (int i = 0; i < pinCodeLength; i++)
                    listPinCodeLengthMax += "9";

                var elementToExclude = availablePinCodes.Select(int.Parse).OrderBy(i => i);
                List<int> re = Enumerable.Range(0, int.Parse(listPinCodeLengthMax)).Except(elementToExclude).ToList();

                if (re.Count == 0)
                    return string.Empty;

                int rndCode2 = NextSecureInt(re.Count);
                return re[rndCode2].ToString().PadLeft(pinCodeLength, '0');
            }

            // Above 6 digits the candidates are not listed. Each draw is compared with the
            // existing PINs as a string, so leading zeros count.
            for (int i = 0; i < 1000; i++) // look 1000 times at a random pin, if no match found the create pin method will return empty
            {
                string rndPinCode = CreateRandomPinCode(pinCodeLength);
                if (!availablePinCodes.Contains(rndPinCode))
                    return rndPinCode;
            }
            return string.Empty;
        }

        /// <summary>
        /// Queues a new user and, when dictDatas is given, one UserData row per non-deleted data
        /// field. Each row's value comes from dictDatas by the field's Pk, or is empty when the key
        /// is absent; keys that match no field are ignored. Nothing is saved until the caller
        /// submits the context.
        /// </summary>
        public static User CreateUser(WELNETEC4Main pContext, string strUserID, string strFirstName, string strLastName,
            string strPinCode, DateTime dtFromDate, DateTime dtToDate, Dictionary<int, string> dictDatas,
            bool allowAutomaticDeletion = false, SegmentationProfile profile = null)
        {
            User pUser = new User
            {
                UserID = strUserID,
                FirstName = strFirstName,
                LastName = strLastName,
                PinCode = strPinCode,
                ValidFrom = dtFromDate,
                ValidUntil = dtToDate,
                AllowAutomaticDeletion = allowAutomaticDeletion
            };
            if (profile != null) pUser.SegmentationProfile = profile;
            pContext.Users.InsertOnSubmit(pUser);

            if (dictDatas != null)
            {
                foreach (UserDataField pField in pContext.UserDataFields.NotDeleted())
                {
                    UserData pData = new UserData
                    {
                        User = pUser,
                        DataField = pField,
                        Value = string.Empty
                    };
                    if (dictDatas.ContainsKey(pField.Pk))
                        pData.Value = dictDatas[pField.Pk];

                    pContext.UserDatas.InsertOnSubmit(pData);
                }
            }

            return pUser;
        }

        /// <summary>
        /// Validity runs from Support.Tools.MinDateTime to MaxDateTime. The retain flag is passed
        /// as allowAutomaticDeletion, and no segmentation profile is set.
        /// </summary>
        public static User CreateUser(WELNETEC4Main pContext, string strUserID, string strFirstName, string strLastName,
            string strPinCode, Dictionary<int, string> dictDatas, bool retain = false)
        {
            DateTime dtFromDate = Support.Tools.MinDateTime;
            DateTime dtToDate = Support.Tools.MaxDateTime;
            return CreateUser(pContext, strUserID, strFirstName, strLastName, strPinCode, dtFromDate,
                dtToDate, dictDatas, retain);
        }

        /// <summary>
        /// Creates a user with empty ID and names and a generated PIN. The UserPinCodeUnique
        /// setting decides whether the PIN is checked against existing users, and an empty PIN
        /// results if no unique one is found.
        /// </summary>
        public static User CreateUser(WELNETEC4Main pContext, Dictionary<int, string> dictDatas,
            bool retain = false, SegmentationProfile profile = null)
        {
            bool uniquePinCode = pContext.GlobalSettings.GetSettingBool(GlobalSettingID.UserPinCodeUnique);
            string rndPinCode = string.Empty;
            string strFirstName = string.Empty;
            string strLastName = string.Empty;
            string strUserID = string.Empty;

            if (uniquePinCode == false)
                rndPinCode = CreateRandomPinCode(pContext);
            else
                rndPinCode = CreateRandomUniquePinCode(pContext);

            DateTime dtFromDate = Support.Tools.MinDateTime;
            DateTime dtToDate = Support.Tools.MaxDateTime;

            return CreateUser(pContext, strUserID, strFirstName, strLastName,
                rndPinCode, dtFromDate, dtToDate, dictDatas, retain, profile);
        }

        /// <summary>
        /// Folds the predicates into one lambda that starts from false and invokes each predicate
        /// on the shared parameter, so an empty sequence matches nothing. For [a, b] the body is
        /// (false | a(f)) | b(f). Expression.Or is the non-short-circuit form, so every term is
        /// evaluated.
        /// </summary>
        public static Expression<Func<T, bool>> BuildOrPredicate<T>(IEnumerable<Expression<Func<T, bool>>> pExpressions)
            where T : class, IDatabaseEntity
        {
            Expression<Func<T, bool>> result = f => false;

            foreach (Expression<Func<T, bool>> pExpr in pExpressions)
            {
                InvocationExpression invokeExpr = Expression.Invoke(pExpr, result.Parameters.Cast<Expression>());
                result = Expression.Lambda<Func<T, bool>>(Expression.Or(result.Body, invokeExpr), result.Parameters);
            }

            return result;
        }

        /// <summary>
        /// Same fold but starting from true with Expression.And, so an empty sequence matches
        /// everything; for [a] the body is true &amp; a(f).
        /// </summary>
        public static Expression<Func<T, bool>> BuildAndPredicate<T>(IEnumerable<Expression<Func<T, bool>>> pExpressions)
            where T : class, IDatabaseEntity
        {
            Expression<Func<T, bool>> result = f => true;
            foreach (Expression<Func<T, bool>> pExpr in pExpressions)
            {
                InvocationExpression invokeExpr = Expression.Invoke(pExpr, result.Parameters.Cast<Expression>());
                result = Expression.Lambda<Func<T, bool>>(Expression.And(result.Body, invokeExpr), result.Parameters);
            }

            return result;
        }

        /// <summary>
        /// Keeps the original parameter so the negated body still binds to it.
        /// </summary>
        public static Expression<Func<T, bool>> Not<T>(this Expression<Func<T, bool>> expression)
        {
            ParameterExpression param = expression.Parameters[0];
            UnaryExpression body = Expression.Not(expression.Body);
            return Expression.Lambda<Func<T, bool>>(body, param);
        }

        /// <summary>
        /// Composes selector then compare over a new parameter p. For selector u =&gt; u.Age and
        /// compare v =&gt; v &gt; 18, the result is p =&gt; compare(selector(p)), which is true
        /// when p.Age &gt; 18.
        /// </summary>
        public static Expression<Func<T, bool>> BuildComparePredicate<T, V>(
            Expression<Func<T, V>> selector,
            Expression<Func<V, bool>> compare)
        {
            var param = Expression.Parameter(typeof(T), "p");

            var selectorExpr = Expression.Invoke(selector, param);
            return Expression.Lambda<Func<T, bool>>(
                Expression.Invoke(compare, selectorExpr),
                param);
        }

        public static bool IsMethodEnabled(NodeTypeMethod pNTMethod, int iControlEventValue)
        {
            return IsMethodEnabled(pNTMethod.Comparator, pNTMethod.Constant, iControlEventValue);
        }

        /// <summary>
        /// Tests controlEventValue against constant; for example, GreaterThan with constant 5 is
        /// true at 6 but not at 5. Any comparator outside these four throws.
        /// </summary>
        public static bool IsMethodEnabled(TermComparator comparator, int constant, int controlEventValue)
        {
            switch (comparator)
            {
                case TermComparator.NotEqual:
                    return controlEventValue != constant;
                case TermComparator.Equal:
                    return controlEventValue == constant;
                case TermComparator.GreaterThan:
                    return controlEventValue > constant;
                case TermComparator.LessThan:
                    return controlEventValue < constant;
                default:
                    throw new InvalidOperationException("Invalid Comparator");
            }
        }

        /// <summary>
        /// Replaces $-tokens in the template with computer, node and alarm values. Longer tokens
        /// are replaced before their prefixes, so $nl, $nd, $npk and $np come before $n; otherwise
        /// "$np" would become the name followed by "p". A given sourceNode takes precedence over
        /// the alarm's Term node.
        /// </summary>
        public static string CreateAlarmText(string strTemplate, Alarm pAlr, string computerName = "", Node sourceNode = null)
        {
            string strRetVal = strTemplate;
            // $cn is replaced first, so the later $c replacement cannot consume it.
            strRetVal = strRetVal.Replace("$cn", computerName);

            if (sourceNode != null)
            {
                strRetVal = strRetVal.Replace("$nl", sourceNode.Label);
                strRetVal = strRetVal.Replace("$nd", sourceNode.Description);
                strRetVal = strRetVal.Replace("$npk", sourceNode.Pk.ToString());
                strRetVal = strRetVal.Replace("$np", sourceNode.GetTreePathName());
                strRetVal = strRetVal.Replace("$n", sourceNode.Name);
            }
            else if (pAlr != null && pAlr.Term != null)
            {
                strRetVal = strRetVal.Replace("$nl", pAlr.Term.Node.Label);
                strRetVal = strRetVal.Replace("$nd", pAlr.Term.Node.Description);
                strRetVal = strRetVal.Replace("$npk", pAlr.Term.Node_fk.ToString());
                strRetVal = strRetVal.Replace("$np", pAlr.Term.Node.GetTreePathName());
                strRetVal = strRetVal.Replace("$n", pAlr.Term.Node.Name);
            }

            if (pAlr != null)
            {
                // Same order for "$apk", "$epk" and "$cpk" ahead of "$e" and "$c". The event
                // tokens are only filled when the alarm has a Term.
                strRetVal = strRetVal.Replace("$apk", pAlr.Pk.ToString());
                // $et is replaced before $epk and $e, so the event-text token is not turned into
                // the event name plus "t".
                strRetVal = strRetVal.Replace("$et", pAlr.EventText);
                if (pAlr.Term != null)
                {
                    strRetVal = strRetVal.Replace("$epk", pAlr.Term.Event_fk.ToString());
                    strRetVal = strRetVal.Replace("$e", pAlr.Term.Event.Name);
                }
                strRetVal = strRetVal.Replace("$cpk", pAlr.AlarmType_fk.ToString());
                strRetVal = strRetVal.Replace("$c", pAlr.AlarmType.Name);
                // Date and time use the current culture's short formats; a slash-separated short
                // date comes out dot-separated after the final pass.
                strRetVal = strRetVal.Replace("$d", pAlr.SourceDateLocal.ToShortDateString());
                strRetVal = strRetVal.Replace("$t", pAlr.SourceDateLocal.ToShortTimeString());
            }

            // Every slash in the result becomes a dot, including slashes in the template and in
            // the substituted values.
            strRetVal = strRetVal.Replace("/", ".");

            return strRetVal;
        }

        /// <summary>
        /// Node-side counterpart for method calls: the same node tokens, plus $et, $e, $d and $t
        /// taken from the call. Unlike CreateAlarmText, the slash-to-dot pass runs only when a call
        /// is given. $et is skipped only for an exactly empty eventText; a null eventText passes
        /// the check, and the token is then removed.
        /// </summary>
        public static string CreateNodeText(string strTemplate, string computerName, Node sourceNode, MethodCall call, string eventText)
        {
            string strRetVal = strTemplate;
            strRetVal = strRetVal.Replace("$cn", computerName);

            if (sourceNode != null)
            {
                strRetVal = strRetVal.Replace("$nl", sourceNode.Label);
                strRetVal = strRetVal.Replace("$nd", sourceNode.Description);
                strRetVal = strRetVal.Replace("$npk", sourceNode.Pk.ToString());
                strRetVal = strRetVal.Replace("$np", sourceNode.GetTreePathName());
                strRetVal = strRetVal.Replace("$n", sourceNode.Name);
            }

            if (call != null)
            {
                if (eventText != string.Empty)
                {
                    strRetVal = strRetVal.Replace("$et", eventText);
                }
                if (call.Term != null)
                {
                    strRetVal = strRetVal.Replace("$e", call.Term.Event.Name);
                }

                strRetVal = strRetVal.Replace("$d", call.ActivationDate.ToShortDateString());
                strRetVal = strRetVal.Replace("$t", call.ActivationDate.ToShortTimeString());

                strRetVal = strRetVal.Replace("/", ".");
            }

            return strRetVal;
        }
    }
}
