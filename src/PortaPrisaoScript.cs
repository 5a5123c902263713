/*
 * Turns the door to face the camera each frame once one exists.
 */
using UnityEngine;

public class PortaPrisaoScript : MonoBehaviour {
	public ConnectionScript connection;
	
	public void Update () {
		if(connection.theCamera != null)
			transform.LookAt(connection.theCamera.transform.position,-Vector3.down);
	}
}
