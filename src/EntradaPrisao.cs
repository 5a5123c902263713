/*
 * Sends the player into a Prisao: once the player, fetched lazily from ConnectionScript, comes
 * within distancia, it starts the Prisao and teleports the player to its pontoEntrada.
 */
using UnityEngine;

public class EntradaPrisao : MonoBehaviour {
	public GameObject connection;
	public GameObject prisao;
	public float distancia;
	private float _distance;
	private GameObject _thePlayer;
	// Use this for initialization
	public void Start () {
	}
	
	// Update is called once per frame
	public void Update () {
			// Retried each frame until ConnectionScript supplies a player; no distance test runs
			// before then.
			if(_thePlayer == null)
				_thePlayer = connection.GetComponent<ConnectionScript>().thePlayer;
			else
			{
				_distance = Vector3.Distance(transform.position,_thePlayer.transform.position);
				if(_distance <= distancia)
				{
					prisao.GetComponent<Prisao>().startRunning();
					_thePlayer.transform.position = prisao.GetComponent<Prisao>().pontoEntrada.transform.position;
				}
			}	
		
	}
}
