/*
 * Each frame while a target is set, mouse movement turns both the camera and the target to the
 * same yaw and pitch. The camera is then placed behind and above the target at that rotation.
 */
using UnityEngine;

public class CameraSimpleScript : MonoBehaviour
{
    public GameObject target;
    public int distance = 10;
    public float xSpeed = 250.0f;
    public float ySpeed = 120.0f;
    
    private float _rx;
    private float _ry;
    
    public virtual void Start()
    {
    }
    
    public virtual void Update()
    {
        if (target != null)
        {
            // The axis value times speed times 0.02 gives degrees. For example, a Mouse X of 1
            // with xSpeed 250 adds 5 degrees of yaw in that frame.
            _rx = (_rx + ((Input.GetAxis("Mouse X") * xSpeed) * 0.02f));
            _ry = (_ry - ((Input.GetAxis("Mouse Y") * ySpeed) * 0.02f));
            transform.rotation = Quaternion.Euler(_ry, _rx, 0);
            target.transform.rotation = Quaternion.Euler(_ry, _rx, 0);
            transform.position = ((transform.rotation * new Vector3(0, 2.0f, -distance)) + target.transform.position);
        }
    }
}
