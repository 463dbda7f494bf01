/*
 * Eases a value from start to end over a duration; each Update call advances one frame's time
 * unless enemies are paused.
 */
using UnityEngine;

//control the easing types of an object

public class SmoothStep
{
    private float current = 0;
    private float total = 0;
    private float duration = 0;
    private float timePos = 0;

    public void StartSmoothStep(float s, float e, float t)
    {
        timePos = 0;
        current = s;
        total = e;
        duration = t;
    }

    public float Update()
    {
        if (PauseManager.IsPaused(PauseManager.EntityMask.Enemy))
            return Mathf.SmoothStep(current, total, timePos / duration);

        timePos += Time.deltaTime;

        // E.g. 0 to 10 over 2 s gives 5 after 1 s; Mathf.SmoothStep clamps perc, so past the
        // duration it holds at the end.
        float perc = timePos / duration;
        return Mathf.SmoothStep(current, total, perc);
    }
}
