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
        // Every entry must be non-null and carry a UWAEntity, or this throws.
        foreach (var e in UWA_EntityArray)
        {
            var uwaEntity = e.GetComponent<UWAEntity>();
            uwaEntity.RecordDataOnce();
        }
    }


    /// <summary>
    /// Null and empty sequences are dropped, so output indices may not line up across the five
    /// arrays if they are empty at different positions.
    /// </summary>
    public static CommandData ConvertTo(UWA_NetData netData)
    {
        return new()
        {
            cmdSequence = netData.cmdSequence.Where(sequence => sequence != null && sequence.Count > 0).Select(sequence => sequence.Select(p => (byte)p).ToArray()).ToArray(),
            dataSequence = netData.dataSequence.Where(sequence => sequence != null && sequence.Count > 0).Select(sequence => sequence.Select(se => se.Select(p => (byte)p).ToArray()).ToArray()).ToArray(),
            timeSequence = netData.timeSequence.Where(sequence => sequence != null && sequence.Count > 0).Select(sequence => sequence.ToArray()).ToArray(),
            color = netData.color.Where(sequence => sequence != null && sequence.Count > 0).Select(sequence => sequence.Select(se => se.Select(p => (byte)p).ToArray()).ToArray()).ToArray(),
            colorTime = netData.colorTime.Where(sequence => sequence != null && sequence.Count > 0).Select(sequence => sequence.ToArray()).ToArray()
        };
    }
}
