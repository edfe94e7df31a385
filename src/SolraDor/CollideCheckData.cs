/*
 * For each time step, finds which pairs of items in a ForData are within a given distance of each
 * other, and records those steps as CollideTimeline runs. The constructor does all the work once
 * through GetValue. GetValue compares each unordered pair at every step, and each hit is recorded
 * per pair in both directions, per item, and across all items. After the scan every timeline is
 * closed with SetEnd, so its last run is stored too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace SolraDor
{
    public class CollideCheckData
    {
        private readonly float _distance;
        /// <summary>
        /// The outer key is one item and the inner key the other, and each pair is stored both
        /// ways, as (a,b) and (b,a).
        /// </summary>
        private readonly Dictionary<int, Dictionary<int, CollideTimeline>> _collideValueDic;
        /// <summary>
        /// Maps each item to the steps where it was close to any other item.
        /// </summary>
        private readonly Dictionary<int, CollideTimeline> _collideTimelineDic;
        /// <summary>
        /// Holds the steps where any pair was close, and stays null when no pair ever is.
        /// </summary>
        private readonly CollideTimeline _timeline;

        public float Distance => _distance;
        public Dictionary<int, Dictionary<int, CollideTimeline>> CollideValueDic => _collideValueDic;
        public Dictionary<int, CollideTimeline> CollideTimelineDic => _collideTimelineDic;
        public CollideTimeline Timeline => _timeline;
        
        public CollideCheckData([NotNull] ForData forData, float distance)
        {
            _distance = distance;
            (_collideValueDic, _collideTimelineDic, _timeline) = GetValue(forData, distance);
        }
        
        private static Tuple<Dictionary<int, Dictionary<int, CollideTimeline>>,Dictionary<int, CollideTimeline>,CollideTimeline>
            GetValue([NotNull] ForData forData,float distance)
        {
            var collideValueDic = new Dictionary<int, Dictionary<int, CollideTimeline>>();
            var collideTimelineDic = new Dictionary<int, CollideTimeline>();
            CollideTimeline timeline = null;
            var dataDic = forData.ForTaskCmdDataDic;
            var time = forData.TaskCmdEndTime;
            var indexes = dataDic.Keys.ToArray();
            // Steps run from 0 to TaskCmdEndTime minus one, and each step is recorded in
            // increasing order, as CollideTimeline.SetTime needs.
            for (var t = 0; t < time; t++)
            {
                // Stopping i one short keeps j = i+1 in range. For n items this makes n(n-1)/2
                // comparisons per step, so four items give six pairs.
                for (var i = 0; i < indexes.Length - 1; i++)
                {
                    var index1 = indexes[i];
                    var v = dataDic[index1].GetVector3(t);
                    for (var j = i + 1; j < indexes.Length; j++)
                    {
                        var index2 = indexes[j];
                        var x = dataDic[index2].GetVector3(t);
                        if (GreaterThanDistance(v, x, distance))
                            continue;
                        // i and j are positions in the key array, not ForTaskCmdDataDic keys, and
                        // both result maps are keyed by these positions.
                        SetCollideTime(ref collideValueDic, i, j, t);
                        SetCollideTime(ref collideTimelineDic, i, j, t);
                        if (timeline == null)
                        {
                            timeline = new CollideTimeline(t);
                        }
                        else
                        {
                            timeline.SetTime(t);
                        }
                    }
                }
            }
            // Closes the open run in every timeline, since SetTime stores a run only when a gap
            // follows it.
            collideValueDic.Values.SelectMany(dic => dic.Values.ToArray()).ToList().ForEach(item => item.SetEnd());
            collideTimelineDic.Values.ToList().ForEach(item => item.SetEnd());
            timeline?.SetEnd();
            return Tuple.Create(collideValueDic, collideTimelineDic, timeline);
        }
        
        private static void SetCollideTime(ref Dictionary<int,Dictionary<int,CollideTimeline>> collideValueDic,int droneIndex1,int droneIndex2,int time)
        {
            // When the outer lookup fails, dic is left null and is created below. When only the
            // inner lookup fails, the existing inner map is reused.
            if (collideValueDic.TryGetValue(droneIndex1, out var dic) && dic.TryGetValue(droneIndex2, out var timeline))
            {
                timeline.SetTime(time);
                
            }
            else
            {
                timeline = new CollideTimeline(time);
                if (dic == null)
                {
                    dic = new Dictionary<int, CollideTimeline>();
                    collideValueDic[droneIndex1] = dic;
                }
                dic[droneIndex2] = timeline;
            }

            if (collideValueDic.TryGetValue(droneIndex2, out var dic2) && dic2.TryGetValue(droneIndex1, out var timeline2))
            {
                timeline2.SetTime(time);
                return;
            }

            // Stores the mirror entry so that lookups starting from either item find the pair.
            timeline2 = new CollideTimeline(time);
            if (dic2 == null)
            {
                dic2 = new Dictionary<int, CollideTimeline>();
                collideValueDic[droneIndex2] = dic2;
            }
            dic2[droneIndex1] = timeline2;
        }

        private static void SetCollideTime(ref Dictionary<int, CollideTimeline> collideTimelineDic,
            int droneIndex1, int droneIndex2, int time)
        {
            if (collideTimelineDic.TryGetValue(droneIndex1, out var timeline))
            {
                timeline.SetTime(time);
            }
            else
            {
                collideTimelineDic[droneIndex1] = new CollideTimeline(time);
            }

            if (collideTimelineDic.TryGetValue(droneIndex2, out var timeline2))
            {
                timeline2.SetTime(time);
            }
            else
            {
                collideTimelineDic[droneIndex2] = new CollideTimeline(time);
            }
        }

        private static bool GreaterThanDistance(Vector3 a, Vector3 b, float distance)
        {
            var offset = a - b;
            // The per-axis test rejects far pairs without any multiplication. With distance 2, an
            // offset of (3,0,0) fails at once, while (1.5,1.5,0) passes the axes but has a squared
            // length of 4.5, above 4. A pair exactly at the distance counts as close.
            if (Mathf.Abs(offset.x) > distance || Mathf.Abs(offset.y) > distance || Mathf.Abs(offset.z) > distance)
                return true;
            return Vector3.SqrMagnitude(offset) > distance * distance;
        }
    }
}
