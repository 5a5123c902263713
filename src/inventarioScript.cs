/*
 * Runs a two-panel memory viewer in "alone" mode. The "todasMemo" panel lists icons, which
 * atualizaMemos downloads for the posts that mandaMemos copied. The "umaMemo" panel's "conteudo"
 * child shows one post's video, picture or audio, loaded by preencheUmaMemo. Update reads the
 * public flags displayAberto, precisaAtualizar, vendoTodasMemo and vendoUmaMemo each frame to hide
 * panels, refill the list, keep media playing through tocaMemo and route mouse clicks.
 * atualizaMemos reads _copiaMemos, so mandaMemos has to have filled it first. OnGUI passes the
 * shown post to the player's GerenciadorMemoria.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class inventarioScript : MonoBehaviour
{
	public bool displayAberto;
	public bool precisaAtualizar;
	public bool vendoTodasMemo;
	public bool vendoUmaMemo;
	/// <summary>
	/// Shallow copy of the posts from mandaMemos: the array is new, but its elements are the
	/// caller's objects. atualizaMemos reads it by index.
	/// </summary>
	private UnityScript.Lang.Array _copiaMemos;
	public Texture fundoMemo;
	public GameObject conexao;
	public WordPress WPConn;
	/// <summary>
	/// One of "video", "picture", "audio" or null. preencheUmaMemo sets it, and null keeps tocaMemo
	/// idle. It is cleared whenever the display is closed.
	/// </summary>
	private string _textureMode;
	public bool buttomMemo;
	public bool interacaoComMemo;
	public bool colisaoComPlayer;
	/// <summary>
	/// Post shown in the detail panel, taken from the clicked slot's memo component. It is nulled
	/// when going back to the list.
	/// </summary>
	private WPPost pData;
	/// <summary>
	/// Number of icon slots that the last atualizaMemos run actually filled.
	/// </summary>
	public int numMemosDisplay;
	
	public virtual void Start()
	{
		this.precisaAtualizar = false;
		this.displayAberto = false;
		this.vendoTodasMemo = false;
		this.vendoUmaMemo = false;
		this.buttomMemo = false;
		this.interacaoComMemo = false;
	}
	
	public virtual void Update()
	{
		// Nothing happens until ConnectionScript on conexao has a player, so conexao must carry
		// that component.
		GameObject thePlayer = ((ConnectionScript) this.conexao.GetComponent(typeof(ConnectionScript))).thePlayer;
		if (thePlayer == null)
		{
			return;
		}
		if (((ConnectionScript) this.conexao.GetComponent(typeof(ConnectionScript))).mode == "alone")
		{
			// While closed, every panel and its children are deactivated, except children named
			// "botao_fechar". Those keep their own state, so they come back when their panel is
			// reactivated.
			if (!this.displayAberto)
			{
				foreach (Transform painel in this.transform)
				{
					foreach (Transform elemento in painel)
					{
						if (elemento.gameObject.name != "botao_fechar")
						{
							elemento.gameObject.active = false;
						}
					}
					painel.gameObject.active = false;
				}
				this._textureMode = null;
			}
			else
			{
				if (this.precisaAtualizar)
				{
					// atualizaMemos clears precisaAtualizar before its first yield, and
					// StartCoroutine runs that far at once, so the list is rebuilt only once per
					// request.
					StartCoroutine_Auto(atualizaMemos());
				}
				if (this.vendoUmaMemo)
				{
					// tocaMemo is called every frame while one memo is open. It only starts media
					// that is stopped, so a finished movie or clip restarts on the next frame.
					if (this._textureMode != null)
					{
						this.tocaMemo();
					}
				}
				if (Input.GetMouseButtonDown(0))
				{
					this.buttomMemo = true;
					if (this.vendoTodasMemo)
					{
						foreach (Transform painel in this.transform)
						{
							if (painel.gameObject.name == "todasMemo")
							{
								foreach (Transform elemento in painel)
								{
									if (elemento.gameObject.name == "botao_fechar")
									{
										// The close button on the list resets both flags, tells
										// the player's GerenciadorMemoria it is no longer viewing
										// memories, and hides everything like the closed state
										// does.
										if (elemento.guiTexture.HitTest(Input.mousePosition))
										{
											this.vendoTodasMemo = false;
											this.displayAberto = false;
											GameObject jogador = ((ConnectionScript) this.conexao.GetComponent(typeof(ConnectionScript))).thePlayer;
											((GerenciadorMemoria) jogador.GetComponent(typeof(GerenciadorMemoria))).vendoMemorias = false;
											foreach (Transform painelFechar in this.transform)
											{
												foreach (Transform elementoFechar in painelFechar)
												{
													if (elementoFechar.gameObject.name != "botao_fechar")
													{
														elementoFechar.gameObject.active = false;
													}
												}
												painelFechar.gameObject.active = false;
											}
										}
									}
									else if (elemento.gameObject.name != "botao_fechar" && elemento.gameObject.active)
									{
										// Only active slots react, so empty slots left by
										// atualizaMemos can't be opened.
										if (elemento.guiTexture.HitTest(Input.mousePosition))
										{
											foreach (Transform painelMemo in this.transform)
											{
												if (painelMemo.gameObject.name == "umaMemo")
												{
													painelMemo.gameObject.active = true;
												}
												else
												{
													painelMemo.gameObject.active = false;
												}
											}
											// The clicked slot is passed along because
											// preencheUmaMemo reads its memo component to get the
											// post.
											StartCoroutine_Auto(preencheUmaMemo(elemento));
											this.vendoTodasMemo = false;
											this.vendoUmaMemo = true;
										}
									}
								}
							}
						}
					}
					else if (this.vendoUmaMemo)
					{
						foreach (Transform painel in this.transform)
						{
							if (painel.gameObject.name == "umaMemo")
							{
								foreach (Transform elemento in painel)
								{
									if (elemento.gameObject.name == "botao_fechar")
									{
										if (elemento.guiTexture.HitTest(Input.mousePosition))
										{
											this.vendoUmaMemo = false;
											this.vendoTodasMemo = true;
											this.pData = null;
											foreach (Transform painelVoltar in this.transform)
											{
												if (painelVoltar.gameObject.name == "umaMemo")
												{
													// GameObject.Find only returns active objects, so
													// "conteudo" is cleared before its panel is
													// deactivated on the next line.
													UnityEngine.GameObject.Find("conteudo").guiTexture.texture = null;
													UnityEngine.GameObject.Find("conteudo").audio.clip = null;
													painelVoltar.gameObject.active = false;
												}
												else
												{
													painelVoltar.gameObject.active = true;
												}
											}
										}
									}
									else if (elemento.gameObject.name == "conteudo")
									{
										if (elemento.guiTexture.HitTest(Input.mousePosition))
										{
											if (this._textureMode == "video")
											{
												MovieTexture movieTexture = elemento.guiTexture.texture as MovieTexture;
												// Replays only once the movie is there and neither
												// picture nor sound is running, then rebinds the
												// movie's sound track to the AudioSource so both
												// start together.
												if (movieTexture != null && !movieTexture.isPlaying && !elemento.audio.isPlaying)
												{
													movieTexture.Stop();
													movieTexture.Play();
													elemento.audio.Stop();
													elemento.audio.clip = movieTexture.audioClip;
													elemento.audio.Play();
												}
											}
											if (this._textureMode == "audio")
											{
												// On click, an audio memo replays only when its clip
												// exists and has finished loading.
												if (!elemento.audio.isPlaying)
												{
													if (elemento.audio.clip != null && elemento.audio.clip.isReadyToPlay)
													{
														elemento.audio.Play();
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Copies element by element into a new array, so later changes to the caller's array don't
	/// change which posts are listed.
	/// </summary>
	public virtual void mandaMemos(UnityScript.Lang.Array memorias)
	{
		this._copiaMemos = new UnityScript.Lang.Array();
		int indice = 0;
		while (indice < memorias.length)
		{
			this._copiaMemos.Push(memorias[indice]);
			indice++;
		}
	}
	
	/// <summary>
	/// Icons are fetched one at a time, and each download is awaited before the next starts. A post
	/// lands in the slot named "memo" plus its index plus one. Non-WPPost entries, posts with no
	/// icon and failed downloads leave their slot unchanged and uncounted.
	/// </summary>
	public virtual IEnumerator atualizaMemos()
	{
		this.precisaAtualizar = false;
		this.numMemosDisplay = 0;
		foreach (Transform child in this.transform)
		{
			if (child.gameObject.name == "todasMemo")
			{
				child.gameObject.active = true;
				this.vendoTodasMemo = true;
				WWW loader = null;
				int numeroMemo = 1;
				int i = 0;
				while (i < this._copiaMemos.length)
				{
					WPPost post = this._copiaMemos[i] as WPPost;
					if (post != null)
					{
						if (post.memoryIcon != null)
						{
							loader = new WWW(post.memoryIcon);
							yield return loader;
							if (string.IsNullOrEmpty(loader.error))
							{
								// Example: the post at index 2 goes to the child named "memo3".
								numeroMemo = i + 1;
								foreach (Transform lugar in child)
								{
									if (lugar.name == "memo" + numeroMemo)
									{
										((memo) lugar.GetComponent(typeof(memo))).memoria = post;
										lugar.guiTexture.texture = null;
										lugar.guiTexture.texture = loader.texture;
										lugar.active = true;
										this.numMemosDisplay += 1;
										break;
									}
								}
							}
						}
					}
					i++;
				}
				// Any child named "todasMemo" moves on to the next child, but the first other name
				// ends the loop. The list panel must therefore come before other panels in the
				// hierarchy to be filled.
				continue;
			}
			break;
		}
	}
	
	/// <summary>
	/// A movie starts only once isReadyToPlay is true, and its AudioSource starts with it, so
	/// picture and sound begin together.
	/// </summary>
	public virtual void tocaMemo()
	{
		foreach (Transform painel in this.transform)
		{
			if (painel.gameObject.name == "umaMemo")
			{
				foreach (Transform elemento in painel)
				{
					if (elemento.gameObject.name == "conteudo")
					{
						if (this._textureMode == "video")
						{
							MovieTexture movieTexture = elemento.guiTexture.texture as MovieTexture;
							if (movieTexture != null && !movieTexture.isPlaying)
							{
								if (movieTexture.isReadyToPlay)
								{
									movieTexture.Play();
									elemento.audio.Play();
								}
							}
							continue;
						}
						if (this._textureMode == "audio")
						{
							if (elemento.audio.clip != null)
							{
								if (!elemento.audio.isPlaying)
								{
									if (elemento.audio.clip.isReadyToPlay)
									{
										elemento.audio.Play();
									}
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Picks the first non-empty source in this order: memoryVideo, memoryPicture, memoryAudio,
	/// videoActive, pictureActive, audioActive, video, picture, audio. _textureMode is set before
	/// each download, so tocaMemo runs meanwhile; its null and ready checks keep it idle until
	/// content arrives.
	/// </summary>
	public virtual IEnumerator preencheUmaMemo(Transform guiMemo)
	{
		this._textureMode = null;
		foreach (Transform child in this.transform)
		{
			if (child.gameObject.name == "umaMemo")
			{
				foreach (Transform lugar in child)
				{
					if (lugar.gameObject.name == "conteudo")
					{
						lugar.guiTexture.texture = null;
						lugar.gameObject.active = true;
						this.pData = ((memo) guiMemo.GetComponent(typeof(memo))).memoria;
						if (this.pData.memoryVideo != string.Empty)
						{
							this._textureMode = "video";
							WWW loader = new WWW(this.pData.memoryVideo);
							yield return loader;
							lugar.guiTexture.texture = null;
							lugar.guiTexture.texture = loader.movie;
							MovieTexture m = lugar.guiTexture.texture as MovieTexture;
							lugar.audio.clip = m.audioClip;
						}
						else if (this.pData.memoryPicture != string.Empty)
						{
							this._textureMode = "picture";
							WWW loader = new WWW(this.pData.memoryPicture);
							yield return loader;
							lugar.guiTexture.texture = null;
							lugar.guiTexture.texture = loader.texture;
						}
						else if (this.pData.memoryAudio != string.Empty)
						{
							this._textureMode = "audio";
							WWW loader = new WWW(this.pData.memoryAudio);
							yield return loader;
							((AudioSource) lugar.GetComponent(typeof(AudioSource))).clip = loader.audioClip;
							WWW loader2 = new WWW(this.pData.memoryIcon);
							yield return loader2;
							if (string.IsNullOrEmpty(loader2.error))
							{
								lugar.guiTexture.texture = null;
								lugar.guiTexture.texture = loader2.texture;
							}
						}
						else if (this.pData.videoActive != string.Empty)
						{
							this._textureMode = "video";
							WWW loader = new WWW(this.pData.videoActive);
							lugar.guiTexture.texture = null;
							lugar.guiTexture.texture = loader.movie;
							MovieTexture m = lugar.guiTexture.texture as MovieTexture;
							lugar.audio.clip = m.audioClip;
						}
						else if (this.pData.pictureActive != string.Empty)
						{
							this._textureMode = "picture";
							WWW loader = new WWW(this.pData.pictureActive);
							yield return loader;
							lugar.guiTexture.texture = null;
							lugar.guiTexture.texture = loader.texture;
						}
						else if (this.pData.audioActive != string.Empty)
						{
							this._textureMode = "audio";
							WWW loader = new WWW(this.pData.audioActive);
							yield return loader;
							((AudioSource) lugar.GetComponent(typeof(AudioSource))).clip = loader.audioClip;
							WWW loader2 = new WWW(this.pData.memoryIcon);
							yield return loader2;
							if (string.IsNullOrEmpty(loader2.error))
							{
								lugar.guiTexture.texture = null;
								lugar.guiTexture.texture = loader2.texture;
							}
						}
						else if (this.pData.video != string.Empty)
						{
							this._textureMode = "video";
							WWW loader = new WWW(this.pData.video);
							yield return loader;
							lugar.guiTexture.texture = null;
							lugar.guiTexture.texture = loader.movie;
							MovieTexture m = lugar.guiTexture.texture as MovieTexture;
							lugar.audio.clip = m.audioClip;
						}
						else if (this.pData.picture != string.Empty)
						{
							this._textureMode = "picture";
							WWW loader = new WWW(this.pData.picture);
							yield return loader;
							lugar.guiTexture.texture = null;
							lugar.guiTexture.texture = loader.texture;
						}
						else if (this.pData.audio != string.Empty)
						{
							this._textureMode = "audio";
							WWW loader = new WWW(this.pData.audio);
							yield return loader;
							((AudioSource) lugar.GetComponent(typeof(AudioSource))).clip = loader.audioClip;
							WWW loader2 = new WWW(this.pData.memoryIcon);
							yield return loader2;
							if (string.IsNullOrEmpty(loader2.error))
							{
								lugar.guiTexture.texture = null;
								lugar.guiTexture.texture = loader2.texture;
							}
						}
						else
						{
							// With no source at all, nothing plays and the content texture stays
							// empty.
							this._textureMode = null;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The button appears only while colisaoComPlayer and vendoUmaMemo are both true. A click looks
	/// up the player object by the name myID and adds pData to it, once per click.
	/// </summary>
	public virtual void OnGUI()
	{
		GameObject jogador = null;
		if (this.colisaoComPlayer)
		{
			if (this.vendoUmaMemo)
			{
				// Centered 150x50 button at five sixths of the screen height. On a 1200x900
				// screen, x = 600 - 75 = 525 and y = 750.
				if (GUI.Button(new Rect(Screen.width / 2 - 75, 5 * Screen.height / 6, 150, 50), "Receber memória"))
				{
					jogador = UnityEngine.GameObject.Find(((ConnectionScript) this.conexao.GetComponent(typeof(ConnectionScript))).myID.ToString());
				}
				if (jogador != null)
				{
					((GerenciadorMemoria) jogador.GetComponent(typeof(GerenciadorMemoria))).adicionaMemoria(this.pData);
				}
			}
		}
	}
}
