/*
 * Turns charObject as the pointer drags and zooms the camera with the scroll wheel, moving the
 * field of view smoothly toward a target clamped between minPinchValue and maxPinchValue.
 */
using UnityEngine;

public class TrackBallControl : MonoBehaviour {
    
    private bool mouseDrag = false;
    
    public float dragSpeed = 10;

    // For Rotation...
    public Transform charObject;
    
    public float angleSpeed = 10;
    
    private float angleDir = 1;
    
    // For Camera zoomInOuts...
    private float fieldOfView;
    
    public float minPinchValue = 10;
    
    public float maxPinchValue = 50;
        
    public float pinchZoomSpeed = 25;

    void Start()
    {
        angleDir = 1;
        fieldOfView = camera.fieldOfView;
    }

    void Update()
    {   
        // Roll the Camera Object angle...
        if(charObject != null)
        {
            Vector3 deltaForce = InputManager.GetTouchDeltaPos();
            Vector3 charAngle = charObject.eulerAngles;
            if (deltaForce.sqrMagnitude > 0.1f)
            {
                // The full drag length sets the turn and the horizontal sign sets its direction; a
                // drag of a tenth of the screen width turns 0.1 × 360 × 2.75 = 99 degrees.
                angleDir = Mathf.Sign(deltaForce.x) * -2.75f;
                charAngle.y += (deltaForce.magnitude / Screen.width) * (360 * angleDir);
            }

            charObject.eulerAngles = charAngle;
        }

        float wheel = InputManager.GetWheelScroll();
        if(wheel != 0)
        {
            // With the defaults, each wheel unit moves the target by 2.5 degrees.
            fieldOfView += wheel * (pinchZoomSpeed * 0.1f);
            fieldOfView = Mathf.Clamp(fieldOfView, minPinchValue, maxPinchValue);
        }

        // Covers 10% of the remaining gap each frame, so the zoom eases in.
        camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, fieldOfView, 0.1f);
    }
}
