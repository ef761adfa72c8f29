/*
 * Clears a trail's existing segments by setting its time to zero for one frame and then restoring
 * it. The caller's MonoBehaviour runs the coroutine.
 */
using System.Collections;
using UnityEngine;

public static class TrailRendererX {

    public static void Reset(this TrailRenderer trail, MonoBehaviour instance) {
        instance.StartCoroutine(ResetTrail(trail));
    }
    
    private static IEnumerator ResetTrail(TrailRenderer trail) {
        float trailTime = trail.time;
        trail.time = 0;
        yield return 0;
        trail.time = trailTime;
    }
}
