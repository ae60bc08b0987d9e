using System;
using Solrovia.Unison.Common.SmartMessaging.Utility;

namespace WELNETEC.Sql
{
    /// <summary>
    /// iErrorLevel and strMessage are passed on without checks in this file.
    /// </summary>
    public delegate void InfoMessageHandler(int iErrorLevel, string strMessage);
    /// <summary>
    /// ex carries the failure, if any, from the SqlThread run.
    /// </summary>
    public delegate void SqlCompleteHandler(SqlThread sender, Exception ex);
    /// <summary>
    /// percentage is passed as given, with no range enforced in this file.
    /// </summary>
    public delegate void SqlProgressHandler(SqlThread sender, int percentage, string info);

    public enum TestCase { Insert, Select, Update, CPU, Network, Delete }
}
