/*
 * Writes a score into one of two text fields. ScoreHandler calls the P1 method on one presenter
 * and the P2 method on another, so each call touches only the matching field.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScorePresenter : MonoBehaviour
{
    [SerializeField]
    private Text scoreTextP1;

    [SerializeField]
    private Text scoreTextP2;

    public void UpdateTextP1(float _score)
    {
        scoreTextP1.text = _score.ToString();
    }

    public void UpdateTextP2(float _score)
    {
        scoreTextP2.text = _score.ToString();
    }
}
