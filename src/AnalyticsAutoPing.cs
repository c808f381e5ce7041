using UnityEngine;

/// This script will call Analytics.gua.sendEventHit() at specific intervals throughout the scene running.
public class AnalyticsAutoPing : MonoBehaviour
{
    // How often to ping analytics.
    public float pingInterval = 5f;

    private float timePassed;

    private void Update()
    {
        timePassed += Time.deltaTime;

        if (timePassed > pingInterval)
        {
            // Zeroing drops the overshoot, so gaps run slightly over pingInterval.
            timePassed = 0f;
            // With pingInterval 5 the label reads "autoHit_5s".
            Analytics.gua.sendEventHit("AutoPing", "autoHit_" + pingInterval + "s", null, -1);
        }
    }
}
