using UnityEngine;

public class Player : MonoBehaviour {

	// Use this for initialization
	public void Start () {
	
	}
	
	// Update is called once per frame
	public void Update () {
		float movimientoH = Input.GetAxis("Horizontal");
		float movimientoV = Input.GetAxis("Vertical");
		// Moves in local space by the raw axis value each frame, so full input is one unit per
		// frame.
		transform.Translate(new Vector3(movimientoH, 0, movimientoV));
	}
}
