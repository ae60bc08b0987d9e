using Solrovia.Unison.Abstractions.Interfaces;
using System.Data.Common;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;
using NeoLinq;
using WELNETEC.Support;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Logic;

namespace WELNETEC.DataAccessLayer
{
	/// <summary>
	/// Table extensions for Card which can simplify some queries
	/// </summary>
	public static class CardTableExtensions
	{
		
		
        /// <summary>
        /// Returns the first card which is not deleted and matches the padded data provided.
		/// </summary>
		/// <param name="pTable"></param>
		/// <param name="arData"></param>
		/// <param name="forceRefresh"></param>
		/// <returns></returns>
        public static Card FindByData(this DatastoreTable<Card> pTable, byte[] arData, bool forceRefresh = false)
        {
            byte[] arPaddedData = CardTools.PadCardData(arData).ToArray();
            var matchingCards = pTable.Where(c => c.BinaryCardData == arPaddedData && !c.IsDeleted);
            // With forceRefresh the matches are reloaded from the data store, not taken from
            // entities already in memory.
            if (forceRefresh)
            {
                matchingCards = matchingCards.Refresh();
            }
            // This is null when no card matches; with several matches no ordering is applied, so
            // which one comes back is not fixed.
            return matchingCards.FirstOrDefault();
        }
	}
}
