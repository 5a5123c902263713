/*
 * Scrolls the renderer's main texture sideways by bgSpeed per second, setting the offset back to 0
 * once it passes 1 or -1.
 */
using System;
using UnityEngine;
using UnityScript;

[Serializable]
public class anima : MonoBehaviour
{
	//PARAMETROS GRAF
	public float bgSpeed = 0.001f;
	Vector2 offset;
	public virtual void  Start () 
	{
		offset=new Vector2(0,0);
	}
	
	public virtual void  Update () 
	{
		offset.x += bgSpeed *  Time.deltaTime;
		
		if(offset.x>1)offset.x=0;
		if(offset.x<-1)offset.x=0;
		
		SetSpriteAnimation();
	}

	public virtual void  SetSpriteAnimation () 
	{
		renderer.material.SetTextureOffset ("_MainTex",offset);
	}
}
