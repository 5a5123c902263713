/*
 * Whatever enters the trigger loses CharacterMotor control, ContentSplashScript.forgetMe runs, and
 * five seconds later the current level reloads.
 */
using UnityEngine;
using System.Collections;

public class WaterCollision : MonoBehaviour {
	
	public GameObject thePlayer;
	public GameObject guiholder;	
		
	public IEnumerator OnTriggerEnter(Collider other){
		
		other.GetComponent<CharacterMotor>().canControl = false;
		
		guiholder.GetComponent<ContentSplashScript>().forgetMe();
		
		yield return new WaitForSeconds(5);
		Application.LoadLevel(Application.loadedLevelName);
	}
	
}
