/*
 * Runs a restaurant table with two character billboards, ambient sound, and a clip that is
 * triggered when the player approaches either character. Once WPConnect is ready, Update loads the
 * two character posts and the lists of "-ambiente" and "-clique" posts for mesaID, keeping one
 * loaded flag and one clip slot for each entry. Ambient clips play one after another in order,
 * starting from a random point. Coming within distanciaDisparo of a character plays the current
 * "-clique" clip instead, and can also move the player onto the table and switch to that
 * character's camera. When any clip ends, Update restores the main camera if a trigger was
 * playing, advances to the next entries, and redraws both characters with drawMe.
 */
using System;
using System.Collections;
[Serializable]
public class MesaRestaurante : UnityEngine.MonoBehaviour
{
	public WordPress WPConnect;
	public string mesaID;
	public ConnectionScript connection;
	public UnityEngine.GameObject personagem1;
	public UnityEngine.GameObject personagem2;
	public UnityEngine.GameObject luz1;
	public UnityEngine.GameObject luz2;
	public UnityEngine.Camera camera1;
	public UnityEngine.Camera camera2;
	public int distanciaDisparo = 5;
	public bool prender;
	private bool _ready = false;
	private bool _active = false;
	private UnityEngine.GameObject _player;
	private WPPost _p1Data;
	private WPPost _p2Data;
	private float _dist1;
	private float _dist2;
	private bool _tooClose = false;
	private UnityScript.Lang.Array _audioAmbiente = new UnityScript.Lang.Array();
	private UnityScript.Lang.Array _audioAtivo = new UnityScript.Lang.Array();
	private int _ambienteAtual = -1;
	private int _ativoAtual = -1;
	private bool _temAmbiente = false;
	private bool _carregandoAudio = false;
	private UnityScript.Lang.Array _audiosCarregados = new UnityScript.Lang.Array();
	private UnityScript.Lang.Array _audioClips = new UnityScript.Lang.Array();
	private UnityScript.Lang.Array _disparoCarregados = new UnityScript.Lang.Array();
	private UnityScript.Lang.Array _disparoClips = new UnityScript.Lang.Array();
	public virtual void Start()
	{
		// The characters stay hidden until drawMe has loaded both pictures.
		personagem1.renderer.enabled = false;
		personagem2.renderer.enabled = false;
	}
	public virtual void Update()
	{
		if (!_ready)
		{
			if (WPConnect.ready)
			{
				_ready = true;
				UnityScript.Lang.Array _p1 = WPConnect.getPosts("restaurante", "mesa" + mesaID + "-p1");
				if (_p1.length > 0)
				{
					// Only the first post for each character is used.
					_p1Data = (_p1[0]) as WPPost;
				}
				UnityScript.Lang.Array _p2 = WPConnect.getPosts("restaurante", "mesa" + mesaID + "-p2");
				if (_p2.length > 0)
				{
					_p2Data = (_p2[0]) as WPPost;
				}
				_audioAmbiente = WPConnect.getPosts("restaurante", "mesa" + mesaID + "-ambiente");
				int i;
				if (_audioAmbiente.length > 0)
				{
					i = 0;
					while (i < _audioAmbiente.length)
					{
						// These parallel arrays start as false and null for each post, so
						// proximoAudio and tocaAtivo can index them by the same position.
						_audiosCarregados.push(false);
						_audioClips.push(null);
						i++;
					}
					// proximoAudio increments the index before using it, so the random pick is
					// shifted by one. With 3 posts, a pick of 2 wraps to 0.
					_ambienteAtual = (int)UnityEngine.Mathf.Round(UnityEngine.Random.value * (_audioAmbiente.length - 1));
					_temAmbiente = true;
					proximoAudio();
				}
				_audioAtivo = WPConnect.getPosts("restaurante", "mesa" + mesaID + "-clique");
				if (_audioAtivo.length > 0)
				{
					i = 0;
					while (i < _audioAtivo.length)
					{
						_disparoCarregados.push(false);
						_disparoClips.push(null);
						i++;
					}
					// mostraAtivo also advances before using the index, so the clip that tocaAtivo
					// plays is the random pick plus one, wrapped.
					_ativoAtual = (int)UnityEngine.Mathf.Round(UnityEngine.Random.value * (_audioAtivo.length - 1));
					mostraAtivo();
				}
				StartCoroutine(drawMe());
			}
		}
		else
		{
			if (_player == null)
			{
				_player = connection.thePlayer;
			}
			else if (_ready)
			{
				// -Vector3.down equals Vector3.up, so the billboards stay upright while they face
				// the camera.
				personagem1.transform.LookAt(connection.theCamera.transform.position, -UnityEngine.Vector3.down);
				personagem2.transform.LookAt(connection.theCamera.transform.position, -UnityEngine.Vector3.down);
			}
			if (_carregandoAudio)
			{
				// Playback waits for the download to finish. Which loaded flag is set depends on
				// whether a trigger clip (_active) or an ambient clip is pending.
				if (audio.clip != null && !audio.isPlaying && audio.clip.isReadyToPlay)
				{
					if (!_active)
					{
						_audiosCarregados[_ambienteAtual] = true;
					}
					else
					{
						_disparoCarregados[_ativoAtual] = true;
					}
					audio.loop = false;
					audio.Play();
					_carregandoAudio = false;
				}
			}
			else if (!audio.isPlaying)
			{
				// This branch is also reached when nothing is loading or playing, for example at a
				// table with no ambient posts. In that case proximoAudio and drawMe run again
				// every frame.
				if (_active)
				{
					((UnityEngine.Camera)connection.theCamera.GetComponent(typeof(UnityEngine.Camera))).enabled = true;
					((UnityEngine.Camera)camera1.GetComponent(typeof(UnityEngine.Camera))).enabled = false;
					((UnityEngine.Camera)camera2.GetComponent(typeof(UnityEngine.Camera))).enabled = false;
					// The lights move on to the next trigger post only after the previous trigger
					// clip finishes.
					mostraAtivo();
				}
				_active = false;
				proximoAudio();
				StartCoroutine(drawMe());
			}
			if (!_active && _player != null)
			{
				_dist1 = UnityEngine.Vector3.Distance(personagem1.transform.position, connection.thePlayer.transform.position);
				_dist2 = UnityEngine.Vector3.Distance(personagem2.transform.position, connection.thePlayer.transform.position);
				// Character 1 is checked first, so if both characters are in range only camera1 is
				// used. _tooClose re-arms only after the player is out of range of both.
				if (_dist1 < distanciaDisparo)
				{
					if (!_tooClose)
					{
						if (prender)
						{
							// With prender set, the player is moved to this table's position, and
							// the view stays on the character's camera until the clip ends.
							connection.thePlayer.transform.position = transform.position;
							((UnityEngine.Camera)connection.theCamera.GetComponent(typeof(UnityEngine.Camera))).enabled = false;
							((UnityEngine.Camera)camera1.GetComponent(typeof(UnityEngine.Camera))).enabled = true;
						}
						_tooClose = true;
						tocaAtivo();
					}
				}
				else if (_dist2 < distanciaDisparo)
				{
					if (!_tooClose)
					{
						if (prender)
						{
							connection.thePlayer.transform.position = transform.position;
							((UnityEngine.Camera)connection.theCamera.GetComponent(typeof(UnityEngine.Camera))).enabled = false;
							((UnityEngine.Camera)camera2.GetComponent(typeof(UnityEngine.Camera))).enabled = true;
						}
						_tooClose = true;
						tocaAtivo();
					}
				}
				else
				{
					_tooClose = false;
				}
			}
		}
	}
	public virtual void tocaAtivo()
	{
		// A table without "-clique" posts has nothing to play when a character is met.
		if (!_active && _audioAtivo.length > 0)
		{
			_active = true;
			_carregandoAudio = true;
			// A cached clip is reused only after it has played once, because Update sets the
			// loaded flag when playback starts.
			if ((bool)_disparoCarregados[_ativoAtual])
			{
				audio.clip = _disparoClips[_ativoAtual] as UnityEngine.AudioClip;
			}
			else
			{
				UnityEngine.WWW loader = new UnityEngine.WWW((_audioAtivo[_ativoAtual] as WPPost).audio);
				_disparoClips[_ativoAtual] = loader.audioClip;
				audio.clip = loader.audioClip;
			}
			// drawMe runs here with _active true, so the characters switch to their pictureActive
			// images.
			StartCoroutine(drawMe());
			((GerenciadorMemoria)connection.thePlayer.GetComponent(typeof(GerenciadorMemoria))).adicionaMemoria((_audioAtivo[_ativoAtual]) as WPPost);
		}
	}
	/// <summary>
	/// Each call moves to the next trigger post, wrapping to 0, and colours both lights by that
	/// post's state.
	/// </summary>
	public virtual void mostraAtivo()
	{
		_ativoAtual++;
		if (_ativoAtual >= _audioAtivo.length)
		{
			_ativoAtual = 0;
		}
		WPPost atual = (_audioAtivo[_ativoAtual]) as WPPost;
		if (atual.state == "encontro")
		{
			((UnityEngine.Light)luz1.GetComponent(typeof(UnityEngine.Light))).color = UnityEngine.Color.red;
			((UnityEngine.Light)luz2.GetComponent(typeof(UnityEngine.Light))).color = UnityEngine.Color.red;
		}
		else if (atual.state == "desencontro")
		{
			((UnityEngine.Light)luz1.GetComponent(typeof(UnityEngine.Light))).color = UnityEngine.Color.blue;
			((UnityEngine.Light)luz2.GetComponent(typeof(UnityEngine.Light))).color = UnityEngine.Color.blue;
		}
		else
		{
			((UnityEngine.Light)luz1.GetComponent(typeof(UnityEngine.Light))).color = UnityEngine.Color.gray;
			((UnityEngine.Light)luz2.GetComponent(typeof(UnityEngine.Light))).color = UnityEngine.Color.gray;
		}
	}
	public virtual void proximoAudio()
	{
		if (_temAmbiente)
		{
			_ambienteAtual++;
			if (_ambienteAtual >= _audioAmbiente.length)
			{
				_ambienteAtual = 0;
			}
			if ((bool)_audiosCarregados[_ambienteAtual])
			{
				audio.clip = _audioClips[_ambienteAtual] as UnityEngine.AudioClip;
				_carregandoAudio = true;
			}
			else
			{
				UnityEngine.WWW loader = new UnityEngine.WWW((_audioAmbiente[_ambienteAtual] as WPPost).audio);
				audio.clip = loader.audioClip;
				_audioClips[_ambienteAtual] = loader.audioClip;
				_carregandoAudio = true;
			}
		}
		else
		{
			// Without ambient posts, the audio source is stopped and cleared, so Update sees
			// nothing loading.
			if (audio.isPlaying)
			{
				audio.Stop();
			}
			audio.clip = null;
			_carregandoAudio = false;
		}
	}
	/// <summary>
	/// Loads the pictures one after another; each yield waits for a single download before its
	/// texture is applied. Both renderers are shown only after both downloads finish.
	/// </summary>
	public virtual IEnumerator drawMe()
	{
		UnityEngine.WWW loader = null;
		if (_active)
		{
			loader = new UnityEngine.WWW(_p1Data.pictureActive);
			yield return loader;
			personagem1.renderer.material.mainTexture = loader.texture;
			loader = new UnityEngine.WWW(_p2Data.pictureActive);
			yield return loader;
			personagem2.renderer.material.mainTexture = loader.texture;
		}
		else
		{
			loader = new UnityEngine.WWW(_p1Data.picture);
			yield return loader;
			personagem1.renderer.material.mainTexture = loader.texture;
			loader = new UnityEngine.WWW(_p2Data.picture);
			yield return loader;
			personagem2.renderer.material.mainTexture = loader.texture;
		}
		personagem1.renderer.enabled = true;
		personagem2.renderer.enabled = true;
	}
}
