/*
 * Mutes this object's audio whenever any hashTrilhas value equals boxed int 1; Start leaves the
 * table empty.
 */
using UnityEngine;
using System.Collections;

public class somAmbiente : MonoBehaviour {
	public Hashtable hashTrilhas;	
	public void Start () {
		hashTrilhas = new Hashtable();
	}
	
	public void Update () {
		if(hashTrilhas.ContainsValue(1))
			audio.mute = true;
		else
			audio.mute = false;
	}
}
