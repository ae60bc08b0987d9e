using System;
using System.Data.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using WELNETEC.DataAccessLayer;

namespace WELNETEC.Devices
{
    #region Status Sent Handling

    /// <summary>
    /// Event issued when status is sent to a client.
    /// </summary>
    /// <param name="pNode">The node that is the event source.</param>
    /// <param name="pEvent">The matching event.</param>
    /// <param name="iStatus">The integer value of the status.</param>
    /// <param name="bTestMode">Test mode being used.</param>
    /// <param name="strMessage">String message used in status change.</param>
    /// <param name="dtEventTime">Timestamp of the event.</param>
    public delegate void EventStatusSentHandler(Node pNode, Event pEvent,
                int iStatus, bool bTestMode, string strMessage, DateTime dtEventTime, bool bBlocked, 
                out bool bSupressEvent, bool bSameStatus);

    #endregion

    #region Control Logic Processing
    /// <summary>
    /// Selects how child devices are run under control logic. Members carry default numbering from
    /// zero, so any stored or transmitted integer values change if members are reordered or
    /// inserted.
    /// </summary>
    public enum ChildNodeRunMode
    {
        Automatic,
        OnlyMarkBranch,
        Manual,
    }
    #endregion


    /// <summary>
    /// Direction in which a monitored value changed, relative to its previous reading.
    /// </summary>
    public enum EventValueChangeDir
    {
        /// <summary>
        /// The new value is higher than the previous one.
        /// </summary>
        Increase,
        Decrease
    }

}
