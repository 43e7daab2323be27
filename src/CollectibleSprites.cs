/*
 * Tags a carried item sprite with its type and the base score it earns when dropped.
 */
using UnityEngine;

public class CollectibleSprites : MonoBehaviour
{
    public CollectibleType collectibleType;

    public int score = 1;
}
