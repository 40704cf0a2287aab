/*
 * Draws a debug picture of a sphere cast in the Scene view. A red six-spoke star of the given
 * radius marks the ray origin, another marks the point distance ahead, and a green line joins
 * them. The axes come from callingObject's forward, right and up, not from ray.direction, so the
 * picture matches the cast only when the ray points along the object's forward.
 */
using UnityEngine;

public class DebugDraw {
    public static void DrawSphere(Transform callingObject, Ray ray, float radius, float distance, float duration = 0.0f)
    {
        var color = Color.red;
        Debug.DrawLine(ray.origin, ray.origin + callingObject.forward * radius, color, duration);
        Debug.DrawLine(ray.origin, ray.origin - callingObject.forward * radius, color, duration);
        Debug.DrawLine(ray.origin, ray.origin + callingObject.right * radius, color, duration);
        Debug.DrawLine(ray.origin, ray.origin - callingObject.right * radius, color, duration);
        Debug.DrawLine(ray.origin, ray.origin + callingObject.up * radius, color, duration);
        Debug.DrawLine(ray.origin, ray.origin - callingObject.up * radius, color, duration);

        // The green segment covers the gap between the two stars. With radius 0.5 and distance 3,
        // it runs from 0.5 to 2.5 along forward.
        Debug.DrawLine(ray.origin + radius * callingObject.forward, ray.origin + callingObject.forward * (distance - radius), Color.green, duration);

        var target = ray.origin + callingObject.forward * distance;
        Debug.DrawLine(target, target + callingObject.forward * radius, color, duration);
        Debug.DrawLine(target, target - callingObject.forward * radius, color, duration);
        Debug.DrawLine(target, target + callingObject.right * radius, color, duration);
        Debug.DrawLine(target, target - callingObject.right * radius, color, duration);
        Debug.DrawLine(target, target + callingObject.up * radius, color, duration);
        Debug.DrawLine(target, target - callingObject.up * radius, color, duration);
    }
}
