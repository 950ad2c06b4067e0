/*
 * Drains an Image's fillAmount from 1 toward 0 in FixedUpdate and flags itself finished once the
 * value goes below 0. OnEnable restarts it at full. With the default rate of 50, each physics step
 * removes 0.05, so the fill empties after about 20 steps.
 */
using System;
using TapTapShoot;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class TimerDrop : MonoBehaviour {
    private bool IsFinished;

    public float rate = 50f;
    private float location = 1f;

    private void OnEnable()
    {
	location = 1;
	IsFinished = false;
	GetComponent<Image>().fillAmount = 1;
    }

    public float getLocation(){
	return location;
    }

    public bool isFinished(){
	return IsFinished;
    }

    private void FixedUpdate()
    {
        if (location >= 0)
        {
            // The fill is set before the decrease, so the last value written is never negative.
            GetComponent<Image>().fillAmount = location;
            location -= rate * 0.001f;
        }
        else if(!IsFinished)
        {
            IsFinished = true;
        }
    }

    public void setParameters(float rate, float start_good_time, float end_good_time, bool locked)
    {
        this.rate = rate;
    }
}
