/*
 * Holds shared keys, a page size and a far-future date, and builds access-schedule descriptions.
 */
using System;
using Solrovia.Unison.Driver;

namespace SSMS.Schema
{
	public class Constants
	{
		public const string CARD_ALREADY_EXISTS = "CardAlreadyExists";

		public const string ALL_CARD_FORMATS_INFO = "AllCardFormatsInfo";
		public const string ALL_COMPANY_INFO = "AllCompanyInfo";
		public const string ALL_MAP_USER_FIELDS = "AllMapUserFields";
		public const string ALL_MAP_CARD_PROFILES = "AllMapCardProfiles";

		public const int PAGE_SIZE = 200;

		public static readonly DateTime SSM_MAX_POSSIBLE_TIME = new DateTime(2500, 12, 31);

		public static string GetDescriptionForAccessSchedule()
		{
			// Appends the current driver context's root node name, so a context must be current.
			return SSMS.Schema.Properties.Resource.SsmsSchedule + " : " +
				DriverContext.Current.NodeSnapshot().Get().Root.Name;
		}

		public static string GetPrefixDescriptionAccessSchedule()
		{
			// Gives the leading text of GetDescriptionForAccessSchedule without the node name.
			return SSMS.Schema.Properties.Resource.SsmsSchedule + " : ";
		}
	}
}
