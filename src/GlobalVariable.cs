/*
 * Holds process-wide static entity state and converts network drone data into a byte-based
 * CommandData.
 */
using SolraDor;
using System.Linq;
using UnityEngine;

public class GlobalVariable
{
    public static ENUM_UWAEntityState UWA_EntityState = ENUM_UWAEntityState.NULL;
    public static GameObject[] UWA_EntityArray = new GameObject[] { };
    public static bool PreviewLock = false;


    public static void RecordUWAArray()
    {
        // Each element must carry a UWAEntity component; the array starts empty, so nothing is
        // recorded until it is assigned.
        foreach (var e in UWA_EntityArray)
        {
            var uwaEntity = e.GetComponent<UWAEntity>();
            uwaEntity.RecordDataOnce();
        }
    }


    /// <summary>
    /// A drone whose command list is null or empty is dropped from all five arrays, so their
    /// indices line up.
    /// </summary>
    public static CommandData ConvertTo(UWA_NetData netData)
    {
        // Example: cmdSequence entries [3 items, empty, null, 2 items] give drones [0, 3], so
        // every output array has two entries taken from source indices 0 and 3. The other source
        // lists need at least as many entries as cmdSequence.
        var drones = Enumerable.Range(0, netData.cmdSequence.Count).Where(i => netData.cmdSequence[i] != null && netData.cmdSequence[i].Count > 0).ToArray();
        return new()
        {
            cmdSequence = drones.Select(i => netData.cmdSequence[i].Select(p => (byte)p).ToArray()).ToArray(),
            dataSequence = drones.Select(i => netData.dataSequence[i].Select(se => se.Select(p => (byte)p).ToArray()).ToArray()).ToArray(),
            timeSequence = drones.Select(i => netData.timeSequence[i].ToArray()).ToArray(),
            color = drones.Select(i => netData.color[i].Select(se => se.Select(p => (byte)p).ToArray()).ToArray()).ToArray(),
            colorTime = drones.Select(i => netData.colorTime[i].ToArray()).ToArray()
        };
    }
}
