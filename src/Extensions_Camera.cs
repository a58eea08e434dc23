using UnityEngine;
/// <summary>
/// Casts a ray from the camera along its forward axis with the default layer mask. If nothing is
/// hit within the distance, it falls back to the screen centre at that depth.
/// </summary>
public static class Extensions_Camera {

    //(VERY HELPFUL)
    //Get the point you're aiming at using your camera
    //Plus: can modify distance
    public static Vector3 GetFocusedPoint(this Camera c, float maxFocusedDistance = 1000) {
        RaycastHit hit;
        Ray ray = new Ray(c.transform.position, c.transform.forward);
        Physics.Raycast(ray, out hit, maxFocusedDistance);

        // An unhit RaycastHit keeps its default value, so a null transform means no hit.
        if (hit.transform != null) {
            return hit.point;
        } else {
            return c.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, maxFocusedDistance));
        }
    }

}
