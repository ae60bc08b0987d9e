using System;
using System.Linq;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Provides ClientRole extensions to the ClientRoles table.
    /// </summary>
    public static class ClientRoleTableExtensions
    {
        /// <summary>
        /// Gets the ClientRole for this GUI and Operator if one is defined.  Null otherwise.
        /// </summary>
        /// <param name="pOperator">The Operator to return a ClientRole for.</param>
        public static ClientRole GetClientRole(this DatastoreTable<ClientRole> pThis, Guid gClientID, Operator pOperator)
		{
			int operatorPk = pOperator.Pk;
			return GetClientRoleByOperatorPk(pThis, gClientID, operatorPk);
		}

		/// <summary>
		/// Gets the <see cref="ClientRole"/> for this <paramref name="gClientID"/> and Operator with Pk = <paramref name="operatorPk"/>.
		/// </summary>
		public static ClientRole GetClientRoleByOperatorPk(this DatastoreTable<ClientRole> pThis, Guid gClientID, int operatorPk)
		{
			// Returns the first live role for this client and operator; roles with no Operator are
			// not returned here.
			return pThis.Where(cr => !cr.IsDeleted && cr.Operator.Pk == operatorPk && cr.ClientID == gClientID)
					.FirstOrDefault();
		}

		/// <summary>
		/// Deletes a ClientRole.
		/// </summary>
		public static void DeleteClientRole(this DatastoreTable<ClientRole> pThis, ClientRole pRole)
		{
			// Deletion goes by Pk alone, so the passed role must already exist in the store.
			pThis.DeleteByEntityId(pRole.Pk);
		}

        /// <summary>
        /// Creates a new instance of a ClientRole
        /// </summary>
        /// <param name="strXMLData">The XML encoding of the State of the UI Client Functions such as Layouts toolbars and so on</param>
        /// <param name="pProfile">The segmentation profile to assign to the role, or null.</param>
        public static ClientRole CreateClientRole(this DatastoreTable<ClientRole> pThis,
                                                  Guid gClientID,
                                                  string strName,
                                                  string strXMLData,
                                                  Operator pOperator,
                                                  SegmentationProfile pProfile = null)
		{
			var pMain = pThis.Context;
            // Pk 0 tells the save procedure to insert a new role. The profile key is passed as
            // null when no profile is given, so it never dereferences a null profile.
            if (pProfile == null)
                return pMain.ClientRoles.FindEntityById(pMain.SpSaveClientRole(0, gClientID, pOperator.Pk, strName, strXMLData, null), false);

            return pMain.ClientRoles.FindEntityById(pMain.SpSaveClientRole(0, gClientID, pOperator.Pk, strName, strXMLData, pProfile.Pk), false);
		}
        
		/// <summary>
		/// Reuses the role's own ClientID and Pk, so updating can change name, data, operator and
		/// profile but not which client the role belongs to.
		/// </summary>
		public static ClientRole UpdateClientRole(this DatastoreTable<ClientRole> pThis,
                                                  ClientRole pRole,
                                                  string strXMLData,
                                                  string strName,
                                                  Operator pOperator,
                                                  SegmentationProfile pProfile = null)
		{
			var pMain = pThis.Context;
            if (pProfile == null)
                return pMain.ClientRoles.FindEntityById(pMain.SpSaveClientRole(pRole.Pk, pRole.ClientID, pOperator.Pk, strName, strXMLData, null), false);

            return pMain.ClientRoles.FindEntityById(pMain.SpSaveClientRole(pRole.Pk, pRole.ClientID, pOperator.Pk, strName, strXMLData, pProfile.Pk), false);
		}
	}
}
