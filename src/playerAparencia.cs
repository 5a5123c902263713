/*
 * Drives the player's two lights: networkColor queues a palette index, and the next Update applies
 * intensity, range and color through aplicaHaloeLuz.
 */
using UnityEngine;

public class playerAparencia : MonoBehaviour {
	public float intensityLuz;
	public float rangeLuz;
	
	public int indiceCor;
	public int indiceIntensidade;
	private Color[] cores;
	public bool hasChange;
	
	public Light theLight;
	public Light moodLight;
	// Use this for initialization
	public void Start () {
		hasChange = false;
		// Eight-step palette from blue (0) through paler tones to red (7); in aplicaHaloeLuz an
		// index above 7 throws, while -1 or below leaves both colors unchanged.
		cores = new Color[8];
		cores[0] = new Color(0f,0f,1f);
		cores[1] = new Color(0.1f,0.1f,1f);
		cores[2] = new Color(0.3f,0.3f,1f);
		cores[3] = new Color(0.5f,0.5f,1f);
		cores[4] = new Color(1f,0.5f,0.5f);
		cores[5] = new Color(1f,0.3f,0.3f);
		cores[6] = new Color(1f,0.1f,0.1f);
		cores[7] = new Color(1f,0f,0f);
		indiceCor = -1;
		indiceIntensidade = -1;
	}
	
	// Update is called once per frame
	public void Update () {
		if(hasChange)
		{
			aplicaHaloeLuz();
			if(indiceIntensidade == -1)
				indiceCor = -1;
			hasChange = false;
		}
	}
	
	 
	public void aplicaHaloeLuz(){
		// Example: intensityLuz 5 and rangeLuz 2 give light intensity 0.5, range 24 and mood
		// intensity 7.
		theLight.intensity = intensityLuz /10;
		theLight.range = rangeLuz*10 + 4;
		if(indiceCor > -1)
			theLight.color = cores[indiceCor];
		if(indiceCor > -1)
			moodLight.color = cores[indiceCor];

		moodLight.intensity = intensityLuz + 2;
	}
	
	public void networkColor(int icor,int iintensidade){
		indiceCor = icor;
		indiceIntensidade = iintensidade;
		hasChange = true;
		
	}
	public void mudaAparenciaSozinho(){
		indiceCor = -1;
		indiceIntensidade = -1;
		hasChange = false;
	}
}
