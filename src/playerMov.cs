/*
 * Flies the player ship with a CharacterController: input moves it on its local plane, x and z are
 * clamped to plus or minus limiteHor, and forward or backward input also climbs or dives by camera
 * pitch.
 */
using UnityEngine;

[RequireComponent(typeof (CharacterController))]
public class playerMov: MonoBehaviour
{
	public float speed = 6.0f;
	private int direcao;
	private Vector3 moveDirection = Vector3.zero;
	private bool grounded = false;
	
	//Limites de locomocao
	public float limiteVer = 200.0f;
	public float limiteHor = 400.0f;	
	//Fim dos limites de locomocao
	
	private float _dist;
	
	public void FixedUpdate (){
		
		moveDirection = new Vector3 (Input.GetAxis("Horizontal") , 0 , Input.GetAxis("Vertical") );
		
		if(Input.GetAxis("Vertical") > 0)
			direcao = 1;
		if(Input.GetAxis("Vertical") == 0)
			direcao = 0;
		if(Input.GetAxis("Vertical") < 0 )
			direcao = -1;
		
		moveDirection = transform.TransformDirection (moveDirection);
		moveDirection *= speed;
		CharacterController controller = GetComponent(typeof(CharacterController)) as CharacterController;
		
		controller.Move(moveDirection*Time.deltaTime );
		
		//Limites do cenario para a movimentacao do jogador		
		if ( transform.position.x < -limiteHor ){
			// Clamping runs after Move, snapping the position back; z uses limiteHor too, so the
			// area is a square.
			Vector3 auxPosition = transform.position;
			auxPosition.x = -limiteHor; 
			transform.position = auxPosition;
		}
		if ( transform.position.x > limiteHor ){
			Vector3 auxPosition = transform.position;
			auxPosition.x = limiteHor; 
			transform.position = auxPosition;
		}
		if ( transform.position.z < -limiteHor ){
			Vector3 auxPosition = transform.position;
			auxPosition.z = -limiteHor; 
			transform.position = auxPosition;
		}
		if ( transform.position.z > limiteHor ){
			Vector3 auxPosition = transform.position;
			auxPosition.z = limiteHor; 
			transform.position = auxPosition;
		}
		//Fim dos limites do cenario para a movimentacao do jogador
		
		float x = Camera.main.transform.eulerAngles.x;
		
		// eulerAngles.x is 0..360: 300..360 means tilted up to 60 degrees up, 0..60 tilted down;
		// forward input climbs looking up and dives looking down.
		if( direcao == 1 ){
			if ( !( x < 300 || x > 360 ) )	{
				// The cap is checked before moving, so y can pass limiteVer by one step of speed
				// times Time.deltaTime.
				if (!( transform.position.y >= limiteVer ) )				
				controller.Move(Vector3.up * Time.deltaTime * speed);			
			}
			if ( !( x < 00 ||  x >= 61 ) ){
				
				controller.Move(Vector3.down * Time.deltaTime * speed);
			}
		}
		// Backward input reverses this: looking up dives, looking down climbs, still capped at
		// limiteVer.
		if( direcao == -1 ){
			if ( !( x < 300 || x > 360 ) )	{			
				controller.Move(Vector3.down * Time.deltaTime * speed);		
			}
			if ( !( x < 00 ||  x >= 61 ) ){				
				if (!( transform.position.y >= limiteVer ) )
				controller.Move(Vector3.up * Time.deltaTime * speed);
			}
		}
		
		
		//Fim subir e descer NAVE
	}
}
