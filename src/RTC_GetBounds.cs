/*
 * Returns the center of the combined bounds of an object's child renderers, ignoring trail and
 * particle renderers.
 */
using UnityEngine;

public class RTC_GetBounds : MonoBehaviour {

    // Get center of the all renderers in child.
    public static Vector3 GetBoundsCenter(Transform obj)
    {
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
        Bounds bounds = new Bounds();
        bool isFirst = false;

        foreach (Renderer r in renderers)
        {
            if (r as TrailRenderer || r as ParticleSystemRenderer)
                continue;

            // The first renderer seeds the bounds so the default zero box is never merged in; with
            // none eligible the result is the origin.
            if (!isFirst)
            {
                isFirst = true;
                bounds = r.bounds;
            }
            else
                bounds.Encapsulate(r.bounds);
        };

        return bounds.center;
    }

}
