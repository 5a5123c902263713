using UnityEngine;

public class Animacao : MonoBehaviour {//Faz a animaçao da textura de acordo com uma velocidade dada

	public float bgSpeed = 0.001F;
	private Vector2 offset;
    
	public void Start(){ 
    	offset = new Vector2(0,0);
    }
	
	public void Update () {
    	offset.x = offset.x + bgSpeed * Time.deltaTime;
    	// Wraps the offset back to 0 past ±1. For a repeating texture an offset of 1 looks the
    	// same as 0.
    	if (offset.x > 1)
    		offset.x = 0;
    	if (offset.x < -1)
    		offset.x = 0;
    	
    	SetSpriteAnimation();
	
	}
	
	public virtual void SetSpriteAnimation(){
		renderer.material.SetTextureOffset ("_MainTex", offset);	
	}
}
