/*
 * Singleton that supplies collectibles in two ways: a weighted random prefab for spawn spots, and
 * the carried-sprite prefab for a type, instantiated at a given position. Awake builds the
 * weighting once by adding each prefab to a list as many times as its spawn rate.
 * GetRandomCollectible then picks uniformly from that list.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectibleSpriteFactory : MonoBehaviour
{
    public static CollectibleSpriteFactory Instance;

    [SerializeField]
    GameObject[] sprites;
    [SerializeField]
    SpawnRate[] collectibles;

    [HideInInspector]
    public List<GameObject> collectiblesRandomList;

    private void Awake()
    {
        Instance = this;
        GenerateCollectibles();
    }


    public CollectibleSprites GetCollectibleSprites(CollectibleType type, Vector3 position)
    {
        GameObject CollectibleObj = Instantiate(FindSpriteByType(type));
        CollectibleObj.transform.position = position;
        return CollectibleObj.GetComponent<CollectibleSprites>();
    }

    GameObject FindSpriteByType(CollectibleType type)
    {
        for(int x = 0; x < sprites.Length; x++)
        {
            if(sprites[x].GetComponent<CollectibleSprites>().collectibleType == type)
            {
                return sprites[x];
            }
        }
        // Reached when no sprite prefab carries the requested type.
        return null;
    }

    public void GenerateCollectibles()
    {
        for(int x = 0; x < collectibles.Length; x++)
        {
            // Example: rates 3 and 1 give a four-entry list, so the first prefab is drawn three
            // times in four. A rate of zero or less adds nothing.
            for(int y = 0; y < collectibles[x].spawnRate; y++)
            {
                collectiblesRandomList.Add(collectibles[x].collectible);
            }
        }
    }

    public GameObject GetRandomCollectible()
    {
        return collectiblesRandomList[Random.Range(0, collectiblesRandomList.Count)];
    }
}
