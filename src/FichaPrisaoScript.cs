/*
 * Billboard marker that faces the camera and, the first time the player comes within 8 units,
 * reports its myID through collisionCall; clearing running freezes both.
 */
using UnityEngine;
using Boo.Lang;

public class FichaPrisaoScript : MonoBehaviour {
	public GameObject connection;
	public Light myLight;
	public bool running = true;
	public System.Delegate collisionCall;
	public int myID;
	
	private GameObject _thePlayer;
	private float _distance;
	private bool _onCollision;
	
	public void Start () {
		
	}
	
	public void Update () {
		if(running)
		{
			transform.LookAt(connection.GetComponent<ConnectionScript>().theCamera.transform.position,-Vector3.down);
			if(_thePlayer == null)
				_thePlayer = connection.GetComponent<ConnectionScript>().thePlayer;
			else
			{
				_distance = Vector3.Distance(transform.position,_thePlayer.transform.position);
				if(_distance < 8 && !_onCollision)
				{
					if(collisionCall != null)
						collisionCall.DynamicInvoke(new object[] { myID });
					// Never cleared here, so this fires at most once, even with no delegate.
					_onCollision = true;
				} 
			}
		}
	}
	
	public void setLightColor(Color c){
		myLight.color = c;
	}
	
}
