/*
 * A serializable min/max pair that gives a random float between its bounds and tests whether a
 * value lies strictly inside them.
 */
using UnityEngine;

[System.Serializable]
public class RangeFloat
{
    public float min;
    public float max;

    public float GetRandom()
    {
        return Random.Range(min, max);
    }

    public RangeFloat(float min, float max)
    {
        this.min = min;
        this.max = max;
    }

    public bool Includes(float value)
    {
        // Both bounds are exclusive: with min 1 and max 5, both Includes(1) and Includes(5) return
        // false.
        if (value > min && value < max)
        {
            return true;
        } 
        return false;
    }
}
