/*
 * Extension methods on the ClientConfig table that look up the XML data stored under a config ID
 * for an operator, an operator group or a group member. SaveClientConfig stores that data for an
 * operator through a stored procedure.
 */
using System;
using System.Linq;

namespace WELNETEC.DataAccessLayer
{
	public static class ClientConfigTableExtensions
	{
		
		/// <summary>
		/// This gets the clientConfig for a configID and operator
		/// </summary>
		public static ClientConfig GetClientConfig(this DatastoreTable<ClientConfig> clientConfig, Guid configID, Operator pOperator)
		{
			// Deleted rows are skipped. With no match the result is null, and with several matches
			// the first one returned is used.
			return clientConfig.Where(cf => !cf.IsDeleted && cf.ConfigID == configID && cf.Operator == pOperator)
					.FirstOrDefault();
		}
		
		public static string GetClientConfigData(this DatastoreTable<ClientConfig> clientConfig, Guid configID, Operator pOperator)
		{
			return (from cf in clientConfig
           where !cf.IsDeleted && cf.ConfigID == configID && cf.Operator == pOperator
           select cf.XmlData).FirstOrDefault();
		}

		public static string GetClientConfigData(this DatastoreTable<ClientConfig> clientConfig, Guid configID, OperatorGroup pOperatorGroup)
		{
            var iPK = pOperatorGroup.Pk;
            // The group is reduced to its Pk and matched by key in the by-Pk overload.
            return clientConfig.GetClientConfigDataByOperatorGroupPk(configID, iPK);
        }

        public static string GetClientConfigDataByOperatorGroupPk(this DatastoreTable<ClientConfig> clientConfig,
                                                                  Guid configID,
                                                                  int opGroupPk)
        {
            return (from cf in clientConfig
           where !cf.IsDeleted && cf.ConfigID == configID && cf.OperatorGroup.Pk == opGroupPk
           select cf.XmlData).FirstOrDefault();
        }
		
		public static string GetClientConfigData(this DatastoreTable<ClientConfig> clientConfig, Guid configID, OperatorGroupMember pOperatorGroupMember)
		{
			// Unlike the group lookup, the member is matched as an entity, not by Pk.
			return (from cf in clientConfig
           where !cf.IsDeleted && cf.ConfigID == configID && cf.OperatorGroupMember == pOperatorGroupMember
           select cf.XmlData).FirstOrDefault();
		}
                
        public static ClientConfig SaveClientConfig(this DatastoreTable<ClientConfig> clientConfig, Guid configID, string strXMLData, Operator pOperator)
		{
			var pMain = clientConfig.Context;
			// The stored procedure writes the row and returns its key, which is then used to fetch
			// the saved entity from ClientConfigs.
			var iPK = pMain.SpSetClientConfig(configID, pOperator.Pk, strXMLData);
			return pMain.ClientConfigs.FindEntityById(iPK, false);
		}
   }
}
