/*
 * Compresses increasing time steps into closed runs: consecutive steps extend the current run, a
 * gap stores that run in Times and starts a new one, and SetEnd stores the last run.
 */
using System;
using System.Collections.Generic;

namespace SolraDor
{
    public class CollideTimeline
    {
        private readonly List<Tuple<int, int>> _times;
        
        private int _startTime;
        private int _curTime;

        public List<Tuple<int, int>> Times => _times;

        public CollideTimeline(int time)
        {
            _times = new List<Tuple<int, int>>();
            _startTime = _curTime = time;
        }
        
        public void SetTime(int time)
        {
            // Steps not after the current one are ignored. For example, 3, 4, 5, 8 followed by
            // SetEnd gives (3,5) and (8,8).
            if (time <= _curTime)
                return;
            if (time == _curTime + 1)
            {
                _curTime = time;
                return;
            }

            _times.Add(Tuple.Create(_startTime, _curTime));
            _startTime = _curTime = time;
        }

        public void SetEnd()
        {
            _times.Add(Tuple.Create(_startTime, _curTime));
            _startTime = _curTime = -1;
        }
    }
}
