/*
 * Shows a panel on right mouse click and, while the panel is shown, freezes the local player's
 * look, motion and memory display. Start looks for the spawned network manager and, once it
 * reports a non-negative ID, finds the player object named by that ID and caches the player's
 * components. Update calls Start again every frame until that succeeds. After that, each right
 * click flips _shown. OnGUI draws two buttons only while _shown is true: one restores control and
 * the other quits the application.
 */
using System;
[Serializable]
public class AboutLayerScript : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject background;
	public MouseLook mouselook;
	public MouseLook cmouselook;
	public CharacterMotor cmotor;
	public FPSInputController inputController;
	public GerenciadorMemoria memoria;
	public UnityEngine.CharacterController ccontroller;
	public bool canShow = false;
	private bool _shown = false;
	private UnityEngine.GameObject netManager;
	private bool gotNetMan = false;
	public virtual void Start()
	{
		// Start switches the player's controls off while _shown stays false. So the first right
		// click shows the panel, and only the second right click, or the first button, gives
		// control back.
		background.SetActive(false);
		gotNetMan = false;
		netManager = UnityEngine.GameObject.Find("NetworkManager(Clone)");
		if (netManager != null)
		{
			// A negative myID means there is no local player yet, so gotNetMan stays false and
			// Update retries.
			int id = ((NetworkManager)netManager.GetComponent(typeof(NetworkManager))).myID;
			if (id >= 0)
			{
				gotNetMan = true;
				// The player object is named by its numeric ID, so ID 3 finds the object named
				// "3". One MouseLook comes from the player's second child and the other from the
				// player itself.
				UnityEngine.GameObject player = UnityEngine.GameObject.Find(id.ToString());
				mouselook = (MouseLook)player.transform.GetChild(1).GetComponent(typeof(MouseLook));
				cmouselook = (MouseLook)player.GetComponent(typeof(MouseLook));
				cmotor = (CharacterMotor)player.GetComponent(typeof(CharacterMotor));
				inputController = (FPSInputController)player.GetComponent(typeof(FPSInputController));
				memoria = (GerenciadorMemoria)player.GetComponent(typeof(GerenciadorMemoria));
				ccontroller = (UnityEngine.CharacterController)player.GetComponent(typeof(UnityEngine.CharacterController));
				mouselook.enabled = false;
				cmouselook.enabled = false;
				cmotor.canControl = false;
				// inputController.canControl is set to true in every branch of this class; only
				// the other components are toggled.
				inputController.canControl = true;
				memoria.canShow = false;
				ccontroller.enabled = false;
			}
		}
	}
	public virtual void Update()
	{
		if (!gotNetMan)
		{
			Start();
		}
		else if (canShow && UnityEngine.Input.GetMouseButtonDown(1))
		{
			if (_shown)
			{
				_shown = false;
				background.SetActive(false);
				mouselook.enabled = true;
				cmouselook.enabled = true;
				cmotor.canControl = true;
				inputController.canControl = true;
				memoria.canShow = true;
				ccontroller.enabled = true;
			}
			else
			{
				_shown = true;
				background.SetActive(true);
				mouselook.enabled = false;
				cmouselook.enabled = false;
				cmotor.canControl = false;
				inputController.canControl = true;
				memoria.canShow = false;
				ccontroller.enabled = false;
			}
		}
	}
	public virtual void OnGUI()
	{
		if (_shown)
		{
			// The area is anchored 140 pixels from the right edge. On a 1920-pixel-wide screen,
			// the 120x150 area starts at x=1780, y=130.
			UnityEngine.GUILayout.BeginArea(new UnityEngine.Rect(UnityEngine.Screen.width - 140, 130, 120, 150));
			if (UnityEngine.GUILayout.Button("VOLTAR"))
			{
				// This is the same restore as the right-click hide branch in Update.
				background.SetActive(false);
				mouselook.enabled = true;
				cmouselook.enabled = true;
				cmotor.canControl = true;
				inputController.canControl = true;
				memoria.canShow = true;
				ccontroller.enabled = true;
				_shown = false;
			}
			UnityEngine.GUILayout.Space(5);
			if (UnityEngine.GUILayout.Button("SAIR"))
			{
				UnityEngine.Application.Quit();
			}
			UnityEngine.GUILayout.EndArea();
		}
	}
}
