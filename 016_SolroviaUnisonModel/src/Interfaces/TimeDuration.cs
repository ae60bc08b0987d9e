/*
 * Holds a mutable From and To pair of DateTime values; the constructor sets both without checking
 * their order.
 */
using System;

namespace Solrovia.Unison.Model.Interfaces
{
    public class TimeDuration
    {
        public DateTime From { get; set; }
        public DateTime To { get; set; }

        public TimeDuration(DateTime dateTimeFrom, DateTime dateTimeTo)
        {
            From = dateTimeFrom;
            To = dateTimeTo;
        }
    }

}
