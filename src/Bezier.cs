using UnityEngine;

public static class Bezier
{
    //p0: starting point we're standing at
    //p1: initial throwing height vector
    //p2: falling height vector
    //p3: destination

    public static Vector3 CubicBezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
         // Cubic Bezier in Bernstein form: t from 0 to 1 runs p0 to p3, and values outside that
         // range extrapolate beyond the ends.
         return Mathf.Pow(1 - t, 3) * p0 + 3 * Mathf.Pow(1 - t, 2) * t * p1 + 3 * (1 - t) * Mathf.Pow(t, 2) * p2 + Mathf.Pow(t, 3) * p3;
    }
}
