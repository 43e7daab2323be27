/*
 * Carries a spawned item's type; picking the item up destroys its GameObject.
 */
using UnityEngine;

public class Collectible : MonoBehaviour
{
    public CollectibleType collectibleType;
    public void PickupCollectible()
    {
        Destroy(this.gameObject);
    }
}
