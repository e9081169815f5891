using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The drag timer: the chain's multiplier and a countdown of whole seconds. Each frame of the last
/// half warns; at zero it stops and calls the time-up callback once.
/// </summary>
public class TimerObject : MonoBehaviour
{
    public Text txtRatio;
    public Text txtTimer;

    private Action onTimeUp;
    private Action onWarning;
    private float seconds;
    private float timeLeft;

    public void ShowRatio(int count)
    {
        txtRatio.text = "x" + count;
    }

    public void ShowTimer(Action onTimeUp, Action onWarning, float seconds)
    {
        this.onTimeUp = onTimeUp;
        this.onWarning = onWarning;
        this.seconds = seconds;
        timeLeft = seconds;
        txtTimer.text = seconds.ToString();
        gameObject.SetActive(true);
    }

    public void HideTimer()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        timeLeft -= Time.deltaTime;
        txtTimer.text = Math.Ceiling(timeLeft).ToString();
        if (timeLeft <= 0)
        {
            HideTimer();
            onTimeUp();
        }
        else if (timeLeft <= seconds / 2)
        {
            onWarning();
        }
    }
}
