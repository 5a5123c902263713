/*
 * Places a post's content on an object in the world that always faces the camera. Once the
 * WordPress connection is ready, it takes the first post for its ponto and hotspot and shows its
 * idle content through carregaDescanso. When the player comes within distanciaDisparo, dispara
 * swaps in the active content and adds the post to the player's GerenciadorMemoria. Update starts
 * any movie or clip once it is ready, and returns to idle when active media ends or, for pictures
 * and text, after tempoAtivo seconds. The mode strings and the _loading, _active and loaded flags
 * are the state these methods share.
 */
using System.Collections;
using UnityEngine;

public class MiudezaScript : MonoBehaviour
{
    public WordPress WPConnect;
    public ConnectionScript connection;
    public string ponto;
    public string hotspot;
    public GameObject imagem;
    public GameObject luz;
    /// <summary>
    /// Distance in world units between the image and the player that starts the active content.
    /// </summary>
    public int distanciaDisparo = 5;
    /// <summary>
    /// Seconds a picture or text stays active before returning to idle; audio and video end by
    /// finishing playback instead.
    /// </summary>
    public int tempoAtivo = 10;
    
    private WPPost _data;
    private bool _ready;
    /// <summary>
    /// Set by carregaDescanso to "video", "picture", "audio" or "text", or left empty; Update only
    /// acts on "video" and "audio".
    /// </summary>
    private string _idleMode = string.Empty;
    /// <summary>
    /// Set by dispara. When a picture or text comes with active audio, it ends as "audio", so the
    /// end of the clip, not tempoAtivo, ends the active state.
    /// </summary>
    private string _actMode = string.Empty;
    /// <summary>
    /// True from the moment a movie or clip is assigned until Update starts playing it.
    /// </summary>
    private bool _loading = false;
    private bool _active = false;
    private float _dist;
    private float _actTime;
    /// <summary>
    /// Latch so that one approach triggers dispara once. It clears only when the player is measured
    /// beyond the distance, and that measurement happens only while idle.
    /// </summary>
    private bool _tooClose = false;
    /// <summary>
    /// Cached idle and active content. The matching loaded flags say whether the cache can be
    /// reused; for video and audio, Update sets them only once playback starts.
    /// </summary>
    private object _idleContent;
    private object _activeContent;
    private bool _idleLoaded = false;
    private bool _activeLoaded = false;
    
    public virtual void Start()
    {
        // Hidden until some content has been assigned.
        imagem.renderer.enabled = false;
    }
    
