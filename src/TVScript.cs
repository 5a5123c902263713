/*
 * Plays a ring of posts on this object's renderer as video, picture or audio, and fills the
 * inventory's memory display when the connection object's player comes within 10 units. addMemory
 * queues posts into a fixed array of maximum slots. Each frame, Update starts the readied media
 * and starts playNext as a coroutine when an item ends, when its picture time runs out, or when a
 * post had nothing to play. playNext sets _mode and _loading, and Update reads them to know what
 * to wait for. After a collision, podeColidir stays false until the inventory closes its memory
 * views and tempo seconds pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class TVScript : MonoBehaviour
{
	public int maximum = 12;
	public Texture audioTexture;
	public int pictureTime = 15;

	//INFORMAÇÕES INTERNAS
	[NonSerialized]
	WPPost[] _data;
	
	[NonSerialized]
	int _current = -1;
	
	[NonSerialized]
	int _total;
	
	[NonSerialized]
	string _mode = string.Empty;
	
	[NonSerialized]
	bool _loading;
	
	[NonSerialized]
	int _startTime;
	
	[NonSerialized]
	bool _forceNext;
	//
	
	//COLISAO
	public GameObject conexao;
	private bool podeColidir = true;
	private int _timer;
	public float tempo = 5;
	//
	
	public virtual void  Start () 
	{
		// Sized once from maximum; addMemory shifts entries up to index maximum-1, which matches
		// this length.
		_data = new WPPost[maximum];
		_timer = (int)Time.time;
	}
	
	public virtual void  Update () 
	{
		if(podeColidir)
		{
			checaColisao();
		}
		else
		{
			// Re-arms only with both memory views closed and more than tempo seconds since _timer.
			// _timer is truncated to whole seconds, so with tempo 5 and Time.time 12.8 at the last
			// reset (_timer 12), the wait ends just after 17.
			if(GameObject.Find("Inventario").GetComponent<inventarioScript>().vendoTodasMemo==false && GameObject.Find("Inventario").GetComponent<inventarioScript>().vendoUmaMemo == false && (Time.time-_timer > tempo))
			{
				_timer = (int)Time.time;
				podeColidir = true;

				var inventarioRef = GameObject.Find("Inventario");
				inventarioRef.GetComponent<inventarioScript>().interacaoComMemo = false;
			}
		}	
		if (_total > 0) 
		{
			if (_forceNext)
			{
				// A post with no media sets _forceNext, so the following slot starts on the next
				// frame.
				StartCoroutine(playNext());
			} 
			else if(_loading) 
			{
				if(_mode =="video")
				{
					// Waits until the streamed movie is ready, then plays it once and routes its
					// sound through the AudioSource. Until then _loading stays true and the
					// end-of-item checks below are skipped.
					var video = renderer.material.mainTexture as MovieTexture;
					if(video!=null) 
					{
						if(video.isPlaying==false) 
						{
							if(video.isReadyToPlay)
							{
								video.loop = false;
								video.Play();
								audio.clip = video.audioClip;
								audio.Play();
								_loading = false;
							}
						}
					}
				}
				else if(_mode =="audio")
				{
					if((audio.clip!=null)&&(!audio.isPlaying)&&(audio.clip.isReadyToPlay))
					{
						audio.loop = false;
						audio.Play();
						_loading = false;
					}
				}
				else 
				{
					// Pictures need no readiness wait, so loading ends at once.
					_loading = false;
				}
			}
			else 
			{
				if (_mode == "video") 
				{
					var video1 = renderer.material.mainTexture as MovieTexture;
					if (!video1.isPlaying) 
					{
						StartCoroutine (playNext ());
					}
				}
				else if(_mode =="audio")
				{
					if (!audio.isPlaying) 
					{
						StartCoroutine (playNext ());
					}
				}
				else 
				{
					// A picture stays pictureTime seconds from _startTime, counted in whole
					// seconds.
					if (Time.time > _startTime + pictureTime) 
					{
						StartCoroutine (playNext ());
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Inserts the post right after the current one so it plays next. With _current 2, entries 3 to
	/// _total-1 each move up one slot. _total stops growing at maximum, and a full list drops its
	/// last entry; after the last slot, the next is slot 0.
	/// </summary>
	public virtual void  addMemory (WPPost post) 
	{
		if (_total == 0) 
		{
			_data[0] = post;
		}
		else 
		{
			int next = (_current + 1) % maximum;
			// With maximum 12, _total 12 and _current 11, next wraps to 0 and entries 0 to 10 each
			// move up a slot, so the new post lands in slot 0 and the old slot 11 is overwritten.
			for (int i = Mathf.Min(_total, maximum - 1) - 1; i >= next; i--) 
				_data[i+1] = _data[i];
			
			_data[next] = post;
		}
		
		if (_total < maximum)
			_total++;
	}
	
	public virtual IEnumerator  playNext () 
	{
		// Cleared first; the empty-post branch at the end may set it again.
		_forceNext = false;
		_current++;
		
		// Wraps over filled slots only, not over maximum: with _total 3 the order is 0, 1, 2, 0.
		if (_current >= _total)
			_current = 0;
		
		WPPost pData = _data[_current];
		
		// Stops the previous item's playback before _mode is cleared, since the cleared mode no
		// longer tells which source was active.
		if (_mode == "video") 
		{
			var video = renderer.material.mainTexture as MovieTexture;
			video.Stop();
			audio.Stop();
		}
		else if(_mode =="audio")
		{
			audio.Stop();
		}
		
		_mode = string.Empty;
		
		WWW loader = null;
		_startTime = (int)Time.time;
		_loading = false;
		// The first non-empty field wins, tried as memory video, picture, audio, then active
		// video, picture, audio, then plain video, picture, audio.
		if (pData.memoryVideo != string.Empty) 
		{
			_mode = "video";
			
			// Video is not awaited: the movie texture is assigned while still streaming, and
			// _loading hands the start over to Update.
			loader = new WWW(pData.memoryVideo);
			renderer.material.mainTexture = loader.movie;
			_loading = true;
		}
		else if (pData.memoryPicture != string.Empty) 
		{
			_mode = "picture";
			
			loader = new WWW(pData.memoryPicture);
			// The picture is awaited before the texture swaps. _startTime was set before the
			// download, so download time counts toward pictureTime.
			yield return loader;
			
			renderer.material.mainTexture = loader.texture;
		}
		else if (pData.memoryAudio != string.Empty) 
		{
			loader = new WWW(pData.memoryAudio);
			yield return loader;
			
			// Set only once the clip is here: while the mode is "audio", Update takes a silent
			// source for a clip that has ended and moves on.
			_mode = "audio";
			audio.clip = loader.audioClip;
			renderer.material.mainTexture = audioTexture;
			_loading = true;
		}
		else if (pData.videoActive != string.Empty) 
		{
			_mode = "video";
			
			loader = new WWW(pData.videoActive);
			renderer.material.mainTexture = loader.movie;
			_loading = true;
		}
		else if (pData.pictureActive != string.Empty) 
		{
			_mode = "picture";
			
			loader = new WWW(pData.pictureActive);
			yield return loader;
			
			renderer.material.mainTexture = loader.texture;
		}
		else if (pData.audioActive != string.Empty) 
		{		
			var hasPicture = false;
			// A picture that goes with the active audio is loaded first and shown instead of
			// audioTexture.
			if(pData.picture != string.Empty) 
			{
				hasPicture = true;
				
				loader = new WWW(pData.picture);
				yield return loader;
				
				renderer.material.mainTexture = loader.texture;
			}
			
			loader = new WWW(pData.audioActive);
			yield return loader;
			_mode = "audio";
			audio.clip = loader.audioClip;
			
			if(!hasPicture) 
				renderer.material.mainTexture = audioTexture;
			_loading = true;
		}
		else if (pData.video != string.Empty) 
		{
			_mode = "video";
			
			loader = new WWW(pData.video);
			renderer.material.mainTexture = loader.movie;
			_loading = true;
		}
		else if (pData.picture != string.Empty) 
		{
			_mode = "picture";
			
			loader = new WWW(pData.picture);
			yield return loader;
			
			renderer.material.mainTexture = loader.texture;
		}
		else if (pData.audio != string.Empty) 
		{
			loader = new WWW(pData.audio);
			yield return loader;

			_mode = "audio";
			audio.clip = loader.audioClip;
			renderer.material.mainTexture = audioTexture;
			_loading = true;
		}
		else 
		{
			// Nothing to play here, so Update calls playNext again on the next frame.
			_forceNext = true;
		}
	}
	
	public virtual void  checaColisao () 
	{	
		var player = conexao.GetComponent<ConnectionScript>().thePlayer;
		if(player!=null)
		{
			var dist = Vector3.Distance(this.transform.position, player.transform.position);
			if(dist < 10f)
			{	
				var inventarioRef = GameObject.Find("Inventario");
				player.GetComponent<GerenciadorMemoria>().vendoMemorias = true;
				inventarioRef.GetComponent<inventarioScript>().displayAberto = true;	
				var memorias = player.GetComponent<GerenciadorMemoria>().enviaMemos();
				inventarioRef.GetComponent<inventarioScript>().mandaMemos(memorias);
				inventarioRef.GetComponent<inventarioScript>().precisaAtualizar = true;
				inventarioRef.GetComponent<inventarioScript>().interacaoComMemo = true;
				// Disarms the check so the inventory is filled once per approach; Update re-arms
				// it.
				podeColidir = false;	
			}
		}
	}
}
