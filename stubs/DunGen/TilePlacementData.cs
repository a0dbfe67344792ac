// Stand-in for DunGen's DunGen.TilePlacementData (not the real package): a room's place in the dungeon.
using System;

namespace DunGen
{
    [Serializable]
    public class TilePlacementData
    {
        /// <summary>Rooms from the start along the main path (0 for the start room).</summary>
        public int PathDepth;

        /// <summary>Rooms along the branch from the main path (0 on the main path).</summary>
        public int BranchDepth;
    }
}
