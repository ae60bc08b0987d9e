/*
 * Plain data holders: a status reading with value, message, cookie and time, and a status
 * definition tying an event to its decoration with an invert flag.
 */
using System;
using Solrovia.Unison.Common.Schema.Decoration;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.Status.Engine
{
    internal class StatusData
    {
        public int Value { get; set; }

        public string Message { get; set; }

        public string Cookie { get; set; }

        public DateTime Time { get; set; }
    }

    internal class StatusDefinition
    {
        public Event Status { get; set; }
        public StatusDecoration Decoration { get; set; }

        public bool Invert { get; set; }
    }
}
