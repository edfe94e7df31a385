/*
 * Serializable holder of jagged arrays for command, data, timing and colour sequences.
 */
using System;

namespace SolraDor
{
    [Serializable]
    public class CommandData
    {
        public byte[][] cmdSequence;
        public byte[][][] dataSequence;
        public int[][] timeSequence;
        public byte[][][] color;
        public int[][] colorTime;
    }
}
