/*
 * Counts maxTime down by scaled frame time and shows it rounded. Once the count reaches zero, it
 * invokes onTimeEnd on every frame, not just once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    [SerializeField]
    private Text timerText;

    [SerializeField]
    float maxTime = 120f;

    [SerializeField]
    private UnityEvent onTimeEnd;

    
    void Update()
    {
        maxTime -= Time.deltaTime;

        timerText.text = Mathf.RoundToInt(maxTime).ToString();

        if(maxTime <= 0f)
        {          
            onTimeEnd.Invoke();
        }
    }
}