    public virtual void Update()
    {
        // Readiness is checked until the connection reports it, then posts are fetched only once.
        // With no posts, _data stays null, so the distance check below never triggers dispara.
        if (!_ready)
        {
            if (WPConnect.ready)
            {
                _ready = true;
                UnityScript.Lang.Array localPosts = WPConnect.getPosts(ponto, hotspot);
                if (localPosts.length > 0)
                {
                    _data = (localPosts[0] as WPPost);
                    StartCoroutine("carregaDescanso");
                }
            }
        }
        else
        {
            // Turns the image toward the camera, with world up as the up direction.
            imagem.transform.LookAt(connection.theCamera.transform.position, -Vector3.down);
            
            if (!_active)
            {
                // The idle movie comes from an unawaited WWW load, so it is started here once
                // ready, looping, with its own audio track on this object's AudioSource.
                if (_idleMode == "video")
                {
                    MovieTexture movie = (imagem.renderer.material.mainTexture as MovieTexture);
                    if (((movie != null) && !movie.isPlaying) && movie.isReadyToPlay)
                    {
                        audio.clip = movie.audioClip;
                        movie.loop = true;
                        audio.loop = true;
                        movie.Play();
                        audio.Play();
                        imagem.renderer.enabled = true;
                        _loading = false;
                        _idleLoaded = true;
                    }
                }
                else if (_idleMode == "audio")
                {
                    if (((audio.clip != null) && !audio.isPlaying) && audio.clip.isReadyToPlay)
                    {
                        audio.loop = true;
                        audio.Play();
                        _loading = false;
                        _idleLoaded = true;
                    }
                }
                
                // Both the player and a post are needed before distance is measured.
                if (connection.thePlayer != null && _data != null)
                {
                    _dist = Vector3.Distance(imagem.transform.position, connection.thePlayer.transform.position);
                    // For example, with distanciaDisparo 5: the player at 4.9 starts dispara,
                    // staying at 4 does nothing more, and moving out to 6 re-arms the trigger.
                    if (_dist < distanciaDisparo)
                    {
                        if (!_tooClose)
                        {
                            StartCoroutine("dispara");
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
                // First phase of the active state: start the media once it is ready, without
                // looping, so that it can end.
                if (_loading)
                {
                    if (_actMode == "video")
                    {
                        MovieTexture movie = (imagem.renderer.material.mainTexture as MovieTexture);
                        if (((movie != null) && !movie.isPlaying) && movie.isReadyToPlay)
                        {
                            audio.clip = movie.audioClip;
                            movie.loop = false;
                            audio.loop = false;
                            movie.Play();
                            audio.Play();
                            imagem.renderer.enabled = true;
                            _loading = false;
                            _activeLoaded = true;
                        }
                    }
                    else if (_actMode == "audio")
                    {
                        if (((audio.clip != null) && !audio.isPlaying) && audio.clip.isReadyToPlay)
                        {
                            audio.loop = false;
                            audio.Play();
                            _loading = false;
                            _activeLoaded = true;
                        }
                    }
                }
                else if (_actMode == "video")
                {
                    MovieTexture movie = (imagem.renderer.material.mainTexture as MovieTexture);
                    if (((movie != null) && !movie.isPlaying))
                    {
                        audio.Stop();
                        _active = false;
                        StartCoroutine("carregaDescanso");
                    }
                }
                else if (_actMode == "audio")
                {
                    if (!audio.isPlaying)
                    {
                        _active = false;
                        StartCoroutine("carregaDescanso");
                    }
                }
                
                // For example, triggered at 30 seconds with tempoAtivo 10, idle returns after 40
                // seconds. Download time inside dispara counts toward this, since _actTime is set
                // before any yield.
                if ((_actMode == "picture") || (_actMode == "text"))
                {
                    if (Time.time > (_actTime + tempoAtivo))
                    {
                        _active = false;
                        StartCoroutine("carregaDescanso");
                    }
                }
            }
        }
    }
    
    public virtual IEnumerator dispara()
    {
        // Timing, the latch and _active are all set before the first yield, so Update neither
        // retriggers nor measures distance while content loads.
        _actTime = Time.time;
        _tooClose = true;
        _active = true;
        imagem.renderer.enabled = false;
        _loading = false;
        _actMode = string.Empty;
        // Tries sources in order: active video, active picture, idle picture, active audio, and
        // otherwise the text field. _data is assigned only once, so each trigger takes the same
        // branch and the single _activeContent cache holds one kind.
        if (_data.videoActive != string.Empty)
        {
            _actMode = "video";
            _loading = true;
            if (_activeLoaded)
            {
                imagem.renderer.material.mainTexture = (_activeContent as MovieTexture);
            }
            else
            {
                // Not awaited. The movie is assigned at once and Update plays it when ready, which
                // is also when _activeLoaded becomes true.
                WWW loader = new WWW(_data.videoActive);
                imagem.renderer.material.mainTexture = loader.movie;
                _activeContent = loader.movie;
            }
        }
        else if (_data.pictureActive != string.Empty)
        {
            _actMode = "picture";
            if (_activeLoaded)
            {
                imagem.renderer.material.mainTexture = (_activeContent as Texture);
            }
            else
            {
                WWW loader = new WWW(_data.pictureActive);
                // Waits for the picture download before showing it; only this branch sets
                // _activeLoaded itself.
                yield return loader;
                imagem.renderer.material.mainTexture = loader.texture;
                _activeContent = loader.texture;
                _activeLoaded = true;
            }
            imagem.renderer.enabled = true;
            // The active audio clip is not cached in this branch, because _activeContent already
            // holds the picture.
            if (_data.audioActive != string.Empty)
            {
                _actMode = "audio";
                _loading = true;
                WWW loader = new WWW(_data.audioActive);
                audio.clip = loader.audioClip;
            }
        }
        else if (_data.picture != string.Empty)
        {
            _actMode = "picture";
            // Reuses the idle texture only when the idle content was a picture that finished
            // loading.
            if ((_idleMode == "picture") && _idleLoaded)
            {
                imagem.renderer.material.mainTexture = (_idleContent as Texture);
            }
            else
            {
                WWW loader = new WWW(_data.picture);
                yield return loader;
                imagem.renderer.material.mainTexture = loader.texture;
            }
            imagem.renderer.enabled = true;
            if (_data.audioActive != string.Empty)
            {
                _actMode = "audio";
                _loading = true;
                if (_activeLoaded)
                {
                    audio.clip = (_activeContent as AudioClip);
                }
                else
                {
                    WWW loader = new WWW(_data.audioActive);
                    audio.clip = loader.audioClip;
                    _activeContent = loader.audioClip;
                }
            }
        }
        else if (_data.audioActive != string.Empty)
        {
            _actMode = "audio";
            _loading = true;
            if (_activeLoaded)
            {
                audio.clip = (_activeContent as AudioClip);
            }
            else
            {
                WWW loader = new WWW(_data.audioActive);
                audio.clip = loader.audioClip;
                _activeContent = loader.audioClip;
            }
        }
        else
        {
            _actMode = "text";
            // The text field is fetched as a URL, and the response is shown as a texture.
            WWW loader = new WWW(_data.text);
            yield return loader;
            imagem.renderer.material.mainTexture = loader.texture;
            imagem.renderer.enabled = true;
            if (_data.audioActive != string.Empty)
            {
                _actMode = "audio";
                _loading = true;
                if (_activeLoaded)
                {
                    audio.clip = (_activeContent as AudioClip);
                }
                else
                {
                    WWW audioLoader = new WWW(_data.audioActive);
                    audio.clip = audioLoader.audioClip;
                    _activeContent = audioLoader.audioClip;
                }
            }
        }
        ((GerenciadorMemoria)connection.thePlayer.GetComponent(typeof(GerenciadorMemoria))).adicionaMemoria(_data);
    }
    /// <summary>
    /// Restores the idle content in the order video, picture with optional audio, audio alone, then
    /// text. It then colours and enables the light according to the post's state.
    /// </summary>
    public virtual IEnumerator carregaDescanso()
    {
        imagem.renderer.enabled = false;
        _loading = false;
        _idleMode = string.Empty;
        if (_data.video != string.Empty)
        {
            _idleMode = "video";
            _loading = true;
            if (_idleLoaded)
            {
                imagem.renderer.material.mainTexture = (_idleContent as MovieTexture);
                // Stopped so that Update starts it again, with its sound, once it is idle again.
                (_idleContent as MovieTexture).Stop();
            }
            else
            {
                // Not awaited; Update starts the movie when ready and then sets _idleLoaded.
                WWW loader = new WWW(_data.video);
                _idleContent = loader.movie;
                imagem.renderer.material.mainTexture = loader.movie;
            }
        }
        else if (_data.picture != string.Empty)
        {
            _idleMode = "picture";
            if (_idleLoaded)
            {
                imagem.renderer.material.mainTexture = (_idleContent as Texture);
            }
            else
            {
                WWW loader = new WWW(_data.picture);
                yield return loader;
                imagem.renderer.material.mainTexture = loader.texture;
                _idleContent = loader.texture;
                _idleLoaded = true;
            }
            imagem.renderer.enabled = true;
            // The picture stays visible while the idle clip is loaded. The clip is not cached,
            // because _idleContent holds the picture.
            if (_data.audio != string.Empty)
            {
                _idleMode = "audio";
                _loading = true;
                WWW loader = new WWW(_data.audio);
                audio.clip = loader.audioClip;
            }
        }
        else if (_data.audio != string.Empty)
        {
            // If a clip is still playing, the idle mode stays empty and no idle audio is set up.
            if (!audio.isPlaying)
            {
                _idleMode = "audio";
                _loading = true;
                if (_idleLoaded)
                {
                    audio.clip = (_idleContent as AudioClip);
                }
                else
                {
                    WWW loader = new WWW(_data.audio);
                    audio.clip = loader.audioClip;
                    _idleContent = loader.audioClip;
                }
            }
        }
        else
        {
            _idleMode = "text";
            if (_idleLoaded)
            {
                imagem.renderer.material.mainTexture = (_idleContent as Texture);
            }
            else
            {
                WWW loader = new WWW(_data.text);
                yield return loader;
                imagem.renderer.material.mainTexture = loader.texture;
                _idleContent = loader.texture;
                _idleLoaded = true;
            }
            imagem.renderer.enabled = true;
        }
        // "encontro" lights red, "desencontro" blue and any other state gray. The light is enabled
        // only after the idle content above is in place.
        if (_data.state == "encontro")
        {
            ((Light)luz.GetComponent(typeof(Light))).color = Color.red;
        }
        else if (_data.state == "desencontro")
        {
            ((Light)luz.GetComponent(typeof(Light))).color = Color.blue;
        }
        else
        {
            ((Light)luz.GetComponent(typeof(Light))).color = Color.gray;
        }
        ((Light)luz.GetComponent(typeof(Light))).enabled = true;
    }
}
