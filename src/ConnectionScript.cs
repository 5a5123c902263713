/*
 * Finds the local player and its camera through the spawned network manager. Until a manager
 * reports an ID of zero or more, Update reruns Start every frame, and the player and camera set in
 * the inspector stay in use.
 */
using System;
using UnityEngine;

[Serializable]
public class ConnectionScript : MonoBehaviour
{
	public Camera mainCamera;
	public GameObject player;
	public int distanciaColisao = 2;
	public int myID = -1;
	
	bool gotNetMan = false;
	GameObject netManager;
	
	public virtual string mode
	{
		get { return "alone"; }
	}
	
	public virtual GameObject thePlayer 
	{
		get { return player; }
	}
	
	public virtual Camera theCamera
	{
		get { return mainCamera; }
	}
	
	public virtual void  Start () 
	{	
		gotNetMan = false;
		
		netManager = GameObject.Find("NetworkManager(Clone)");
	
		if(netManager!=null)
		{
			myID = netManager.GetComponent<NetworkManager>().myID;
			
			if(myID>=0)
			{				
				gotNetMan = true;
				
				player = GameObject.Find(myID.ToString());
				// Takes the camera from the player's second child, so the player object found by
				// the ID name needs a Camera on child index 1.
				mainCamera = player.transform.GetChild(1).GetComponent<Camera>();	
			}
		}
	}
	
	public virtual void  Update () 
	{		
		if(gotNetMan == false)
		{
			Start();
		}
	}
	
	public virtual void  setPlayerLight (string p1, int p2, int p3) 
	{
	}
}
