/*
 * Orbits the object around a target under mouse control, at a fixed distance, with the pitch
 * limited to yMinLimit through yMaxLimit. moveuCamera is true on any frame where either angle
 * changed.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit")]
public class MouseOrbit : MonoBehaviour
{
    public Transform target;
    public float distance = 10.0f;
    public float xSpeed = 250.0f;
    public float ySpeed = 120.0f;
    public int yMinLimit = -20;
    public int yMaxLimit = 80;
    
    private float x;
    private float y;
    private float xOld;
    private float yOld;
    public bool moveuCamera = false;
    
    public virtual void Start()
    {
        moveuCamera = false;
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;
        if (rigidbody != null) rigidbody.freezeRotation = true;
    }
    
    public virtual void LateUpdate()
    {
        if (target != null)
        {
            x = (x + ((Input.GetAxis("Mouse X") * xSpeed) * 0.02f));
            y = (y - ((Input.GetAxis("Mouse Y") * ySpeed) * 0.02f));
            if ((xOld != x))
            {
                moveuCamera = true;
                xOld = x;
            }
            else
            {
                moveuCamera = false;
            }
            // A turn on either axis counts, so a move of x alone is not undone here.
            if ((yOld != y) || moveuCamera)
            {
                moveuCamera = true;
                yOld = y;
            }
            else
            {
                moveuCamera = false;
            }
            // yOld keeps the value from before clamping, so pushing past a limit flags a move on
            // the first frame only.
            y = ClampAngle(y, yMinLimit, yMaxLimit);
            Quaternion rotation = Quaternion.Euler(y, x, 0);
            Vector3 position = (((rotation * new Vector3(0.0f, 0.0f, -distance)) + target.position));
            transform.rotation = rotation;
            transform.position = position;
        }
    }
    
    /// <summary>
    /// Wraps by a single 360-degree step, then clamps. For example, -370 becomes -10, which lies
    /// within -20 to 80 and is returned unchanged.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if ((angle < -360)) angle = (angle + 360);
        if ((angle > 360)) angle = (angle - 360);
        return Mathf.Clamp(angle, min, max);
    }
}
