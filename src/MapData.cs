using System.Collections.Generic;
using UnityEngine;
using DunGen;

/// <summary>
/// The map's singleton. It holds what the map's scripts share and, once the map is built, starts
/// the level: it measures the dungeon, spawns every puppet and item, then tells the GameManager.
/// </summary>
public class MapData : MonoBehaviour
{
    public static MapData Instance;

    public Scenario Scenario;

    public Quaternion MapRotationQuart = Quaternion.identity;
    public float FloorHeight = 3f;

    /// <summary>
    /// Structures add and remove themselves.
    /// </summary>
    public List<Transform> FleePosition = new List<Transform>();
    public List<Transform> DropResourceLocation = new List<Transform>();

    public int MaxDepth { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Spawn points that use the depth need MaxDepth, so it is measured before anything spawns.
    /// </summary>
    void Start()
    {
        MaxDepth = 0;
        foreach (Tile tile in FindObjectsOfType<Tile>())
        {
            int depth = CalculateDungeonData.CalculateDepth(tile);
            if (depth > MaxDepth)
            {
                MaxDepth = depth;
            }
        }

        foreach (PuppetSpawnPoint spawnPoint in FindObjectsOfType<PuppetSpawnPoint>())
        {
            spawnPoint.SpawnPuppet();
        }

        foreach (ItemSpawnPoint spawnPoint in FindObjectsOfType<ItemSpawnPoint>())
        {
            spawnPoint.SpawnItem();
        }

        GameManager.Instance.LevelGenerationCompleted();
    }
}
