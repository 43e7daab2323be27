/*
 * Tells whether a dropped item's type is one this basket accepts, and plays the basket's particle
 * effect on a match.
 */
using UnityEngine;

public class Basket : MonoBehaviour
{
    public CollectibleType[] collectibleType;

    [SerializeField]
    ParticleSystem particles;

    public bool VerifyType(CollectibleType _type)
    {
        for(int x = 0; x < collectibleType.Length; x++)
        {
            if(_type == collectibleType[x])
            {
                // The isPlaying check keeps a quick second match from restarting an effect that is
                // still running.
                if (!particles.isPlaying)
                {
                    particles.Play();
                }
                
                return true;
            }
        }        
        return false;
    }
}
