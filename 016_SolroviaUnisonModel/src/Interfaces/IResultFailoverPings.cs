/*
 * Result row in which every field is nullable: server node key and name, device key and name, last
 * ping time and a seconds count, so any of them may be absent.
 */
using System;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IResultFailoverPings
    {
        Nullable<int> ServerNodePk { get; set; }
        string ServerNodeName { get; set; }
        Nullable<int> DevicePk { get; set; }
        string DeviceName { get; set; }
        Nullable<DateTime> LastPing { get; set; }
        Nullable<int> PingSeconds { get; set; }
    }
}
