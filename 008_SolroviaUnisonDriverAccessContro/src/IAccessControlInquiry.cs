namespace Solrovia.Unison.Driver.AccessControl
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Model;

	/// <summary>
	/// Access lookups by card object or by card key. The card overloads hand a null card back as
	/// null or as an empty list.
	/// </summary>
	public interface IAccessControlInquiry
	{
		AccessControlAccessGroup GetPersonalAccess(Model.Entities.Card card);
		AccessControlAccessGroup GetPersonalAccess(int cardPk);
		List<AccessControlAccessGroup> GetAccessGroups(Model.Entities.Card card);
		List<AccessControlAccessGroup> GetAccessGroups(int cardPk);
		List<AccessControlAccessGroup> GetAllAccess(Model.Entities.Card card);
		List<AccessControlAccessGroup> GetAllAccess(int cardPk);

		/// <summary>
		/// Inquires against access groups consolidating these into distinct/merged access members, checking for
		/// nodes which appear more than once. Such members are merged into one, their schedules combined and
		/// their Valid From and Valid Until fields narrowed to the range common to all of them.
		/// The range is further limited by the validity of the access group membership, the card user, and the
		/// overarching query limitation. 
		/// </summary>
		/// <param name="card">The card to inquire with, provided as "here is a card
		/// I found many access groups via"</param>
		/// <param name="limitValidFrom">A "search limit", i.e. to only care about access from a given point in time
		/// onwards. Normally not required, but it may allow reduced resources in large access control setups. </param>
		/// <param name="limitValidUntil">A "search limit" to only care about access up to, but not beyond, a given
		/// point in time. Not normally required, but it may allow reduced resources in large access control
		/// setups.</param>
		/// <returns>A distinct list of <see cref="AccessControlAccessMember"/> which contain: A unison "node", a schedule,
		/// and a valid-from + valid-until (time span range). </returns>
		List<AccessControlAccessMember> GetDistinctAccess(
			Model.Entities.Card card,
			DateTimeOffset limitValidFrom = default(DateTimeOffset),
			DateTimeOffset limitValidUntil = default(DateTimeOffset));

		/// <summary>
		/// Same as the card overload, but the card is found by key. A default limit means that side
		/// is unbounded.
		/// </summary>
		List<AccessControlAccessMember> GetDistinctAccess(
			int cardPk,
			DateTimeOffset limitValidFrom = default(DateTimeOffset),
			DateTimeOffset limitValidUntil = default(DateTimeOffset));

		/// <summary>
		/// Both entries must refer to the same door. A null argument returns the other one.
		/// </summary>
		AccessControlAccessMember Merge(AccessControlAccessMember first, AccessControlAccessMember second);
	}
}
