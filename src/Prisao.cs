/*
 * Fetches posts for this scene from WPConn once it reports ready, downloads their audio, pictures
 * and videos onto the scene objects, and lets Update start each clip or movie once it is playable.
 * startRunning and stopRunning are called from outside. They gate audio playback, the seven ficha
 * objects, and a countdown that after tempoPrisao seconds replaces balde and gota with chave. Each
 * ficha reports collisions back through fileCollision, which passes the matching stored post to
 * the player's GerenciadorMemoria. Start must run before Update, because Update reads the state
 * arrays and the gota texture list that Start fills by index.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using System.Collections;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Prisao : MonoBehaviour
{
	/// <summary>
	/// Update polls this until ready is true. loadData then queries getPosts with place and a slot
	/// name such as "audio2" or "ficha5", and uses only the first post returned.
	/// </summary>
	public WordPress WPConn;
	public GameObject connection;
	/// <summary>
	/// First argument to every getPosts call, so changing it points every slot of this scene at a
	/// different set of posts.
	/// </summary>
	public string place = @"prisao";
	/// <summary>
	/// audio1 to audio4 match, in order, the slots "audio1" to "audio4" and indexes 0 to 3 of
	/// _audioData and _audioState.
	/// </summary>
	public GameObject audio1;
	public GameObject audio2;
	public GameObject audio3;
	public GameObject audio4;
	/// <summary>
	/// grafite1 to grafite6 match the slots "picha1" to "picha6" and indexes 0 to 5 of _picState.
	/// </summary>
	public GameObject grafite1;
	public GameObject grafite2;
	public GameObject grafite3;
	public GameObject grafite4;
	public GameObject grafite5;
	public GameObject grafite6;
	/// <summary>
	/// Each ficha needs a FichaPrisaoScript and a Light component, because Start, loadData and
	/// startRunning cast the GetComponent results directly.
	/// </summary>
	public GameObject ficha1;
	public GameObject ficha2;
	public GameObject ficha3;
	public GameObject ficha4;
	public GameObject ficha5;
	public GameObject ficha6;
	public GameObject ficha7;
	public GameObject pontoEntrada;
	public GameObject pontoSaida;
	public GameObject contador;
	public GameObject balde;
	public GameObject gota;
	/// <summary>
	/// Animation frames for gota. Start pushes them into _texturasGota in this order, and Update
	/// shows the next one every half second.
	/// </summary>
	public Texture texturaGota1;
	public Texture texturaGota2;
	public Texture texturaGota3;
	public Texture texturaGota4;
	public Texture texturaGota5;
	private Array _texturasGota = new Array();
	/// <summary>
	/// Starts at -1 so that the first increment in Update shows frame 0.
	/// </summary>
	private int _gotaAtual = -1;
	/// <summary>
	/// Time of the last gota frame change; Update compares it against Time.time.
	/// </summary>
	private float _tempoGota;
	public GameObject chave;
	/// <summary>
	/// Seconds after each startRunning before chave replaces balde and gota. With 10 and a start at
	/// Time.time 100, the swap happens on the first running frame after 110.
	/// </summary>
	public int tempoPrisao = 10;
	/// <summary>
	/// Set before loadData starts, so the coroutine is launched at most once even while its
	/// downloads are still in progress.
	/// </summary>
	private bool _loaded;
	/// <summary>
	/// One entry per audio slot; an entry is null when getPosts returned no post for that slot.
	/// </summary>
	private WPPost[] _audioData = new WPPost[4];
	/// <summary>
	/// Per audio slot: "none" until loadData assigns a clip, then "loading", then "playing" once
	/// Update has started it.
	/// </summary>
	private Array _audioState = new Array();
	/// <summary>
	/// Per grafite: "none", "picture", "videoloading" or "video". Update acts only on
	/// "videoloading".
	/// </summary>
	private Array _picState = new Array();
	private bool _running;
	/// <summary>
	/// Posts of the fichas that received a picture, keyed "p" plus the post id. fileCollision looks
	/// them up here.
	/// </summary>
	private System.Collections.Hashtable _memoryData = new System.Collections.Hashtable();
	/// <summary>
	/// Once set to true it stays true, so startRunning shows chave at once and the countdown never
	/// fires again.
	/// </summary>
	private bool _already;
	/// <summary>
	/// Time of the latest startRunning; the countdown measures from it.
	/// </summary>
	private float _timer;
	/// <summary>
	/// Fills every state slot with "none" before Update reads them by index, and points every
	/// ficha's collisionCall at fileCollision. It ends with stopRunning, so the scene stays
	/// inactive until startRunning is called.
	/// </summary>
	public void Start()
	{
		_audioState[0] = @"none";
		_audioState[1] = @"none";
		_audioState[2] = @"none";
		_audioState[3] = @"none";
		_picState[0] = @"none";
		_picState[1] = @"none";
		_picState[2] = @"none";
		_picState[3] = @"none";
		_picState[4] = @"none";
		_picState[5] = @"none";
		((FichaPrisaoScript) ficha1.GetComponent(typeof(FichaPrisaoScript))).collisionCall = fileCollision;
		((FichaPrisaoScript) ficha2.GetComponent(typeof(FichaPrisaoScript))).collisionCall = fileCollision;
		((FichaPrisaoScript) ficha3.GetComponent(typeof(FichaPrisaoScript))).collisionCall = fileCollision;
		((FichaPrisaoScript) ficha4.GetComponent(typeof(FichaPrisaoScript))).collisionCall = fileCollision;
		((FichaPrisaoScript) ficha5.GetComponent(typeof(FichaPrisaoScript))).collisionCall = fileCollision;
		((FichaPrisaoScript) ficha6.GetComponent(typeof(FichaPrisaoScript))).collisionCall = fileCollision;
		((FichaPrisaoScript) ficha7.GetComponent(typeof(FichaPrisaoScript))).collisionCall = fileCollision;
		// The push order sets the order of the animation frames.
		_texturasGota.Push(texturaGota1);
		_texturasGota.Push(texturaGota2);
		_texturasGota.Push(texturaGota3);
		_texturasGota.Push(texturaGota4);
		_texturasGota.Push(texturaGota5);
		// Sets the base time, so the first gota frame appears 0.5 s after Start.
		_tempoGota = Time.time;
		stopRunning();
	}
	public void Update()
	{
		// loadData's yields let it run alongside later frames, so the audio and video checks below
		// see each slot's state as soon as loadData changes it.
		if (!_loaded && WPConn.ready)
		{
			_loaded = true;
			StartCoroutine_Auto(loadData());
		}
		// Only the "loading" state is handled here, and each clip is handled once, on the first
		// frame its data is ready while the room is running: it is looped, started and marked
		// "playing". A clip that becomes ready while the room is stopped waits in "loading".
		if (_running && (string) _audioState[0] == @"loading" && !audio1.audio.isPlaying && audio1.audio.clip.isReadyToPlay)
		{
			audio1.audio.loop = true;
			audio1.audio.Play();
			_audioState[0] = @"playing";
		}
		if (_running && (string) _audioState[1] == @"loading" && !audio2.audio.isPlaying && audio2.audio.clip.isReadyToPlay)
		{
			audio2.audio.loop = true;
			audio2.audio.Play();
			_audioState[1] = @"playing";
		}
		if (_running && (string) _audioState[2] == @"loading" && !audio3.audio.isPlaying && audio3.audio.clip.isReadyToPlay)
		{
			audio3.audio.loop = true;
			audio3.audio.Play();
			_audioState[2] = @"playing";
		}
		if (_running && (string) _audioState[3] == @"loading" && !audio4.audio.isPlaying && audio4.audio.clip.isReadyToPlay)
		{
			audio4.audio.loop = true;
			audio4.audio.Play();
			_audioState[3] = @"playing";
		}
		// Movie playback is not gated by _running, so a grafite video starts looping as soon as it
		// is playable, whether or not the scene is running.
		MovieTexture _background = null;
		if ((string) _picState[0] == @"videoloading")
		{
			_background = (grafite1.renderer.material.mainTexture as MovieTexture);
			if (!_background.isPlaying && _background.isReadyToPlay)
			{
				_background.loop = true;
				_background.Play();
				_picState[0] = @"video";
			}
		}
		if ((string) _picState[1] == @"videoloading")
		{
			_background = (grafite2.renderer.material.mainTexture as MovieTexture);
			if (!_background.isPlaying && _background.isReadyToPlay)
			{
				_background.loop = true;
				_background.Play();
				_picState[1] = @"video";
			}
		}
		if ((string) _picState[2] == @"videoloading")
		{
			_background = (grafite3.renderer.material.mainTexture as MovieTexture);
			if (!_background.isPlaying && _background.isReadyToPlay)
			{
				_background.loop = true;
				_background.Play();
				_picState[2] = @"video";
			}
		}
		if ((string) _picState[3] == @"videoloading")
		{
			_background = (grafite4.renderer.material.mainTexture as MovieTexture);
			if (!_background.isPlaying && _background.isReadyToPlay)
			{
				_background.loop = true;
				_background.Play();
				_picState[3] = @"video";
			}
		}
		if ((string) _picState[4] == @"videoloading")
		{
			_background = (grafite5.renderer.material.mainTexture as MovieTexture);
			if (!_background.isPlaying && _background.isReadyToPlay)
			{
				_background.loop = true;
				_background.Play();
				_picState[4] = @"video";
			}
		}
		if ((string) _picState[5] == @"videoloading")
		{
			_background = (grafite6.renderer.material.mainTexture as MovieTexture);
			if (!_background.isPlaying && _background.isReadyToPlay)
			{
				_background.loop = true;
				_background.Play();
				_picState[5] = @"video";
			}
		}
		// Runs once per object lifetime, because _already stays true afterwards. Stopping before
		// the deadline skips the check until startRunning resets _timer.
		if (!_already && _running && Time.time > _timer + tempoPrisao)
		{
			_already = true;
			balde.renderer.enabled = false;
			gota.renderer.enabled = false;
			chave.renderer.enabled = true;
		}
		// Runs every frame regardless of _running. The first step moves _gotaAtual from -1 to 0.
		// After index 4 it reaches 5, which equals the length of 5, so it wraps to 0.
		if (Time.time > _tempoGota + 0.5f)
		{
			_tempoGota = Time.time;
			_gotaAtual++;
			if (_gotaAtual >= _texturasGota.length)
				_gotaAtual = 0;
			gota.renderer.material.mainTexture = (_texturasGota[_gotaAtual] as Texture);
		}
	}
	/// <summary>
	/// Coroutine started once from Update. It loads the audio first, then the grafites, then the
	/// fichas, yielding on most downloads so frames keep running. The states it sets here are what
	/// Update and startRunning act on later.
	/// </summary>
	public virtual IEnumerator loadData()
	{
		// Collects the first post of each slot from "audio1" to "audio4" before any download
		// starts.
		for (int i = 0; i < _audioData.Length; i++)
		{
			Array data = WPConn.getPosts(place, @"audio" + (i + 1));
			if (data.length > 0)
				_audioData[i] = (data[0] as WPPost);
			else
				_audioData[i] = null;
		}
		// For audio1 the clip is taken from the request without yielding. Update's isReadyToPlay
		// check decides when it starts.
		if (_audioData[0] != null)
		{
			WPPost post = _audioData[0];
			// An empty audio URL leaves the slot at "none", so that source stays silent.
			if (post.audio != string.Empty)
			{
				WWW www = new WWW(post.audio);
				audio1.audio.clip = www.audioClip;
				_audioState[0] = @"loading";
			}
		}
		if (_audioData[1] != null)
		{
			WPPost post = _audioData[1];
			if (post.audio != string.Empty)
			{
				WWW www = new WWW(post.audio);
				// The coroutine waits for this download before assigning the clip, so the next
				// slot's request starts only after this one finishes.
				yield return www;
				audio2.audio.clip = www.audioClip;
				_audioState[1] = @"loading";
			}
		}
		if (_audioData[2] != null)
		{
			WPPost post = _audioData[2];
			if (post.audio != string.Empty)
			{
				WWW www = new WWW(post.audio);
				yield return www;
				audio3.audio.clip = www.audioClip;
				_audioState[2] = @"loading";
			}
		}
		if (_audioData[3] != null)
		{
			WPPost post = _audioData[3];
			if (post.audio != string.Empty)
			{
				WWW www = new WWW(post.audio);
				yield return www;
				audio4.audio.clip = www.audioClip;
				_audioState[3] = @"loading";
			}
		}
		// Every remaining slot, picha2 to picha6 and all seven fichas, is handled inside this
		// branch. Without a picha1 post they keep their scene setup and _memoryData stays empty.
		Array posts = WPConn.getPosts(place, @"picha1");
		if (posts.length > 0)
		{
			WPPost post = (posts[0] as WPPost);
			// For picha1 only the picture URL is read, and _picState[0] stays "none".
			WWW www = new WWW(post.picture);
			yield return www;
			grafite1.renderer.material.mainTexture = www.texture;
			posts = WPConn.getPosts(place, @"picha2");
			if (posts.length > 0)
			{
				post = (posts[0] as WPPost);
				// A video takes priority over a picture. The movie is assigned without waiting,
				// and Update starts it once it is ready to play.
				if (post.video != string.Empty)
				{
					_picState[1] = @"videoloading";
					www = new WWW(post.video);
					grafite2.renderer.material.mainTexture = www.movie;
				}
				else
				{
					if (post.picture != string.Empty)
					{
						_picState[1] = @"picture";
						www = new WWW(post.picture);
						yield return www;
						grafite2.renderer.material.mainTexture = www.texture;
					}
					else
					{
						// A post with neither a video nor a picture hides the grafite.
						_picState[1] = @"none";
						grafite2.renderer.enabled = false;
					}
				}
			}
			else
			{
				_picState[1] = @"none";
				grafite2.renderer.enabled = false;
			}
			posts = WPConn.getPosts(place, @"picha3");
			if (posts.length > 0)
			{
				post = (posts[0] as WPPost);
				if (post.video != string.Empty)
				{
					_picState[2] = @"videoloading";
					www = new WWW(post.video);
					grafite3.renderer.material.mainTexture = www.movie;
				}
				else
				{
					if (post.picture != string.Empty)
					{
						_picState[2] = @"picture";
						www = new WWW(post.picture);
						yield return www;
						grafite3.renderer.material.mainTexture = www.texture;
					}
					else
					{
						_picState[2] = @"none";
						grafite3.renderer.enabled = false;
					}
				}
			}
			else
			{
				_picState[2] = @"none";
				grafite3.renderer.enabled = false;
			}
			posts = WPConn.getPosts(place, @"picha4");
			if (posts.length > 0)
			{
				post = (posts[0] as WPPost);
				if (post.video != string.Empty)
				{
					_picState[3] = @"videoloading";
					www = new WWW(post.video);
					grafite4.renderer.material.mainTexture = www.movie;
				}
				else
				{
					if (post.picture != string.Empty)
					{
						_picState[3] = @"picture";
						www = new WWW(post.picture);
						yield return www;
						grafite4.renderer.material.mainTexture = www.texture;
					}
					else
					{
						_picState[3] = @"none";
						grafite4.renderer.enabled = false;
					}
				}
			}
			else
			{
				_picState[3] = @"none";
				grafite4.renderer.enabled = false;
			}
			posts = WPConn.getPosts(place, @"picha5");
			if (posts.length > 0)
			{
				post = (posts[0] as WPPost);
				if (post.video != string.Empty)
				{
					_picState[4] = @"videoloading";
					www = new WWW(post.video);
					grafite5.renderer.material.mainTexture = www.movie;
				}
				else
				{
					if (post.picture != string.Empty)
					{
						_picState[4] = @"picture";
						www = new WWW(post.picture);
						yield return www;
						grafite5.renderer.material.mainTexture = www.texture;
					}
					else
					{
						_picState[4] = @"none";
						grafite5.renderer.enabled = false;
					}
				}
			}
			else
			{
				_picState[4] = @"none";
				grafite5.renderer.enabled = false;
			}
			posts = WPConn.getPosts(place, @"picha6");
			if (posts.length > 0)
			{
				post = (posts[0] as WPPost);
				if (post.video != string.Empty)
				{
					_picState[5] = @"videoloading";
					www = new WWW(post.video);
					grafite6.renderer.material.mainTexture = www.movie;
				}
				else
				{
					if (post.picture != string.Empty)
					{
						_picState[5] = @"picture";
						www = new WWW(post.picture);
						yield return www;
						grafite6.renderer.material.mainTexture = www.texture;
					}
					else
					{
						_picState[5] = @"none";
						grafite6.renderer.enabled = false;
					}
				}
			}
			else
			{
				_picState[5] = @"none";
				grafite6.renderer.enabled = false;
			}
			// Each ficha follows the same steps. With a picture, it downloads and shows the image,
			// colours its light by state, tags the ficha with the post id and stores the post.
			// Without one, it hides both the renderer and the Light, so startRunning leaves that
			// ficha inactive.
			posts = WPConn.getPosts(place, @"ficha1");
			if (posts.length > 0)
			{
				post = (posts[0] as WPPost);
				if (post.picture != string.Empty)
				{
					www = new WWW(post.picture);
					yield return www;
					ficha1.renderer.material.mainTexture = www.texture;
					// State "encontro" gives red, "desencontro" gives blue, and any other value,
					// including empty, gives gray.
					if (post.state == @"encontro")
						((FichaPrisaoScript) ficha1.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.red);
					else
					{
						if (post.state == @"desencontro")
							((FichaPrisaoScript) ficha1.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.blue);
						else
							((FichaPrisaoScript) ficha1.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.gray);
					}
					((FichaPrisaoScript) ficha1.GetComponent(typeof(FichaPrisaoScript))).myID = post.id;
					// The key is "p" plus the id, matching the lookup in fileCollision.
					// Hashtable.Add throws ArgumentException if two fichas carry posts with the
					// same id.
					_memoryData.Add(@"p" + post.id, post);
				}
				else
				{
					ficha1.renderer.enabled = false;
					(ficha1.GetComponent(typeof(Light)) as Light).enabled = false;
				}
			}
			else
			{
				ficha1.renderer.enabled = false;
				(ficha1.GetComponent(typeof(Light)) as Light).enabled = false;
			}
			posts = WPConn.getPosts(place, @"ficha2");
			if (posts.length > 0)
			{
				post = (posts[0] as WPPost);
				if (post.picture != string.Empty)
				{
					www = new WWW(post.picture);
					yield return www;
					ficha2.renderer.material.mainTexture = www.texture;
					if (post.state == @"encontro")
						((FichaPrisaoScript) ficha2.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.red);
					else
					{
						if (post.state == @"desencontro")
							((FichaPrisaoScript) ficha2.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.blue);
						else
							((FichaPrisaoScript) ficha2.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.gray);
					}
					((FichaPrisaoScript) ficha2.GetComponent(typeof(FichaPrisaoScript))).myID = post.id;
					_memoryData.Add(@"p" + post.id, post);
				}
				else
				{
					ficha2.renderer.enabled = false;
					(ficha2.GetComponent(typeof(Light)) as Light).enabled = false;
				}
			}
			else
			{
				ficha2.renderer.enabled = false;
				(ficha2.GetComponent(typeof(Light)) as Light).enabled = false;
			}
			posts = WPConn.getPosts(place, @"ficha3");
			if (posts.length > 0)
			{
				post = (posts[0] as WPPost);
				if (post.picture != string.Empty)
				{
					www = new WWW(post.picture);
					yield return www;
					ficha3.renderer.material.mainTexture = www.texture;
					if (post.state == @"encontro")
						((FichaPrisaoScript) ficha3.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.red);
					else
					{
						if (post.state == @"desencontro")
							((FichaPrisaoScript) ficha3.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.blue);
						else
							((FichaPrisaoScript) ficha3.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.gray);
					}
					((FichaPrisaoScript) ficha3.GetComponent(typeof(FichaPrisaoScript))).myID = post.id;
					_memoryData.Add(@"p" + post.id, post);
				}
				else
				{
					ficha3.renderer.enabled = false;
					(ficha3.GetComponent(typeof(Light)) as Light).enabled = false;
				}
			}
			else
			{
				ficha3.renderer.enabled = false;
				(ficha3.GetComponent(typeof(Light)) as Light).enabled = false;
			}
			posts = WPConn.getPosts(place, @"ficha4");
			if (posts.length > 0)
			{
				post = (posts[0] as WPPost);
				if (post.picture != string.Empty)
				{
					www = new WWW(post.picture);
					yield return www;
					ficha4.renderer.material.mainTexture = www.texture;
					if (post.state == @"encontro")
						((FichaPrisaoScript) ficha4.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.red);
					else
					{
						if (post.state == @"desencontro")
							((FichaPrisaoScript) ficha4.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.blue);
						else
							((FichaPrisaoScript) ficha4.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.gray);
					}
					((FichaPrisaoScript) ficha4.GetComponent(typeof(FichaPrisaoScript))).myID = post.id;
					_memoryData.Add(@"p" + post.id, post);
				}
				else
				{
					ficha4.renderer.enabled = false;
					(ficha4.GetComponent(typeof(Light)) as Light).enabled = false;
				}
			}
			else
			{
				ficha4.renderer.enabled = false;
				(ficha4.GetComponent(typeof(Light)) as Light).enabled = false;
			}
			posts = WPConn.getPosts(place, @"ficha5");
			if (posts.length > 0)
			{
				post = (posts[0] as WPPost);
				if (post.picture != string.Empty)
				{
					www = new WWW(post.picture);
					yield return www;
					ficha5.renderer.material.mainTexture = www.texture;
					if (post.state == @"encontro")
						((FichaPrisaoScript) ficha5.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.red);
					else
					{
						if (post.state == @"desencontro")
							((FichaPrisaoScript) ficha5.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.blue);
						else
							((FichaPrisaoScript) ficha5.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.gray);
					}
					((FichaPrisaoScript) ficha5.GetComponent(typeof(FichaPrisaoScript))).myID = post.id;
					_memoryData.Add(@"p" + post.id, post);
				}
				else
				{
					ficha5.renderer.enabled = false;
					(ficha5.GetComponent(typeof(Light)) as Light).enabled = false;
				}
			}
			else
			{
				ficha5.renderer.enabled = false;
				(ficha5.GetComponent(typeof(Light)) as Light).enabled = false;
			}
			posts = WPConn.getPosts(place, @"ficha6");
			if (posts.length > 0)
			{
				post = (posts[0] as WPPost);
				if (post.picture != string.Empty)
				{
					www = new WWW(post.picture);
					yield return www;
					ficha6.renderer.material.mainTexture = www.texture;
					if (post.state == @"encontro")
						((FichaPrisaoScript) ficha6.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.red);
					else
					{
						if (post.state == @"desencontro")
							((FichaPrisaoScript) ficha6.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.blue);
						else
							((FichaPrisaoScript) ficha6.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.gray);
					}
					((FichaPrisaoScript) ficha6.GetComponent(typeof(FichaPrisaoScript))).myID = post.id;
					_memoryData.Add(@"p" + post.id, post);
				}
				else
				{
					ficha6.renderer.enabled = false;
					(ficha6.GetComponent(typeof(Light)) as Light).enabled = false;
				}
			}
			else
			{
				ficha6.renderer.enabled = false;
				(ficha6.GetComponent(typeof(Light)) as Light).enabled = false;
			}
			posts = WPConn.getPosts(place, @"ficha7");
			if (posts.length > 0)
			{
				post = (posts[0] as WPPost);
				if (post.picture != string.Empty)
				{
					www = new WWW(post.picture);
					yield return www;
					ficha7.renderer.material.mainTexture = www.texture;
					if (post.state == @"encontro")
						((FichaPrisaoScript) ficha7.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.red);
					else
					{
						if (post.state == @"desencontro")
							((FichaPrisaoScript) ficha7.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.blue);
						else
							((FichaPrisaoScript) ficha7.GetComponent(typeof(FichaPrisaoScript))).setLightColor(Color.gray);
					}
					((FichaPrisaoScript) ficha7.GetComponent(typeof(FichaPrisaoScript))).myID = post.id;
					_memoryData.Add(@"p" + post.id, post);
				}
				else
				{
					ficha7.renderer.enabled = false;
					(ficha7.GetComponent(typeof(Light)) as Light).enabled = false;
				}
			}
			else
			{
				ficha7.renderer.enabled = false;
				(ficha7.GetComponent(typeof(Light)) as Light).enabled = false;
			}
			yield return null;
		}
	}
	/// <summary>
	/// Shows either balde and gota or chave, depending on whether the countdown has already
	/// finished. It also hands chave the player held by connection's ConnectionScript and restarts
	/// the countdown from the current time.
	/// </summary>
	public virtual void startRunning()
	{
		if (!_already)
		{
			balde.renderer.enabled = true;
			gota.renderer.enabled = true;
			chave.renderer.enabled = false;
		}
		else
		{
			balde.renderer.enabled = false;
			gota.renderer.enabled = false;
			chave.renderer.enabled = true;
		}
		((ChavePrisao) chave.GetComponent(typeof(ChavePrisao))).thePlayer = ((ConnectionScript) connection.GetComponent(typeof(ConnectionScript))).thePlayer;
		// Each call restarts the countdown. If a run starts at 100 and stops at 105, a restart at
		// 120 moves the swap to after 130.
		_timer = Time.time;
		// Each ficha's running flag copies its renderer's enabled state, so fichas hidden by
		// loadData stay inactive. A ficha that loadData has not reached yet keeps the visibility
		// set in the scene.
		_running = true;
		((FichaPrisaoScript) ficha1.GetComponent(typeof(FichaPrisaoScript))).running = ficha1.renderer.enabled;
		((FichaPrisaoScript) ficha2.GetComponent(typeof(FichaPrisaoScript))).running = ficha2.renderer.enabled;
		((FichaPrisaoScript) ficha3.GetComponent(typeof(FichaPrisaoScript))).running = ficha3.renderer.enabled;
		((FichaPrisaoScript) ficha4.GetComponent(typeof(FichaPrisaoScript))).running = ficha4.renderer.enabled;
		((FichaPrisaoScript) ficha5.GetComponent(typeof(FichaPrisaoScript))).running = ficha5.renderer.enabled;
		((FichaPrisaoScript) ficha6.GetComponent(typeof(FichaPrisaoScript))).running = ficha6.renderer.enabled;
		((FichaPrisaoScript) ficha7.GetComponent(typeof(FichaPrisaoScript))).running = ficha7.renderer.enabled;
	}
	/// <summary>
	/// The flag is cleared so audio that is still loading waits until the room runs again. Clips
	/// that are already playing are not stopped.
	/// </summary>
	public virtual void stopRunning()
	{
		// Also switches every ficha off. Update's countdown check is skipped until startRunning
		// resets _timer.
		_running = false;
		((FichaPrisaoScript) ficha1.GetComponent(typeof(FichaPrisaoScript))).running = false;
		((FichaPrisaoScript) ficha2.GetComponent(typeof(FichaPrisaoScript))).running = false;
		((FichaPrisaoScript) ficha3.GetComponent(typeof(FichaPrisaoScript))).running = false;
		((FichaPrisaoScript) ficha4.GetComponent(typeof(FichaPrisaoScript))).running = false;
		((FichaPrisaoScript) ficha5.GetComponent(typeof(FichaPrisaoScript))).running = false;
		((FichaPrisaoScript) ficha6.GetComponent(typeof(FichaPrisaoScript))).running = false;
		((FichaPrisaoScript) ficha7.GetComponent(typeof(FichaPrisaoScript))).running = false;
	}
	/// <summary>
	/// Receives the id passed to collisionCall. It forwards only ids that loadData stored, so
	/// fichas without a picture, or whose download has not finished, are ignored. The stored post
	/// goes to adicionaMemoria on the GerenciadorMemoria of connection's player.
	/// </summary>
	public virtual void fileCollision(int id)
	{
		if (_memoryData.ContainsKey(@"p" + id))
			((GerenciadorMemoria) ((ConnectionScript) connection.GetComponent(typeof(ConnectionScript))).thePlayer.GetComponent(typeof(GerenciadorMemoria))).adicionaMemoria(_memoryData[@"p" + id] as WPPost);
	}
}
