/*
 * Times a named operation in laps and counts processed items, writing progress lines to a log
 * channel. Start resets the total and starts timing. Each LogProgress closes a lap. Stop logs the
 * total. ResetCount and Next count items of one entity type.
 */
using Solrovia.Unison.Common.Logger;
using System;
using System.Diagnostics;

namespace Solrovia.Unison.Driver.Core
{
    internal class DriverStopwatch
    {
        private readonly string _name;
        private readonly ILogChannel _log;
        private readonly Stopwatch _watch;

        private TimeSpan _total;
        private int _count;
        private int _logPoint;
        private string _entityType;

        public DriverStopwatch(string name, ILogChannel log)
        {
            _name = name;
            _log = log;
            _watch = new Stopwatch();
        }

        public void Start()
        {
            _log.Info(_name + " : Started");
            _total = new TimeSpan();
            _watch.Start();
        }

        public void LogProgress(string message)
        {
            TimeSpan elapsed = _watch.Elapsed;
            // The watch is restarted after each call, so elapsed covers only this lap and the
            // total is the sum of the laps.
            _total = _total + elapsed;
            _log.Info(_name + " : " + message + " - Elapsed: " + _watch.Elapsed + "; Total: " + _total);
            _watch.Restart();
        }

        public void Stop()
        {
            _watch.Stop();
            // Time since the last LogProgress is not added to the total.
            _log.Info($"{_name} : Stopped - Total: " + _total);
            _watch.Reset();
        }

        public void ResetCount(string newEntityType, int logPoint = 1000)
        {
            _count = 0;
            _logPoint = logPoint;
            _entityType = newEntityType;
        }

        public void Next()
        {
            _count++;
            // ResetCount must run first, because _logPoint starts at 0 and the modulo would throw
            // DivideByZeroException. With logPoint 1000, a line is written at item 1000, 2000 and
            // so on.
            if (_count % _logPoint == 0)
            {
                _log.Debug("{0} : Completed {1} {2} (Elapsed: {3})", _name, _count, _entityType, _watch.Elapsed);
            }
        }
    }
}
