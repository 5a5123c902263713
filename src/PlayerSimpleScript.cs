using UnityEngine;

public class PlayerSimpleScript : MonoBehaviour {
	
	// Update is called once per frame
	public void Update () {
		float movimientoH = Input.GetAxis("Horizontal");
		float movimientoV = Input.GetAxis("Vertical");
		// Same movement as Player: local space, one unit per frame at full input.
		transform.Translate(new Vector3(movimientoH, 0, movimientoV));
	}
}
