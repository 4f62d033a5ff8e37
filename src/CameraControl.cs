/*
 * Orbits the camera around a center point using the mouse movement since the last frame. The
 * middle button pans, the right button zooms and the left button rotates. The position is worked
 * out again every frame, distance units back along the current rotation.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    public Vector3 center = Vector3.zero;
    public float distance = 10f;
    public float scale = 1;

    public float distanceSpeed = 0.1f;
    public float rotationSpeed = 0.1f;
    Vector2 lastFrameMouse;

    void Update()
    {
        Vector2 delta = (Vector2)Input.mousePosition - lastFrameMouse;
        lastFrameMouse = Input.mousePosition;

        if (Input.GetMouseButton(2))//mouse wheel, pan
        {
            // Panning is scaled by distance, so the same mouse move pans further when zoomed out.
            center += transform.right * scale * delta.x * distance + transform.up * scale * delta.y * distance;
        }
        if (Input.GetMouseButton(1))//right mouse, zoom
        {
            // Zoom speeds up with distance: at 50 the factor is max(1, 5) = 5, and below 10 it
            // stays 1.
            distance += delta.x * distanceSpeed * Mathf.Max(1, 0.1f * distance);
        }
        if (Input.GetMouseButton(0))//left mouse, rotate
        {
            Quaternion r = transform.rotation;
            float ry = r.eulerAngles.y;
            float rx = r.eulerAngles.x;

            rx -= delta.y * rotationSpeed;
            ry += delta.x * rotationSpeed;

            // Pitch is floored at 0 after subtracting.
            rx = Mathf.Max(0, rx);
            Quaternion q = Quaternion.Euler(rx, ry, 0);
            transform.rotation = q;
        }
        transform.position = transform.rotation * Vector3.forward * -distance + center;
    }
}
