// Stand-in for DunGen's DunGen.Tile (not the real package): generates nothing; a dungeon room that carries its place in the dungeon, set by the host.
using UnityEngine;

namespace DunGen
{
    public class Tile : MonoBehaviour
    {
        /// <summary>Where the room sits in the generated dungeon (the host fills it in, as DunGen's generator would).</summary>
        public TilePlacementData Placement = new TilePlacementData();
    }
}
