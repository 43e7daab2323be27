/*
 * Holds one collectible at a spot in the scene and refills the spot after it is taken. PickUp
 * destroys the held item and marks the spot free. After spawnDelay seconds, Fill spawns a weighted
 * random prefab from the factory as a child at this position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectibleSpawnPosition : MonoBehaviour
{
    public Collectible heldCollectible;
    public bool free = false;

    public float spawnDelay = 1f;

    public void PickUp()
    {       
        // The free flag blocks a second pickup while the refill is pending.
        if (!free)
        {
            free = true;
            heldCollectible.PickupCollectible();
            StartCoroutine(FillDelayed());
        }
    }

    IEnumerator FillDelayed()
    {
        yield return new WaitForSeconds(spawnDelay);
        Fill();
    }

    public void Fill()
    {
        free = false;
        GameObject instance = Instantiate(CollectibleSpriteFactory.Instance.GetRandomCollectible());
        instance.transform.parent = this.transform;
        instance.transform.position = this.transform.position;
        heldCollectible = instance.GetComponent<Collectible>();
    }

    internal Collectible GetCollectible()
    {
        return heldCollectible;
    }
}
