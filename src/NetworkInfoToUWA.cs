/*
 * Groups nested integer lists for command, data, time, color and color-time sequences as fields.
 */
using System.Collections.Generic;

public struct NetworkInfoToUWA
{
    public List<List<int>> cmdSequence;
    public List<List<List<int>>> dataSequence;
    public List<List<int>> timeSequence;
    public List<List<List<int>>> color;
    public List<List<int>> colorTime;
}
