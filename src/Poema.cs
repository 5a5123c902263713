using UnityEngine;


[System.Serializable]
public class Poema : MonoBehaviour {
	public bool ativo;
	
	public void Start () {
	
	}
	
	// Update is called once per frame
	public void Update () {
		
		// The renderer follows ativo every frame, so changing ativo takes effect on the next
		// frame.
		if(ativo) transform.renderer.enabled = true;
		else transform.renderer.enabled = false;
	}
}
