using System;
using System.Linq;
using System.Linq.Expressions;
using Unison = Solrovia.Unison;

namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Builds query predicates over the User table; the expressions are translated by the data
	/// layer, so they must stay translatable and not call local methods.
	/// </summary>
	public static class UserTableExtensions
	{
		/// <summary>
		/// Get an expression that represents an query for finding a user with the given <see cref="CardStatus"/>.
		/// </summary>
		/// <param name="status">Status that represents an user query.</param>
		/// <param name="equalTo">Wether the user card state should be equal to <see cref="CardStatus"/> or not.</param>
		public static Expression<Func<User, bool>> GetUserCardByStatusQueryExpression(Unison.Abstractions.Enums.CardStatus status, bool equalTo)
		{
			// Lost and Conflict are treated as one status here: asking for Lost also matches
			// Conflict cards, and asking for not-Lost excludes both.
			if (status == Unison.Abstractions.Enums.CardStatus.Lost && equalTo)
			{
				return u => u.Cards.Any(c => (c.Status == Unison.Abstractions.Enums.CardStatus.Lost || c.Status == Unison.Abstractions.Enums.CardStatus.Conflict) && !c.IsDeleted);
			}
			else if (status == Unison.Abstractions.Enums.CardStatus.Lost && !equalTo)
			{
				return u => u.Cards.Any(c => c.Status != Unison.Abstractions.Enums.CardStatus.Lost && c.Status != Unison.Abstractions.Enums.CardStatus.Conflict && !c.IsDeleted);
			}
			else if (equalTo)
			{
				// Deleted cards never count, so a user whose only matching card is deleted is not
				// returned.
				return u => u.Cards.Any(c => c.Status == status && !c.IsDeleted);
			}

			// This means "has at least one non-deleted card with another status", not "has no card
			// with this status"; a user with two cards can match both the equal and not-equal
			// forms.
			return u => u.Cards.Any(c => c.Status != status && !c.IsDeleted);
		}

		/// <summary>
		/// Returns users holding the exact value for the field; a user with several matching rows
		/// can appear more than once, and the comparison is on the stored string, so the casing and
		/// format must match what was saved.
		/// </summary>
		public static IQueryable<User> FindByUserData(this DatastoreTable<User> pTable, UserDataField pField, string strValue)
		{
			return from u in pTable
				   join ud in pTable.Context.UserDatas on u.Pk equals ud.User_fk
				   where ud.DataField == pField && ud.Value == strValue
				   select u;
		}
	}
}
