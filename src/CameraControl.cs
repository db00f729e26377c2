/*
 * Drives the camera's field of view and placement. OnFovCurve parses a text command that picks a
 * curve mode and switches on field-of-view updates, which then run once per physics step. PingPong
 * plays fovAnimCurve scaled by fovEvaluateAngle on top of the field of view captured in Start,
 * then restores it and switches itself off. FadeIn and FadeOut move fovLerpValue by fovDeltaAngle
 * per second. OnAttachParent finds a camera node in a given object, moves the main camera under it
 * and aims through OnCameraTarget.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    public bool aim = true;
    
    // Camera Controller...
    private float fovOrgValue = 50;
    /// <summary>
    /// Offset added to the base field of view by the fade modes; it changes by fovDeltaAngle
    /// degrees per second.
    /// </summary>
    private float fovLerpValue = 0.0f;
    private float fovDeltaAngle = 400f;
    /// <summary>
    /// Set by OnFovCurve; PingPong clears it when its time runs out.
    /// </summary>
    private bool useFieldOfView = false;
    private FovCurve fovCurve = FovCurve.PingPong;

    private enum FovCurve
    {
        PingPong = 0,
        FadeIn,
        FadeOut,
    }
    
    public Transform orgTarget;
    public Transform orgParent;

    public Transform hitCam;
    public Transform hitTarget;
    
    public Transform target;
    
    private Camera cameraComponet;

    // Fov could be evaluate with AnimCurve...
    private float fovEvaluateTime = 0;
    public float fovEvaluateEndTime = 1;
    public float fovEvaluateAngle = 5;
    public AnimationCurve fovAnimCurve;
    
    // Use this for initialization
    void Start ()
    {
        cameraComponet = GetComponent<Camera>();
        // Base field of view that every mode adds to or restores, so Start must run before any
        // curve plays.
        fovOrgValue = cameraComponet.fieldOfView;
    }

    // Update is called once per frame
    void Update ()
    {
    }

    void FixedUpdate()
    {
        if (useFieldOfView)
        {
            UpdateFieldOfView();
        }
    }

    void UpdateFieldOfView()
    {
        if (fovCurve == FovCurve.PingPong)
        {
            // In FixedUpdate, Time.deltaTime returns the fixed step, so curve time advances once
            // per physics step.
            fovEvaluateTime += Time.deltaTime;
            if (fovEvaluateTime < fovEvaluateEndTime)
            {
                // Example: with an angle of 5 and a curve value of 0.5, a base of 50 gives a field
                // of view of 52.5.
                float fovAngle = fovEvaluateAngle * fovAnimCurve.Evaluate(fovEvaluateTime);
                cameraComponet.fieldOfView = fovOrgValue + fovAngle;
            }
            else
            {
                // Resetting the time lets the next PingPong command replay the curve from its
                // start.
                useFieldOfView = false;
                fovEvaluateTime = 0;
                cameraComponet.fieldOfView = fovOrgValue;
            }
            
        }
        else if (fovCurve == FovCurve.FadeIn)
        {
            fovLerpValue -= (Time.deltaTime * fovDeltaAngle);
            fovLerpValue = Mathf.Max(fovLerpValue, 40);
            cameraComponet.fieldOfView = fovOrgValue + fovLerpValue;
        }
        else if (fovCurve == FovCurve.FadeOut)
        {
            fovLerpValue += (Time.deltaTime * fovDeltaAngle);
            fovLerpValue = Mathf.Min(fovLerpValue, fovOrgValue);
            cameraComponet.fieldOfView = fovOrgValue;
        }
    }

    void OnCameraTarget(Transform targetNode)
    {
        target = targetNode;

        if (target != null)
        {
            // This object's local pose is cleared before aiming, so LookAt starts from the parent
            // node's origin.
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;

            if (cameraComponet != null)
            {
                cameraComponet.transform.LookAt(target);
            }
        }
    }
    
    void OnFovCurve(string param)
    {
        if (string.IsNullOrEmpty(param))
        {
            return;
        }

        // Expected form is "Mode" or "Mode,rate", for example "FadeIn,200" for FadeIn at 200
        // degrees per second.
        string[] curParams = param.Split(new char[] { ',' });
        if (curParams.Length == 0)
        {
            return;
        }

        useFieldOfView = true;
        // Matching ignores case; System.Enum.Parse throws on a name that is not a FovCurve member.
        fovCurve = (FovCurve)System.Enum.Parse(typeof(FovCurve), curParams[0], true);
        if(curParams.Length > 1)
        {
            // float.TryParse writes 0 into the rate when the second field is not a number.
            float.TryParse(curParams[1], out fovDeltaAngle);
        }
    }

    public void OnAttachParent(CyvaNor.Declarations.ClassDefine.CameraData camData)
    {
        if (camData.parent == null)
        {
            return;
        }
        
        // Only a child named "act_camera_node" under the given parent is accepted as the mount
        // point.
        Transform targetNode = CyvaNor.Helper.ObjectUtil.FindChildObject(camData.parent, "act_camera_node");
        if (targetNode == null)
        {
            return;
        }

        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;

        Camera.main.transform.parent = targetNode;
        // The offset and the 180-degree turn are written after OnCameraTarget has cleared this
        // object's local pose and aimed it.
        OnCameraTarget(targetNode);
        Camera.main.transform.localPosition = camData.offset;
        Camera.main.transform.localRotation = Quaternion.Euler(0, 180, 0);
    }
}
