/*
 * Switches global time between normal speed and a slowed scale. It shrinks the physics step by the
 * same factor, so physics keeps the same number of steps per unit of game time.
 */
using UnityEngine;

public class SlowMo : MonoBehaviour
{
    [Range(0f, 1f)]
    public float slowMoSpeed = 0.7f;
    float originalSpeed = 1f;
    float originalStep = 0.02f;
    float slowStep = 0.02f;

    void Awake()
    {
        originalStep = Time.fixedDeltaTime;
        // With the default 0.02 step and speed 0.7, slowStep is 0.014; it is computed once here,
        // so later changes to slowMoSpeed alter the time scale but not the step.
        slowStep = originalStep * slowMoSpeed;
    }

    public void SetSlowMotion(bool state)
    {
        if(state)
        {
            Time.timeScale = slowMoSpeed;
            Time.fixedDeltaTime = slowStep;
        } else
        {
            Time.timeScale = originalSpeed;
            Time.fixedDeltaTime = originalStep;
        }
    }
}
