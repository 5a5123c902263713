/*
 * Hides eight car objects until the WordPress connection reports ready, then fetches posts for
 * ponto and hotspot. It shows one car per post, up to eight, and loads each post's text as an
 * image URL onto that car. After that it spins the object every frame.
 */
using UnityEngine;

[System.Serializable]
public class Carros : MonoBehaviour
{
	public int speed;
    public WordPress WPConnect;
	public ConnectionScript connection;
	public string ponto;
	public string hotspot;
	public GameObject car1;
	public GameObject car2;
	public GameObject car3;
	public GameObject car4;
	public GameObject car5;
	public GameObject car6; 
	public GameObject car7;
	public GameObject car8;
	
	bool _ready;
	
	/// <summary>
	/// Start fills this from car1 to car8 in order, and Update indexes it by post position.
	/// </summary>
	GameObject[] _carArray = new GameObject[8];
	
	
	public Carros() {
		speed = 5;
		ponto = "ponte";
		hotspot = "trânsito";
	}
	
	public void Start () 
	{
		_carArray[0] = car1;
		_carArray[1] = car2;
		_carArray[2] = car3;
		_carArray[3] = car4;
		_carArray[4] = car5;
		_carArray[5] = car6;
		_carArray[6] = car7;
		_carArray[7] = car8;		
		
	}
	
	// Update is called once per frame
	public void Update () 
	{
		if (!_ready) {
			if (WPConnect.ready) {
				_ready = true;
				foreach (var i in _carArray) { i.renderer.enabled = false; }
				UnityScript.Lang.Array c = WPConnect.getPosts(ponto, hotspot);
				if (c.length > 0) {
					for (int i = 0; i < c.length; i++) {
						// Posts after the eighth are ignored, and with zero posts every car stays
						// hidden.
						if (i < _carArray.Length) {
							WPPost singleCar = c[i] as WPPost;
							StartCoroutine(carregaImagem(_carArray[i], singleCar.text));
							_carArray[i].renderer.enabled = true;
						}						
						
					}	
				}	
			}
		} else {
			// With speed 5 this turns 5 degrees per second around the negative up axis.
			transform.Rotate(-speed * Vector3.up * Time.deltaTime);
		}	
	}
	
	// The image is put on the car once its download has finished.
	System.Collections.IEnumerator carregaImagem(GameObject car, string url)
	{
		WWW externalCarImage = new WWW(url);
		yield return externalCarImage;
		car.renderer.material.mainTexture = externalCarImage.texture;
	}
}
