/*
 * Singleton holding both running totals; each add updates a total and pushes it to the matching
 * presenter's text. Totals are floats because combo factors scale item scores.
 */
using UnityEngine;

public class ScoreHandler : MonoBehaviour
{
    public static ScoreHandler Instance;

    [SerializeField]
    public float p1Score;

    [SerializeField]
    public float p2Score;

    [SerializeField]
    private UIScorePresenter scorePresenterP1;

    [SerializeField]
    private UIScorePresenter scorePresenterP2; 

    private void Awake()
    {
        Instance = this;
    }

    public void AddScoreP1(float score)
    {
        p1Score += score;
        scorePresenterP1.UpdateTextP1(p1Score);
    }

    public void AddScoreP2(float score)
    {
        p2Score += score;
        scorePresenterP2.UpdateTextP2(p2Score);
    }

}
