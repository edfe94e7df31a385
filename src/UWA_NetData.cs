/*
 * Serializable struct whose nested integer lists mirror NetworkInfoToUWA's command, data, time,
 * color and color-time fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public struct UWA_NetData
{
    public List<List<int>> cmdSequence;
    public List<List<List<int>>> dataSequence;
    public List<List<int>> timeSequence;
    public List<List<List<int>>> color;
    public List<List<int>> colorTime;
}
