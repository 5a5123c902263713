/*
 * Holds the local player frozen behind a start screen until the game is started. Each frame it
 * retries until the network manager clone exists and has an ID. It then finds the player object
 * named by that ID and caches its look, motion, input, memory and controller components. It
 * disables looking, moving, the character controller and the memory and about overlays. startMe
 * restores them and hides the start screen, while forgetMe only shows the forgotten object.
 */
using System;
using UnityEngine;
[Serializable]
public class ContentSplashScript : MonoBehaviour
{
	public GameObject startScreen;
	public GameObject forgotten;
	public MouseLook mouselook;
	public MouseLook cmouselook;
	public CharacterMotor cmotor;
	public FPSInputController inputController;
	public GerenciadorMemoria memoria;
	public CharacterController ccontroller;
	public AboutLayerScript aboutLayer;
	GUIText _gui;
	GameObject netManager;
	/// <summary>
	/// Stays false until the player's components are cached, so Update keeps calling Start every
	/// frame until then.
	/// </summary>
	bool gotNetMan;
	public void Start()
	{
		gotNetMan = false;
		netManager = GameObject.Find("NetworkManager(Clone)");
		if (netManager != null)
		{
			var meuId = ((NetworkManager)netManager.GetComponent(typeof(NetworkManager))).myID;
			// myID stays -1 until the server assigns one, so the lookup waits for that.
			if (meuId >= 0)
			{
				gotNetMan = true;
				Debug.Log(meuId);
				// The player is found by its ID text because the spawned RPC renames each
				// character to its ID.
				GameObject player = GameObject.Find("" + meuId);
				mouselook = (MouseLook)player.transform.GetChild(1).GetComponent(typeof(MouseLook));
				cmouselook = (MouseLook)player.GetComponent(typeof(MouseLook));
				cmotor = (CharacterMotor)player.GetComponent(typeof(CharacterMotor));
				inputController = (FPSInputController)player.GetComponent(typeof(FPSInputController));
				memoria = (GerenciadorMemoria)player.GetComponent(typeof(GerenciadorMemoria));
				ccontroller = (CharacterController)player.GetComponent(typeof(CharacterController));
				startScreen.SetActive(true);
				forgotten.SetActive(false);
				mouselook.enabled = false;
				cmouselook.enabled = false;
				cmotor.canControl = false;
				inputController.canControl = true;
				memoria.canShow = false;
				ccontroller.enabled = false;
				aboutLayer.canShow = false;
			}
		}
	}
	public void Update()
	{
		if (!gotNetMan) Start();
	}
	public void startMe()
	{
		mouselook.enabled = true;
		cmouselook.enabled = true;
		cmotor.canControl = true;
		inputController.canControl = true;
		memoria.canShow = true;
		ccontroller.enabled = true;
		aboutLayer.canShow = true;
		startScreen.SetActive(false);
	}
	public void forgetMe()
	{
		forgotten.SetActive(true);
	}
}
