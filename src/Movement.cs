/*
 * Drives a top-down 2D player. Each frame it reads the movement axes for one of four input slots,
 * flips the sprite toward the direction of travel, chooses an idle or run animation depending on
 * whether items are carried, and sets the Rigidbody2D velocity directly. It shares state with
 * Pickup on the same object: it reads Pickup's carried count, switches Pickup's input flag along
 * with its own, and lets Pickup set the picking, dropping and fumbled flags that hold off its
 * animation choice. A bump with another Player locks inputs briefly, asks Pickup to roll for a
 * fumble and starts a knockback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player1 and Player2 read the first set of axes and MPlayer1 and MPlayer2 the G2-prefixed set.
/// UIBasketComboBar credits the first pair to the first score total and the second pair to the
/// second.
/// </summary>
public enum PlayerInput
{
    Player1,
    Player2,
    MPlayer1,
    MPlayer2
}
public class Movement : MonoBehaviour
{
    [Range(1, 10)]
    public float movementSpeed = 5f;
    [SerializeField, Range(0.05f,40f)]
    float fumbleKnockback = 0.25f;
    [SerializeField, Range(0.1f, 1f)]
    float fumbleKnockbackTime = 0.5f;
    [SerializeField]
    int knockbackFrames = 30;

    /// <summary>
    /// Minimum seconds between footstep sounds while moving.
    /// </summary>
    float stepsCooldown = 0.3f;
    public PlayerInput player;

    /// <summary>
    /// Indexed by the number of items carried when bumped, and each entry is a percent chance to
    /// drop everything. It needs one more entry than the most items Pickup can carry.
    /// </summary>
    [Header("Fumble")]
    [SerializeField]
    int[] fumbleChance;

    float inputX;
    float inputY;
    Vector3 direction;

    bool inputsEnabled;

    Rigidbody2D rb;
    Animator anim;

    int itemsCarried;

    [HideInInspector]
    public bool pickingItems;

    [HideInInspector]
    public bool fumbled;

    [HideInInspector]
    public bool droppingItems;

    float lastStepsPlayed;


    void Awake()
    {
        EnableInputs();

        rb = GetComponent<Rigidbody2D>();
        anim = GetComponentInChildren<Animator>();
    }
    void Update()
    {
        // Read every frame so the animation follows the carry count that Pickup keeps.
        itemsCarried = GetComponent<Pickup>().collectedIndex;

        if (inputsEnabled)
        {
            switch (player)
            {
                case PlayerInput.Player1:
                    inputX = Input.GetAxis("Horizontal");
                    inputY = Input.GetAxis("Vertical");
                    break;

                case PlayerInput.Player2:
                    inputX = Input.GetAxis("HorizontalP2");
                    inputY = Input.GetAxis("VerticalP2");
                    break;

                case PlayerInput.MPlayer1:
                    inputX = Input.GetAxis("G2HorizontalP1");
                    inputY = Input.GetAxis("G2VerticalP1");
                    break;

                case PlayerInput.MPlayer2:
                    inputX = Input.GetAxis("G2HorizontalP2");
                    inputY = Input.GetAxis("G2VerticalP2");
                    break;
            }
        }
        else
        {
            // With inputs off the player's own velocity drops to zero, leaving only the knockback
            // coroutine to move the body.
            inputX = 0f;
            inputY = 0f;
        }

        // Normalizing makes diagonal speed equal to straight speed, and a zero input vector stays
        // zero.
        direction = new Vector3(inputX, inputY, 0f).normalized;

        if (inputsEnabled)
        {
            // Facing changes only while time runs, so a paused game does not flip the sprite. Zero
            // input keeps the last facing.
            if (inputX < 0 && Time.timeScale != 0)
            {
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            else if (inputX > 0 && Time.timeScale != 0)
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }

        // Pickup, drop and fumble animations take priority, and the movement animation is chosen
        // only when none of them is running.
        if (!pickingItems && !droppingItems && !fumbled)
        {
            // The velocity read here is from before this frame's assignment at the end of Update,
            // so it reflects last frame's movement or a knockback.
            if (rb.velocity.x == 0 && rb.velocity.y == 0)
            {
                if (itemsCarried == 0)
                {
                    anim.Play("Idle");
                }
                else if (itemsCarried > 0)
                {
                    anim.Play("Idle_with_objects");
                }
            }           
            else
            {
                // Example: with the 0.3 s cooldown, steady running plays a footstep about three
                // times a second.
                if (Time.time - lastStepsPlayed > stepsCooldown)
                {
                    AudioHandler.Instance.PlayFootsteps();
                    lastStepsPlayed = Time.time;
                }

                if (itemsCarried == 0)
                {
                    anim.Play("Run Ani");
                }
                else if (itemsCarried > 0)
                {
                    anim.Play("Run With Objects");
                }
            }
        }

        // Velocity is set directly rather than by force, so the player stops as soon as input is
        // released.
        rb.velocity = direction * movementSpeed;
    }

    /// <summary>
    /// Keeps Pickup's input flag in step with this one, so the pickup and drop buttons are locked
    /// by the same pauses.
    /// </summary>
    public void EnableInputs()
    {
        inputsEnabled = true;
        GetComponent<Pickup>().inputsEnabled = true;
    }
    public void DisableInputs()
    {
        inputsEnabled = false;
        GetComponent<Pickup>().inputsEnabled = false;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Only collisions with an object tagged Player count as a bump.
        if(collision.transform.tag == "Player")
        {
            AudioHandler.Instance.PlayBump();

            StartCoroutine(KnockbackCommandsDisable());
            GetComponent<Pickup>().Fumble(fumbleChance);
            // The knockback direction is the first contact's normal.
            Vector2 collisionNormal = collision.contacts[0].normal;
            AddForce(collisionNormal);
        }
    }

    /// <summary>
    /// Inputs return after fumbleKnockbackTime seconds, however many frames the knockback velocity
    /// lasts.
    /// </summary>
    IEnumerator KnockbackCommandsDisable()
    {
        DisableInputs();
        yield return new WaitForSeconds(fumbleKnockbackTime);

        EnableInputs();
    }

    /// <summary>
    /// Simulates an impulse by holding a fixed velocity along the normal for knockbackFrames frames
    /// and then stopping. Example: the defaults give 0.25 units per second for 30 frames.
    /// </summary>
    IEnumerator FakeAddForceMotion(Vector2 dir)
    {
        for(int i = 1; i <= knockbackFrames; i++)
        {
            rb.velocity = dir * fumbleKnockback;
            // Resuming at end of frame writes this velocity after Update's own assignment, so it
            // is the value the next physics step uses.
            yield return new WaitForEndOfFrame();
        }

        // Zeroing ends the push, and the next Update restores input-driven velocity.
        rb.velocity = Vector2.zero;

        yield return null;

    }

    void AddForce(Vector2 dir)
    {
        StartCoroutine(FakeAddForceMotion(dir));
    }
}
