using UnityEngine;

/// <summary>
/// Spins this object about Y from horizontal touch drags; sub-threshold deltas (squared length 0.1
/// or less) are ignored as jitter.
/// </summary>
public class PanTouchControl : MonoBehaviour {
    
    public float degrees = 1f;

    void Update()
    {
        Vector3 deltaForce = InputManager.GetTouchDeltaPos();
        if (deltaForce.sqrMagnitude > 0.1f)
        {
            Vector3 charAngle = transform.eulerAngles;
            float panDir = Mathf.Sign(deltaForce.x) * -3.3f;
            // A drag across the full screen width turns 360 × 3.3 = 1188 degrees; only the
            // horizontal part of the drag turns it.
            charAngle.y += (Mathf.Abs(deltaForce.x) / Screen.width) * (360 * panDir);
        
            transform.eulerAngles = charAngle;
        }
    }
}
