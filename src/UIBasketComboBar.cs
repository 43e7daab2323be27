/*
 * Scores drops and runs the combo. A correct drop raises the multiplier level, capped at the last
 * entry, refills the bar and restarts its countdown. A wrong drop resets to level zero and scores
 * with negMultiplier. The countdown drains the bar over the level's duration and resets the combo
 * when it runs out. Player1 and Player2 score to the first total and MPlayer1 and MPlayer2 to the
 * second. The bar fill is set through the comboBar field rather than directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBasketComboBar : MonoBehaviour
{
    [Header("Combo Items")]
    [SerializeField]
    Multiplier[] multipliers;

    [SerializeField]
    float negMultiplier;

    bool notInCombo;

    public int actualMultiplier = 0;

    [SerializeField]
    private UIBasketComboBar comboBar;

    [SerializeField]
    private Text comboText;

    [SerializeField]
    private Image image;

    [SerializeField]
    private Image background;


    void Update()
    {       

        // The bar hides once it is nearly empty, and SetImageFillAmount shows it again.
        if (image.fillAmount <= 0.05f)
        {
            image.enabled = false;
            background.enabled = false;
        }

        // Shows the current level's factor, for example "2x". The multipliers array needs at least
        // one entry.
        comboText.text = multipliers[actualMultiplier].multiplier.ToString() + "x";
    }

    public void AddScore(bool correctType, float score, PlayerInput player)
    {
        if (!correctType)
        {
            ResetMultiplier();

            if (player == PlayerInput.Player1 || player == PlayerInput.Player2)
            {
                ScoreHandler.Instance.AddScoreP1(score * negMultiplier);
            }
            else if (player == PlayerInput.MPlayer1 || player == PlayerInput.MPlayer2)
            {
                ScoreHandler.Instance.AddScoreP2(score * negMultiplier);
            }            
        }
        else
        {
            // The level rises before scoring, so the first correct drop already uses level one.
            // Example: factors 1, 1.5 and 2 with a score of 1 give 1.5 on the first correct drop.
            IncreaseMultiplier();

            if (player == PlayerInput.Player1 || player == PlayerInput.Player2)
            {
                ScoreHandler.Instance.AddScoreP1(score * multipliers[actualMultiplier].multiplier);
            }
            else if (player == PlayerInput.MPlayer1 || player == PlayerInput.MPlayer2)
            {
                ScoreHandler.Instance.AddScoreP2(score * multipliers[actualMultiplier].multiplier);
            }            
        }
    }

    void IncreaseMultiplier()
    {
        // Stopping the running countdown first leaves only one timer draining the bar.
        StopAllCoroutines();

        AudioHandler.Instance.PlayComboUp();

        comboBar.SetImageFillAmount(1f);
        actualMultiplier++;
        // Caps the level. Example: with three entries, the level stays at 2 however many correct
        // drops follow.
        actualMultiplier = Mathf.Min(actualMultiplier, multipliers.Length - 1);
        StartCoroutine(DecreaseComboTimer());
    }

    public void ResetMultiplier()
    {
        AudioHandler.Instance.PlayLosingPoints();

        // This reset runs on a wrong drop, when the countdown expires and on a fumble from Pickup,
        // and each of them plays the losing sound.
        StopAllCoroutines();
        comboBar.SetImageFillAmount(0f);
        actualMultiplier = 0;
        notInCombo = true;
    }

    IEnumerator DecreaseComboTimer()
    {
        // The duration comes from the level just reached, so each level can give a different
        // amount of time.
        float startTime = multipliers[actualMultiplier].duration;

        // Example: a 4 s duration at 60 fps lowers the fill from 1 by about 0.004 a frame, over
        // about 240 frames, and then resets the combo.
        for(float x = startTime; x >= 0; x -= Time.deltaTime)
        {
            float fillAmount = x / startTime;
            comboBar.SetImageFillAmount(fillAmount);
            yield return new WaitForEndOfFrame();
        }

        ResetMultiplier();
    }

    /// <summary>
    /// Shows both images before filling, which undoes the auto-hide in Update.
    /// </summary>
    public void SetImageFillAmount(float amount)
    {
        image.enabled = true;
        background.enabled = true;
        image.fillAmount = amount;
    }

}
