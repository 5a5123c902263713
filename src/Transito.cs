using UnityEngine;
using System.Collections;

[System.Serializable]
public class Transito : MonoBehaviour {
	//main
	public WordPress wordpress;
	//wordpress
	public string local				 = "ponte";
	public string hotspotPoemas 	 = "transito";
	//script variables
	public float velocidadeRotacao;
	public int  tipoTransito;
	UnityScript.Lang.Array 	 _transito;
	int numPoemasAtivos 		 = 0;
	bool _loaded				 = false;
	
	public void Start () {

	}
	
	// Update is called once per frame
	public void Update () {
		// This turns velocidadeRotacao degrees every frame, not per second.
		transform.Rotate (0, -velocidadeRotacao, 0);
		if (!_loaded) {
			if (wordpress.ready) {
				// Uma vez que o conteúdo do WordPress tenha sido carregado, iremos guardar os respetivos Posts na variável _transito
				_loaded = true;
				_transito = wordpress.getPosts(local, hotspotPoemas);
			} 
		} else { 
		//caso seja necessario fazer spawn de poemas, iniciamos um por frame
			if (numPoemasAtivos < _transito.length) {
					StartCoroutine( criaPoema());
					numPoemasAtivos++;
			}
		}
	}
	
	public  IEnumerator criaPoema()
	{
		GameObject poema = null;
		if (_transito.length > 0) {
					for (int i = 0; i < _transito.length; i++) {
						WPPost post = _transito[i] as WPPost;
						WWW textura = new WWW(post.text);
						// The coroutine waits here for the download to finish before it checks for
						// an error.
						yield return textura; 
						int poemaCounter;
						// When tipoTransito is 0, the names start at poema1, otherwise at
						// poema9. For example, i=2 gives poema3 or poema11.
						if(tipoTransito == 0) poemaCounter = i+1;
						else poemaCounter = i+9;
						// A post whose texture fails takes its own poem away.
						poema = GameObject.Find("poema"+poemaCounter.ToString());
						if(string.IsNullOrEmpty(textura.error)) {
							poema.renderer.material.mainTexture = textura.texture;
							poema.renderer.material.shader = Shader.Find ("Transparent/Cutout/Diffuse");
						
						} else{
							Destroy(poema);
						}
						
					}	
				}	
		
	}
}
