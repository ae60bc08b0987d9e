using System;
using System.Collections.Generic;

using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Helper class to call methods on events
    /// </summary>
    public class MethodCallHelper : IMethodAction, IPPageObject
    {
        /// <summary>
        /// Object constructor
        /// </summary>
        /// <param name="pMethod">Reference to method to call</param>
        /// <param name="pTargetNode">Reference to target node</param>
        public MethodCallHelper(Method pMethod, Node pTargetNode)
        {
            Method = pMethod;
            Node = pTargetNode;
            Nodes = null;
        }
        /// <summary>
        /// Object constructor
        /// </summary>
        /// <param name="pMethod">Reference to method to call</param>
        /// <param name="pTargetNodes">List of target nodes</param>
        public MethodCallHelper(Method pMethod, List<Node> pTargetNodes)
        {
            Method = pMethod;
            // The first node is the primary target used by Name; an empty list throws
            // ArgumentOutOfRangeException.
            Node = pTargetNodes[0];
            Nodes = new List<Node>();
            Nodes.AddRange(pTargetNodes);
        }

        #region IMethodAction Members

        /// <summary>
        /// Action flags
        /// </summary>
        public ActionFlags ActionFlags
        {
            get
            {
                // Only naming and the property page work; action flags and delay are not supported
                // here.
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Delay in seconds
        /// </summary>
        public int DelaySeconds
        {
            get
            { throw new NotImplementedException(); }
            set
            { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Name of Method Caller, Node + MethodName
        /// </summary>
        public string Name
        {
            get
            {
                // Name is built from the primary node and the method, for example "Door 1: Open".
                return Node.Name + ": " + Method.Name;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Checks if action flags are supported
        /// </summary>
        /// <param name="eFlags">Flags to check</param>
        /// <returns>Flags are supported</returns>
        public bool SupportFlags(ActionFlags eFlags)
        {
            // Always false, so no action flags are offered for this helper.
            return false;
        }

        #endregion

        /// <summary>
        /// Reference to target node
        /// </summary>
        public Node Node { get; set; }

        /// <summary>
        /// Reference to target nodes
        /// </summary>
        public List<Node> Nodes { get; set; }

        /// <summary>
        /// Refernece to method to call
        /// </summary>
        public Method Method { get; set; }

        #region IPPageObject Members

        /// <summary>
        /// Get all supported parameters of method to call
        /// </summary>
        /// <param name="pDB">Reference to database</param>
        /// <returns>List of param descriptors</returns>
        public System.Collections.Generic.IEnumerable<IParamDescObject> GetParamDescs(WELNETEC4Main pDB)
        {
            // Descriptors come from the method, so a PPageData for this helper shares the method's
            // parameter set.
            return Method.GetParamDescs(pDB);
        }

        /// <summary>
        /// Get a list of all parameters of method to call
        /// </summary>
        /// <param name="pDB">Reference to database</param>
        /// <returns>List of params</returns>
        public System.Collections.Generic.IEnumerable<ParamData> GetParams(WELNETEC4Main pDB)
        {
            // Throws, but PPageData loads defaults without calling it because GetPk returns 0.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Set the value for given param used in this method call
        /// </summary>
        /// <param name="pDB">Reference to database</param>
        /// <param name="iDescID">Parameter ID</param>
        /// <param name="strValue">Parameter value</param>
        public void SetParam(WELNETEC4Main pDB, int iDescID, string strValue)
        {
            // Throws, so PPageData.Save cannot run for this helper; values are only held in
            // memory.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Get the property page data of method to call
        /// </summary>
        /// <param name="pDB">Reference to database</param>
        /// <returns>Reference to property page data</returns>
        public PPageData<T> GetPropertyPageData<T>(WELNETEC4Main pDB) where T : struct
        {
            return Method.GetPropertyPageData<T>(pDB);
        }

        /// <summary>
        /// Get the url of the property page for method to call
        /// </summary>
        /// <param name="pDB">Reference to database</param>
        /// <returns>Url link</returns>
        public string GetPPageURL(WELNETEC4Main pDB)
        {
            return Method.GetPPageURL(pDB);
        }

        /// <summary>
        /// Checks if this method to call has a property page
        /// </summary>
        /// <param name="pDB">Refernece to database</param>
        /// <returns>Has property page</returns>
        public bool HasPPageData(WELNETEC4Main pDB)
        {
            return Method.HasPPage;
        }

        #endregion

        #region IDatastoreEntity Members

        /// <summary>
        /// Get primary key
        /// </summary>
        /// <returns>Primary key</returns>
        public int GetPk()
        {
            // Always 0, marking the helper as never stored, so property page data always starts
            // from defaults.
            return 0;
        }

        #endregion

        #region IReportingPPageValue Members

        public PPageReportLink ReportLink
        {
            get { return new PPageReportLink(this); }
        }

        public bool RequireConfirmation
        {
            get
            {
                throw new System.NotImplementedException();
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        #endregion

    }
}
