/*
 * Acts as the key of a Prisao: while its renderer is enabled and the player comes within
 * distancia, it stops that Prisao and moves the player to its pontoSaida.
 */
using UnityEngine;

public class ChavePrisao : MonoBehaviour {
	public GameObject thePlayer;
	public GameObject prisao;
	public int distancia = 4;
	private float _distance;
	// Use this for initialization
	public void Start () {
	
	}
	
	// Update is called once per frame
	public void Update () {
		if(renderer.enabled && thePlayer != null)
		{
			_distance = Vector3.Distance(transform.position,thePlayer.transform.position);
			if(_distance <= distancia)
			{
				prisao.GetComponent<Prisao>().stopRunning();
				thePlayer.transform.position = prisao.GetComponent<Prisao>().pontoSaida.transform.position;
			}
		}
	}
}
