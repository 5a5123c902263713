/*
 * Moves one spawned drop from its fall to a flat resting position and removes it when the player
 * reaches it or its lifetime ends. Start reparents the drop under the object named "ChuvaHaikais"
 * and copies speed, lifetime, transparency and the connection from that object's ChuvaHaikai;
 * Update re-reads the transparency flag every frame. While falling, the drop faces the camera at
 * full speed. Below parent height plus 4 it switches to _playing, tilts one degree per frame
 * toward an x angle of 90, and sinks at half speed down to parent height plus 1. checaColisao runs
 * in both phases: within 3 units it records the post in the player's memory and marks the drop for
 * removal once its audio stops.
 */
using System;
[Serializable]
public class GotaChuva : UnityEngine.MonoBehaviour
{
	public ChuvaHaikai chuvaHaikai;
	public int idHaikai;
	public UnityEngine.GameObject conexao;
	private bool _playing = false;
	private UnityEngine.Vector3 translate;
	private int moveSpeed;
	private bool rodando = true;
	private bool waitToDestruct = false;
	public int tempoVida;
	private int _timer;
	public bool poemaTransparente;
	public virtual void Start()
	{
		// Instantiate gives the drop no parent, so it is attached here. Every later read of
		// ChuvaHaikai goes through transform.parent.
		transform.parent = UnityEngine.GameObject.Find("ChuvaHaikais").transform;
		conexao = ((ChuvaHaikai)transform.parent.GetComponent(typeof(ChuvaHaikai))).conexao;
		moveSpeed = ((ChuvaHaikai)transform.parent.GetComponent(typeof(ChuvaHaikai))).velocidadeGota;
		tempoVida = ((ChuvaHaikai)transform.parent.GetComponent(typeof(ChuvaHaikai))).tempoVida;
		poemaTransparente = ((ChuvaHaikai)transform.parent.GetComponent(typeof(ChuvaHaikai))).transparente;
		// The lifetime counts from Start, not from landing, and is measured in whole seconds
		// because _timer is an int.
		_timer = (int)UnityEngine.Time.time;
	}
	public virtual void Update()
	{
		poemaTransparente = ((ChuvaHaikai)transform.parent.GetComponent(typeof(ChuvaHaikai))).transparente;
		if (waitToDestruct)
		{
			if (!audio.isPlaying)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
		else
		{
			if (!_playing)
			{
				transform.LookAt(((ConnectionScript)conexao.GetComponent(typeof(ConnectionScript))).theCamera.transform.position, UnityEngine.Vector3.up);
				UnityEngine.Vector3 pos = transform.position;
				pos.y = transform.position.y - UnityEngine.Time.deltaTime * moveSpeed;
				transform.position = pos;
				checaColisao();
				if (poemaTransparente)
				{
					renderer.material.shader = UnityEngine.Shader.Find("Transparent/Cutout/Diffuse");
				}
				else
				{
					renderer.material.shader = UnityEngine.Shader.Find("Diffuse");
				}
				// For example, with moveSpeed 5, a drop that starts 100 units above the parent
				// falls 96 units, which takes about 19.2 seconds, before it enters the _playing
				// phase.
				if (transform.position.y < (transform.parent.position.y + 4f))
				{
					_playing = true;
				}
			}
			else
			{
				checaColisao();
				if ((UnityEngine.Time.time - _timer) > tempoVida && !waitToDestruct)
				{
					_timer = (int)UnityEngine.Time.time;
					UnityEngine.Object.Destroy(gameObject);
				}
				if (rodando)
				{
					// eulerAngles.x reads in the range 0 to 360, so any angle outside 89.5 to 90.5
					// keeps turning one degree per frame until it lands inside that band. While
					// the drop turns, its shader is forced to Diffuse regardless of
					// poemaTransparente.
					if (transform.rotation.eulerAngles.x < 90.5f)
					{
						if (transform.rotation.eulerAngles.x > 89.5f)
						{
							rodando = false;
						}
						else
						{
							transform.Rotate(1, 0, 0);
							renderer.material.shader = UnityEngine.Shader.Find("Diffuse");
						}
					}
					else
					{
						transform.Rotate(1, 0, 0);
						renderer.material.shader = UnityEngine.Shader.Find("Diffuse");
					}
				}
				if (transform.position.y > (transform.parent.position.y + 2f))
				{
					UnityEngine.Vector3 pos = transform.position;
					pos.y = transform.position.y - UnityEngine.Time.deltaTime * moveSpeed / 2;
					transform.position = pos;
				}
				else
				{
					// Below parent height plus 2, the tilt is snapped to exactly 90, and sinking
					// stops at parent height plus 1.
					UnityEngine.Quaternion rot = transform.rotation;
					UnityEngine.Vector3 angles = rot.eulerAngles;
					angles.x = 90;
					rot.eulerAngles = angles;
					transform.rotation = rot;
					if (transform.position.y > (transform.parent.position.y + 1f))
					{
						UnityEngine.Vector3 pos = transform.position;
						pos.y = transform.position.y - UnityEngine.Time.deltaTime * moveSpeed / 2;
						transform.position = pos;
					}
				}
			}
		}
	}
	public virtual void checaColisao()
	{
		UnityEngine.GameObject player = ((ConnectionScript)conexao.GetComponent(typeof(ConnectionScript))).thePlayer;
		if (player != null)
		{
			// Setting waitToDestruct stops both the movement and any further checks, so the memory
			// is added once. The drop then remains until its clip stops playing.
			if (UnityEngine.Vector3.Distance(transform.position, player.transform.position) < 3)
			{
				if (audio.clip != null)
				{
					if (!audio.isPlaying)
					{
						// The clip plays only if its download has finished. Otherwise isPlaying
						// stays false and the drop is destroyed on the next frame without sound.
						if (audio.clip.isReadyToPlay)
						{
							audio.Play();
						}
					}
				}
				((GerenciadorMemoria)player.GetComponent(typeof(GerenciadorMemoria))).adicionaMemoria(((ChuvaHaikai)transform.parent.GetComponent(typeof(ChuvaHaikai)))._gotas[idHaikai] as WPPost);
				waitToDestruct = true;
			}
		}
	}
}
