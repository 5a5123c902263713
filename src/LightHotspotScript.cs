/*
 * Drives a hotspot object from the first post found for ponto and hotspot: an idle looping sound,
 * a texture and halo chosen by the post's state, and a one-shot active sound when the player comes
 * within distanciaDisparo. Update waits for WPConnect.ready. After that, each frame it starts the
 * idle audio once it is downloaded, writes the player's distance status into the player's
 * somAmbiente trail table, and calls dispara on entry. dispara switches to the active clip and
 * records the post in the player's memory. When that clip ends, carregaDescanso restores the idle
 * clip and look. _tooClose lets the trigger fire once per approach and re-arms only after the
 * player leaves the radius.
 */
using System;
[Serializable]
public class LightHotspotScript : UnityEngine.MonoBehaviour
{
	public int id;
	public WordPress WPConnect;
	public ConnectionScript connection;
	public bool trilha;
	public int distanciaTrilha = 25;
	public string ponto;
	public string hotspot;
	public UnityEngine.Texture materialRed;
	public UnityEngine.Texture materialWhite;
	public UnityEngine.Texture materialBlue;
	public int distanciaDisparo = 5;
	public int tempoAtivo = 10;
	public UnityEngine.Behaviour haloRed;
	public UnityEngine.Behaviour haloBlue;
	public UnityEngine.Behaviour haloWhite;
	public string forceHalo = String.Empty;
	private WPPost _data;
	private bool _ready = false;
	private string _idleMode = String.Empty;
	private string _actMode = String.Empty;
	private bool _loading = false;
	private bool _active = false;
	private float _dist;
	private float _actTime;
	private bool _tooClose = false;
	private UnityEngine.Component _halo;
	private object _idleContent;
	private object _activeContent;
	private bool _idleLoaded = false;
	private bool _activeLoaded = false;
	public virtual void Start()
	{
		// Halos stay off until a post is found. With no matching post, the object shows no halo
		// and Update does nothing further.
		haloRed.enabled = false;
		haloBlue.enabled = false;
		haloWhite.enabled = false;
	}
	public virtual void Update()
	{
		if (!_ready)
		{
			if (WPConnect.ready)
			{
				_ready = true;
				UnityScript.Lang.Array localPosts = WPConnect.getPosts(ponto, hotspot);
				if (localPosts.length > 0)
				{
					_data = (localPosts[0]) as WPPost;
					haloWhite.enabled = true;
					carregaDescanso();
				}
			}
		}
		else
		{
			if (_data != null)
			{
				id = _data.id;
			}
			if (!_active)
			{
				// The clip from WWW is not ready immediately, so playback starts on the first
				// frame that isReadyToPlay is true. _idleLoaded then lets carregaDescanso reuse
				// the stored clip instead of downloading it again.
				if (_idleMode == "audio" && audio.clip != null && !audio.isPlaying && audio.clip.isReadyToPlay)
				{
					_idleLoaded = true;
					audio.loop = true;
					audio.Play();
					_loading = false;
				}
				// Without a matching post there is no trail entry and nothing to trigger.
				if (connection.thePlayer != null && _data != null)
				{
					_dist = UnityEngine.Vector3.Distance(transform.position, connection.thePlayer.transform.position);
					if (trilha && _dist < distanciaTrilha)
					{
						// The table holds 1 for this post's id while the player is within
						// distanciaTrilha of a trail hotspot, and 0 otherwise; non-trail hotspots
						// always write 0. Removing and then adding replaces any existing entry,
						// since adding a duplicate key would throw.
						if (((somAmbiente)connection.thePlayer.GetComponent(typeof(somAmbiente))).hashTrilhas.ContainsKey(_data.id))
						{
							((somAmbiente)connection.thePlayer.GetComponent(typeof(somAmbiente))).hashTrilhas.Remove(_data.id);
							((somAmbiente)connection.thePlayer.GetComponent(typeof(somAmbiente))).hashTrilhas.Add(_data.id, 1);
						}
						else
						{
							((somAmbiente)connection.thePlayer.GetComponent(typeof(somAmbiente))).hashTrilhas.Add(_data.id, 1);
						}
					}
					else
					{
						if (!((somAmbiente)connection.thePlayer.GetComponent(typeof(somAmbiente))).hashTrilhas.ContainsKey(_data.id))
						{
							((somAmbiente)connection.thePlayer.GetComponent(typeof(somAmbiente))).hashTrilhas.Add(_data.id, 0);
						}
						else
						{
							((somAmbiente)connection.thePlayer.GetComponent(typeof(somAmbiente))).hashTrilhas.Remove(_data.id);
							((somAmbiente)connection.thePlayer.GetComponent(typeof(somAmbiente))).hashTrilhas.Add(_data.id, 0);
						}
					}
					// For example, with distanciaDisparo 5, walking to 4 units fires once. The
					// player must go back beyond 5 units to re-arm the trigger.
					if (_dist < distanciaDisparo)
					{
						if (!_tooClose)
						{
							dispara();
						}
					}
					else
					{
						_tooClose = false;
					}
				}
			}
			else
			{
				if (_loading)
				{
					// The active clip plays once without looping. When it stops, the branch below
					// returns the hotspot to idle.
					if (_actMode == "audio" && audio.clip != null && !audio.isPlaying && audio.clip.isReadyToPlay)
					{
						_activeLoaded = true;
						audio.loop = false;
						audio.Play();
						_loading = false;
					}
				}
				else
				{
					if (_actMode == "audio" && !audio.isPlaying)
					{
						_active = false;
						carregaDescanso();
					}
				}
			}
		}
	}
	public virtual void dispara()
	{
		// Posts without audioActive never activate, so the hotspot stays idle.
		if (_data != null && _data.audioActive != String.Empty)
		{
			_actTime = UnityEngine.Time.time;
			_tooClose = true;
			_active = true;
			_loading = false;
			_actMode = String.Empty;
			_actMode = "audio";
			_loading = true;
			// The clip is taken before its download finishes. Update waits for isReadyToPlay
			// before playing it, and _activeLoaded becomes true only at that point.
			if (_activeLoaded)
			{
				audio.clip = _activeContent as UnityEngine.AudioClip;
			}
			else
			{
				UnityEngine.WWW loader = new UnityEngine.WWW(_data.audioActive);
				_activeContent = loader.audioClip;
				audio.clip = loader.audioClip;
			}
			((GerenciadorMemoria)connection.thePlayer.GetComponent(typeof(GerenciadorMemoria))).adicionaMemoria(_data);
		}
	}
	public virtual void carregaDescanso()
	{
		_loading = false;
		_idleMode = String.Empty;
		// The isPlaying test keeps a clip that is still playing from being replaced.
		if (_data.audio != String.Empty && !audio.isPlaying)
		{
			_idleMode = "audio";
			_loading = true;
			if (_idleLoaded)
			{
				audio.clip = _idleContent as UnityEngine.AudioClip;
			}
			else
			{
				UnityEngine.WWW loader = new UnityEngine.WWW(_data.audio);
				_idleContent = loader.audioClip;
				audio.clip = loader.audioClip;
			}
		}
		if (_data.state == "encontro")
		{
			renderer.material.mainTexture = materialRed;
			haloRed.enabled = true;
			haloWhite.enabled = false;
		}
		else if (_data.state == "desencontro")
		{
			renderer.material.mainTexture = materialBlue;
			haloBlue.enabled = true;
			haloWhite.enabled = false;
		}
		else
		{
			renderer.material.mainTexture = materialWhite;
			haloWhite.enabled = true;
		}
		// A post without an active sound shows no halo, so halos mark only the hotspots that can
		// be triggered. forceHalo is checked last and overrides both the state rule and this rule.
		if (_data.audioActive == String.Empty)
		{
			haloRed.enabled = false;
			haloBlue.enabled = false;
			haloWhite.enabled = false;
		}
		if (forceHalo == "red")
		{
			haloRed.enabled = true;
			haloBlue.enabled = false;
			haloWhite.enabled = false;
		}
		else if (forceHalo == "blue")
		{
			haloRed.enabled = false;
			haloBlue.enabled = true;
			haloWhite.enabled = false;
		}
		else if (forceHalo == "white")
		{
			haloRed.enabled = false;
			haloBlue.enabled = false;
			haloWhite.enabled = true;
		}
		else if (forceHalo == "none")
		{
			haloRed.enabled = false;
			haloBlue.enabled = false;
			haloWhite.enabled = false;
		}
	}
}
