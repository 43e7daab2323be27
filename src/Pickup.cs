/*
 * Handles carrying items for one player. A trigger press over a spawn spot takes its item and
 * stacks a held sprite at the next carry slot. A bumper press over a basket drops the most
 * recently picked item and scores it through the combo bar. The collected array works as a stack,
 * with collectedIndex as both the count and the next free slot. Trigger contacts record which spot
 * or basket is in reach. Movement calls Fumble on a bump, and a fumble can destroy everything
 * carried. Short coroutines set Movement's flags and lock input so the pickup, drop and bump
 * animations can play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pickup : MonoBehaviour
{
    [SerializeField]
    Transform placer;

    /// <summary>
    /// Stack capacity. Awake sizes collected from it, and collectedPositions needs at least this
    /// many slots because each pickup is placed at the slot for the current count.
    /// </summary>
    [SerializeField]
    int maxCollectibles;

    [SerializeField]
    Transform[] collectedPositions;

    [Header("Combo Items")]
    [SerializeField]
    UIBasketComboBar comboBar;

    [SerializeField]
    Multiplier[] multipliers;

    [SerializeField]
    float negMultiplier;

    public int actualMultiplier = 0;

    bool notInCombo;

    /// <summary>
    /// Count of carried items and index of the next free slot. Movement reads it for animation, and
    /// Fumble uses it to pick the chance.
    /// </summary>
    [HideInInspector]
    public int collectedIndex = 0;

    Movement movement;

    /// <summary>
    /// Copied from Movement once in Awake, so a later change to Movement.player does not change
    /// which trigger axis is read here.
    /// </summary>
    PlayerInput player;

    CollectibleSpawnPosition detectedSpawnPosition;
    Basket detectedBasket;

    CollectibleSprites[] collected;

    Animator anim;

    [HideInInspector]
    public bool onCollectible;

    [HideInInspector]
    public bool onBasket;

    /// <summary>
    /// A one-shot pickup request that is used up in the same frame it is set.
    /// </summary>
    bool inputPressed;

    /// <summary>
    /// Makes a held trigger count as a single press until the axis returns to zero.
    /// </summary>
    bool lockInputReading;

    public bool inputsEnabled;

    void Awake()
    {
        movement = GetComponent<Movement>();
        player = movement.player;

        // Sized once here, so maxCollectibles must be set before Awake.
        collected = new CollectibleSprites[maxCollectibles];

        anim = GetComponentInChildren<Animator>();
    }

    void Update()
    {
        // The axis stays zero while inputs are disabled, which also clears the press lock.
        float axis = 0;

        if (inputsEnabled)
        {
            switch (player)
            {
                case PlayerInput.Player1:
                    axis = Input.GetAxis("L2");
                    break;

                case PlayerInput.Player2:
                    axis = Input.GetAxis("R2");
                    break;

                case PlayerInput.MPlayer1:
                    axis = Input.GetAxis("G2L2");
                    break;

                case PlayerInput.MPlayer2:
                    axis = Input.GetAxis("G2R2");
                    break;
            }
        }
        // Releasing the trigger to exactly zero re-arms it.
        if(axis == 0)
        {
            inputPressed = false;
            lockInputReading = false;
        }

        // Only negative axis values count as a press. Example: a trigger held at -1 for many
        // frames sets inputPressed on the first frame only.
        if (axis < 0)
        {
            if (!lockInputReading)
            {
                lockInputReading = true;
                inputPressed = true;
            }
        }

        // Keyboard pickup keys exist for Player1 and Player2 only and, like the triggers, are read
        // only while inputs are enabled.
        if(inputsEnabled && ((player == PlayerInput.Player1 && Input.GetButtonDown("kL2")) || (player == PlayerInput.Player2 && Input.GetButtonDown("kR2"))))
        {
            inputPressed = true;
        }         

        // A press with nothing in reach, or with a full stack, is thrown away rather than kept for
        // later.
        if (inputPressed)
        {
            if (onCollectible && collectedIndex < maxCollectibles)
            {
                PickupCollectible();              
            }

            inputPressed = false;
        }

        if (inputsEnabled)
        {
            // Each input slot has its own drop button, and a drop happens only with a basket in
            // reach and at least one item carried.
            if ((Input.GetButtonDown("L1") && movement.player == PlayerInput.Player1) || (Input.GetButtonDown("R1") && movement.player == PlayerInput.Player2) || (Input.GetButtonDown("G2L1") && movement.player == PlayerInput.MPlayer1) || (Input.GetButtonDown("G2R1") && movement.player == PlayerInput.MPlayer2))
            {
                Debug.Log("press");
                if (onBasket && collectedIndex > 0)
                {
                    DropCollectible();
                }
            }
        }
    }
   
    void PickupCollectible()
    {
       // A spot that is still waiting to refill gives nothing, and the press is used up.
       if(!detectedSpawnPosition.free)
        {
            StartCoroutine(PauseInputsForPickup());

            AudioHandler.Instance.PlayPickUp();

            if (collectedIndex == 0)
            {
                anim.Play("Pick Up Items");
            }
            else if (collectedIndex > 0)
            {
                anim.Play("Pick Up more Items Ani");
            }

            // Read before PickUp so the type is at hand for choosing the carried sprite.
            Collectible collectible = detectedSpawnPosition.GetCollectible();

            detectedSpawnPosition.PickUp();
            // Example: with one item already carried, the new sprite is placed at
            // collectedPositions[1].
            CollectibleSprites heldSprite = CollectibleSpriteFactory.Instance.GetCollectibleSprites(collectible.collectibleType, collectedPositions[collectedIndex].position);
            // Parenting makes the carried stack follow the player and flip with its scale.
            heldSprite.transform.parent = this.transform;
            collected[collectedIndex] = heldSprite;                  

            collectedIndex++;
            // The next pickup waits until a trigger-stay report sets the flag again.
            onCollectible = false;
        }        
    }

    void DropCollectible()
    {
       
        StartCoroutine(PauseInputsForDropping());

        // Example: with one item the last-item drop animation plays, and with more items the
        // full-hands variant plays.
        if (collectedIndex == 1)
        {
            anim.Play("Drop Last Item Ani");
        }
        else if (collectedIndex > 0)
        {
            anim.Play("Drop Items When Full Ani");
        }

        AudioHandler.Instance.PlayItemDropped();

        // Only the top of the stack is dropped: the newest item is checked against the basket and
        // scored, then destroyed and popped.
        bool correctType = detectedBasket.VerifyType(collected[collectedIndex - 1].collectibleType);
        comboBar.AddScore(correctType, collected[collectedIndex - 1].score, player);
        Destroy(collected[collectedIndex - 1].gameObject);
        collectedIndex--;
    }

    /// <summary>
    /// Every stay report from any trigger overwrites both reach flags and both references with what
    /// that collider carries, so they describe the trigger reported last.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        onCollectible = collision.transform.tag == "Collectible";
        detectedSpawnPosition = collision.GetComponent<CollectibleSpawnPosition>();

        onBasket = collision.transform.tag == "Basket";
        detectedBasket = collision.GetComponent<Basket>();
    }

    /// <summary>
    /// Clears only the kind of target that was left.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.transform.tag == "Collectible")
        {
            onCollectible = false;
            detectedSpawnPosition = null;
        }
        if (collision.transform.tag == "Basket")
        {
            onBasket = false;
            detectedBasket = null;
        }
    }

    public void Fumble(int[] chances)
    {
        // Example: with two items carried and chances[2] equal to 40, a roll from 0 to 39 fumbles.
        int chance = chances[collectedIndex];

        // Random.Range with ints gives 0 to 99, so a chance of N fumbles N times in 100.
        int result = Random.Range(0, 100);

        bool willFumble = result < chance;
        if (willFumble)
        {
            anim.Play("Fumble Ani");

            StartCoroutine(PauseInputsForFumble());

            AudioHandler.Instance.PlayFumble();

            // A fumble also resets the combo, so the current streak is lost along with the items.
            comboBar.ResetMultiplier();
            // Every slot is scanned, not only those up to the count, and the count is then reset
            // so the next pickup starts at slot zero.
            for(int x = 0; x < collected.Length; x++)
            {
                if (collected[x] != null)
                {
                    Destroy(collected[x].gameObject);
                }
            }
            collectedIndex = 0;
        }
        else if(!willFumble && collectedIndex == 0)
        {
            anim.Play("Bump Ani");
            StartCoroutine(PauseInputsForFumble());
        }
        else if(!willFumble && collectedIndex > 0)
        {
            anim.Play("Bump with Items Ani");
            StartCoroutine(PauseInputsForFumble());
        }
         
    }

    /// <summary>
    /// Pickup and drop lock movement and item inputs for half a second. The flag keeps Movement
    /// from replacing the animation during that time.
    /// </summary>
    IEnumerator PauseInputsForPickup()
    {
        movement.pickingItems = true;

        movement.DisableInputs();
        yield return new WaitForSeconds(0.5f);
        movement.EnableInputs();

        movement.pickingItems = false;
    }

    IEnumerator PauseInputsForDropping()
    {
        movement.droppingItems = true;

        movement.DisableInputs();
        yield return new WaitForSeconds(0.5f);
        movement.EnableInputs();

        movement.droppingItems = false;
    }

    /// <summary>
    /// Only holds the animation. Inputs are locked separately by Movement's knockback coroutine.
    /// </summary>
    IEnumerator PauseInputsForFumble()
    {
        movement.fumbled = true;

        yield return new WaitForSeconds(0.5f);

        movement.fumbled = false;
    }
}
