/*
 * Switches the player from walking controls to flight control when it comes near this object, and
 * back again after a time limit.
 */
using UnityEngine;
using System;

[Serializable]
public class habilitaVoo : MonoBehaviour {
	private float _dist;
	public int distanciaDisparo = 7;
	private float Timer;
	public float maxTime = 180.0f;
	public bool voando = false;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		if (GameObject.FindWithTag("Player") != null)
		{
			_dist = Vector3.Distance(this.transform.position, GameObject.FindWithTag("Player").transform.position);
			// While the player stays within distanciaDisparo, Timer is reset every frame, so the
			// countdown only advances once the player leaves range.
			if (_dist < distanciaDisparo)
			{
				(GameObject.FindWithTag("Player").GetComponent(typeof(CharacterMotor)) as CharacterMotor).enabled = false;
				(GameObject.FindWithTag("Player").GetComponent(typeof(FPSInputController)) as FPSInputController).enabled = false;
				(GameObject.FindWithTag("Player").GetComponent(typeof(playerMov)) as playerMov).enabled = true;
				voando = true;
				Timer = 0;
			}
			if (voando)
			{
				Timer = Timer + Time.deltaTime;
			}
			// With maxTime at 180, walking controls return about 180 seconds after the player was
			// last in range.
			if (Timer >= maxTime)
			{
				Timer = 0;
				voando = false;
				(GameObject.FindWithTag("Player").GetComponent(typeof(CharacterMotor)) as CharacterMotor).enabled = true;
				(GameObject.FindWithTag("Player").GetComponent(typeof(FPSInputController)) as FPSInputController).enabled = true;
				(GameObject.FindWithTag("Player").GetComponent(typeof(playerMov)) as playerMov).enabled = false;
			}
		}
	}
}
