using UnityEngine;

/// <summary>
/// Moves a value to a target over a time, by a curve; the value is read each frame with GetValue.
/// </summary>
public class Interpolator
{
    public enum CurveType
    {
        Linear,
        SmoothArrival
    }

    private CurveType curveType;
    private float value, startValue, targetValue;
    private float startTime, duration;
    private bool moving;

    public Interpolator(float _value, CurveType _curveType)
    {
        value = _value;
        curveType = _curveType;
    }

    public bool IsMoving()
    {
        return moving;
    }

    public void SetValue(float _value)
    {
        value = _value;
    }

    public void Stop()
    {
        GetValue();
        moving = false;
    }

    public void MoveTo(float target, float time)
    {
        startValue = value;
        targetValue = target;
        startTime = Time.time;
        duration = time;
        moving = true;
    }

    /// <summary>
    /// While moving, the value along the curve at this time; the move ends once the target is reached.
    /// </summary>
    public float GetValue()
    {
        if (!moving)
        {
            return value;
        }

        float t = duration <= 0 ? 1 : Mathf.Clamp01((Time.time - startTime) / duration);
        if (curveType == CurveType.SmoothArrival)
        {
            t = 1 - (1 - t) * (1 - t);
        }

        value = Mathf.LerpUnclamped(startValue, targetValue, t);
        if (t >= 1)
        {
            value = targetValue;
            moving = false;
        }

        return value;
    }
}
