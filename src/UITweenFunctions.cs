/*
 * Easing curves that map t from 0 to 1 onto values from beginning to beginning + change. Every
 * curve here returns exactly beginning at t = 0 and beginning + change at t = 1, and differs only
 * in its path between.
 */
using UnityEngine;

public class UILinearTweenFunction : UITweenFunction
{
    public float Value(float beginning, float change, float t)
    {
        return beginning + change * t;
    }
}

public class UIQuadraticEaseInTweenFunction : UITweenFunction
{
    public float Value(float beginning, float change, float t)
    {
        return change * t * t + beginning;
    }
}

public class UIQuadraticEaseOutTweenFunction : UITweenFunction
{
    public float Value(float beginning, float change, float t)
    {
        // With change 10 at t = 0.5 this yields 7.5, ahead of the linear 5.
        return -change * t * (t - 2F) + beginning;
    }
}

public class UIQuadraticEaseInOutTweenFunction : UITweenFunction
{
    public float Value(float beginning, float change, float t)
    {
        // Doubling t gives each half its own quadratic. With change 1, t = 0.25 yields 0.125 and t
        // = 0.75 yields 0.875.
        if ((t = t * 2F) < 1F)
        {
            return change * t * t * 0.5F + beginning;
        }
        return -change * ((t -= 1F) * (t - 2F) - 1F) * 0.5F + beginning;
    }
}

public class UIElasticEaseOutTweenFunction : UITweenFunction
{
    public float Value(float beginning, float change, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;
        // At t = 0.5 the polynomial equals 0.90625.
        return change * (33f * t2 * t3 - 106f * t2 * t2 + 126f * t3 - 67f * t2 + 15f * t) + beginning;
    }
}

public class UIBackInTweenFunction : UITweenFunction
{
    public float Value(float beginning, float change, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;
        // Dips below beginning before rising; at t = 0.5 the factor is -0.25.
        return change * (4f * t3 - 3f * t2) + beginning;
    }
}

public class UIOutBackTweenFunction : UITweenFunction
{
    public float Value(float beginning, float change, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;
        // Overshoots the target and then settles; at t = 0.5 the factor is 1.25.
        return change * (4f * t3 - 9f * t2 + 6f * t) + beginning;
    }
}
