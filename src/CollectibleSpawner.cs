/*
 * Fills every assigned spawn position once, so each spot holds an item when play begins.
 */
using UnityEngine;

public class CollectibleSpawner : MonoBehaviour
{
    [SerializeField]
    CollectibleSpawnPosition[] positions;
    
    void Start()
    {
        // Start runs after Awake on scene objects, so the factory singleton that Fill uses is
        // already set.
        FillPositions();
    }

    void FillPositions()
    {
        for(int x = 0; x < positions.Length; x++)
        {
            positions[x].Fill();
        }
    }
}
