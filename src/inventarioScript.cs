using UnityEngine;
using System;
using System.Collections;
using Boo.Lang.Runtime;

/// <summary>
/// Panel of collected memories. Direct children are panels ("todasMemo", "umaMemo"); their children
/// are elements found by name ("botao_fechar", "conteudo", "memoN"). Renaming any of them in the
/// scene silently disables the matching branch.
/// </summary>
[Serializable]
public class inventarioScript : MonoBehaviour
{
	public bool displayAberto;
	public bool precisaAtualizar;
	public bool vendoTodasMemo;
	public bool vendoUmaMemo;
	/// <summary>
	/// Filled only by mandaMemos; atualizaMemos reads its length, so it must be called before
	/// precisaAtualizar is set.
	/// </summary>
	private UnityScript.Lang.Array _copiaMemos;
	public Texture fundoMemo;
	public GameObject conexao;
	public WordPress WPConn;
	/// <summary>
	/// Null, "video", "picture" or "audio", set by preencheUmaMemo. Non-null in Update makes
	/// tocaMemo run every frame while one memory is shown.
	/// </summary>
	private string _textureMode;
	public bool buttomMemo;
	public bool interacaoComMemo;
	public bool colisaoComPlayer;
	private WPPost pData;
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
		bool verdadeiro = true;
		// Every frame depends on conexao carrying a ConnectionScript; nothing runs until its
		// player exists.
		GameObject thePlayer = ((ConnectionScript) this.conexao.GetComponent(typeof(ConnectionScript))).thePlayer;
		if (((UnityEngine.Object) thePlayer == (UnityEngine.Object) null))
		{
			return;
		}
		// Only the "alone" mode drives the panel; in any other mode Update does nothing after the
		// player check.
		if (((ConnectionScript) this.conexao.GetComponent(typeof(ConnectionScript))).mode == "alone")
		{
			// While closed, every panel and every element except the close buttons is switched off
			// each frame, and the playback mode is cleared so tocaMemo stays idle on reopen.
			if (!this.displayAberto)
			{
				IEnumerator paineis = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.transform);
				while (paineis.MoveNext())
				{
					object atualPainel = paineis.Current;
					if (!(atualPainel is Transform))
					{
						atualPainel = RuntimeServices.Coerce(atualPainel, typeof(Transform));
					}
					Transform painel = (Transform) atualPainel;
					IEnumerator elementos = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(painel);
					UnityScript.Lang.UnityRuntimeServices.Update(paineis, (Transform) painel);
					while (elementos.MoveNext())
					{
						object atualElemento = elementos.Current;
						if (!(atualElemento is Transform))
						{
							atualElemento = RuntimeServices.Coerce(atualElemento, typeof(Transform));
						}
						Transform elemento = (Transform) atualElemento;
						if (((UnityEngine.Object) elemento.gameObject).name != "botao_fechar")
						{
							elemento.gameObject.active = false;
							UnityScript.Lang.UnityRuntimeServices.Update(elementos, (Transform) elemento);
						}
					}
					painel.gameObject.active = false;
					UnityScript.Lang.UnityRuntimeServices.Update(paineis, (Transform) painel);
				}
				this._textureMode = (string) null;
			}
			else
			{
				// Starts a coroutine once; atualizaMemos clears precisaAtualizar at its start, so
				// the next frame does not start a second one.
				if (this.precisaAtualizar == verdadeiro)
				{
					StartCoroutine_Auto(atualizaMemos());
				}
				if (this.vendoUmaMemo)
				{
					if (this._textureMode != (string) null)
					{
						this.tocaMemo();
					}
				}
				// One click is handled by at most one view: the else-if means a click that
				// switches from the list to one memory is not also read by the single-memory view
				// in the same frame.
				if (Input.GetMouseButtonDown(0))
				{
					this.buttomMemo = true;
					IEnumerator paineisFechar = default(IEnumerator);
					IEnumerator elementosFechar = default(IEnumerator);
					IEnumerator paineisMemo = default(IEnumerator);
					IEnumerator paineisVoltar = default(IEnumerator);
					// List view: a click on the close button closes the whole panel, a click on
					// any active thumbnail opens that memory.
					if (this.vendoTodasMemo == verdadeiro)
					{
						IEnumerator paineis = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.transform);
						while (paineis.MoveNext())
						{
							object atualPainel = paineis.Current;
							if (!(atualPainel is Transform))
							{
								atualPainel = RuntimeServices.Coerce(atualPainel, typeof(Transform));
							}
							Transform painel = (Transform) atualPainel;
							if (((UnityEngine.Object) painel.gameObject).name == "todasMemo")
							{
								IEnumerator elementos = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(painel);
								UnityScript.Lang.UnityRuntimeServices.Update(paineis, (Transform) painel);
								while (elementos.MoveNext())
								{
									object atualElemento = elementos.Current;
									if (!(atualElemento is Transform))
									{
										atualElemento = RuntimeServices.Coerce(atualElemento, typeof(Transform));
									}
									Transform elemento = (Transform) atualElemento;
									if (((UnityEngine.Object) elemento.gameObject).name == "botao_fechar")
									{
										// HitTest checks the screen-space mouse position against
										// this element's GUITexture rectangle, so every child of
										// the panel needs a GUITexture.
										if (elemento.guiTexture.HitTest(Input.mousePosition))
										{
											this.vendoTodasMemo = false;
											this.displayAberto = false;
											GameObject jogador = ((ConnectionScript) this.conexao.GetComponent(typeof(ConnectionScript))).thePlayer;
											((GerenciadorMemoria) jogador.GetComponent(typeof(GerenciadorMemoria))).vendoMemorias = false;
											paineisFechar = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.transform);
											while (paineisFechar.MoveNext())
											{
												object atualFechar = paineisFechar.Current;
												if (!(atualFechar is Transform))
												{
													atualFechar = RuntimeServices.Coerce(atualFechar, typeof(Transform));
												}
												Transform painelFechar = (Transform) atualFechar;
												elementosFechar = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(painelFechar);
												UnityScript.Lang.UnityRuntimeServices.Update(paineisFechar, (Transform) painelFechar);
												while (elementosFechar.MoveNext())
												{
													object atualElementoFechar = elementosFechar.Current;
													if (!(atualElementoFechar is Transform))
													{
														atualElementoFechar = RuntimeServices.Coerce(atualElementoFechar, typeof(Transform));
													}
													Transform elementoFechar = (Transform) atualElementoFechar;
													if (((UnityEngine.Object) elementoFechar.gameObject).name != "botao_fechar")
													{
														elementoFechar.gameObject.active = false;
														UnityScript.Lang.UnityRuntimeServices.Update(elementosFechar, (Transform) elementoFechar);
													}
												}
												painelFechar.gameObject.active = false;
												UnityScript.Lang.UnityRuntimeServices.Update(paineisFechar, (Transform) painelFechar);
											}
										}
									}
									else if (((UnityEngine.Object) elemento.gameObject).name != "botao_fechar" && elemento.gameObject.active == verdadeiro)
									{
										if (elemento.guiTexture.HitTest(Input.mousePosition))
										{
											paineisMemo = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.transform);
											while (paineisMemo.MoveNext())
											{
												object atualMemo = paineisMemo.Current;
												if (!(atualMemo is Transform))
												{
													atualMemo = RuntimeServices.Coerce(atualMemo, typeof(Transform));
												}
												Transform painelMemo = (Transform) atualMemo;
												// Shows only the single-memory panel and hides the
												// rest, including the list being iterated.
												if (((UnityEngine.Object) painelMemo.gameObject).name == "umaMemo")
												{
													painelMemo.gameObject.active = true;
													UnityScript.Lang.UnityRuntimeServices.Update(paineisMemo, (Transform) painelMemo);
												}
												else
												{
													painelMemo.gameObject.active = false;
													UnityScript.Lang.UnityRuntimeServices.Update(paineisMemo, (Transform) painelMemo);
												}
											}
											// The clicked thumbnail is passed along;
											// preencheUmaMemo reads the post from its memo
											// component.
											StartCoroutine_Auto(preencheUmaMemo(elemento));
											UnityScript.Lang.UnityRuntimeServices.Update(elementos, (Transform) elemento);
											this.vendoTodasMemo = false;
											this.vendoUmaMemo = true;
										}
									}
								}
							}
						}
					}
					else if (this.vendoUmaMemo == verdadeiro)
					{
						IEnumerator paineis = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.transform);
						while (paineis.MoveNext())
						{
							object atualPainel = paineis.Current;
							if (!(atualPainel is Transform))
							{
								atualPainel = RuntimeServices.Coerce(atualPainel, typeof(Transform));
							}
							Transform painel = (Transform) atualPainel;
							if (((UnityEngine.Object) painel.gameObject).name == "umaMemo")
							{
								IEnumerator elementos = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(painel);
								UnityScript.Lang.UnityRuntimeServices.Update(paineis, (Transform) painel);
								while (elementos.MoveNext())
								{
									object atualElemento = elementos.Current;
									if (!(atualElemento is Transform))
									{
										atualElemento = RuntimeServices.Coerce(atualElemento, typeof(Transform));
									}
									Transform elemento = (Transform) atualElemento;
									if (((UnityEngine.Object) elemento.gameObject).name == "botao_fechar")
									{
										if (elemento.guiTexture.HitTest(Input.mousePosition))
										{
											this.vendoUmaMemo = false;
											this.vendoTodasMemo = true;
											// Clearing pData stops OnGUI from handing over this
											// memory once the view is left.
											this.pData = (WPPost) null;
											paineisVoltar = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.transform);
											while (paineisVoltar.MoveNext())
											{
												object atualVoltar = paineisVoltar.Current;
												if (!(atualVoltar is Transform))
												{
													atualVoltar = RuntimeServices.Coerce(atualVoltar, typeof(Transform));
												}
												Transform painelVoltar = (Transform) atualVoltar;
												if (((UnityEngine.Object) painelVoltar.gameObject).name == "umaMemo")
												{
													// Content texture and clip are released before
													// hiding, so the next memory does not briefly show
													// the previous one.
													UnityEngine.GameObject.Find("conteudo").guiTexture.texture = (Texture) null;
													UnityEngine.GameObject.Find("conteudo").audio.clip = (AudioClip) null;
													painelVoltar.gameObject.active = false;
													UnityScript.Lang.UnityRuntimeServices.Update(paineisVoltar, (Transform) painelVoltar);
												}
												else
												{
													// Every other panel is re-enabled, so the list comes
													// back with the thumbnails already loaded.
													painelVoltar.gameObject.active = true;
													UnityScript.Lang.UnityRuntimeServices.Update(paineisVoltar, (Transform) painelVoltar);
												}
											}
										}
									}
									else if (((UnityEngine.Object) elemento.gameObject).name == "conteudo")
									{
										if (elemento.guiTexture.HitTest(Input.mousePosition))
										{
											if (this._textureMode == "video")
											{
												MovieTexture movieTexture = elemento.guiTexture.texture as MovieTexture;
												UnityScript.Lang.UnityRuntimeServices.Update(elementos, (Transform) elemento);
												// Replays only once the movie is there and neither
												// picture nor sound is running, then rebinds the
												// movie's sound track to the AudioSource so both
												// start together.
												if (((UnityEngine.Object) movieTexture != (UnityEngine.Object) null) && !movieTexture.isPlaying && !elemento.audio.isPlaying)
												{
													movieTexture.Stop();
													movieTexture.Play();
													elemento.audio.Stop();
													UnityScript.Lang.UnityRuntimeServices.Update(elementos, (Transform) elemento);
													elemento.audio.clip = movieTexture.audioClip;
													UnityScript.Lang.UnityRuntimeServices.Update(elementos, (Transform) elemento);
													elemento.audio.Play();
													UnityScript.Lang.UnityRuntimeServices.Update(elementos, (Transform) elemento);
												}
											}
											if (this._textureMode == "audio")
											{
												if (!elemento.audio.isPlaying)
												{
													// Clicking before the download finishes does
													// nothing; tocaMemo will start it once ready.
													if (((UnityEngine.Object) elemento.audio.clip != (UnityEngine.Object) null) && elemento.audio.clip.isReadyToPlay)
													{
														elemento.audio.Play();
														UnityScript.Lang.UnityRuntimeServices.Update(elementos, (Transform) elemento);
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
	/// Copies the items into a fresh array so later changes to the caller's array do not alter what
	/// the panel shows. An empty input leaves the panel with no memories.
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
	/// Coroutine that fills the list panel: one icon download per post, in order, each placed in
	/// the slot named "memo" plus its 1-based index.
	/// </summary>
	public virtual IEnumerator atualizaMemos()
	{
		// Cleared first so Update, which runs again during every yield, does not start a second
		// fill.
		this.precisaAtualizar = false;
		this.numMemosDisplay = 0;
		IEnumerator paineis = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.transform);
		while (paineis.MoveNext())
		{
			object atual = paineis.Current;
			if (!(atual is Transform))
			{
				atual = RuntimeServices.Coerce(atual, typeof(Transform));
			}
			Transform child = (Transform) atual;
			if (((UnityEngine.Object) child.gameObject).name == "todasMemo")
			{
				child.gameObject.active = true;
				UnityScript.Lang.UnityRuntimeServices.Update(paineis, (Transform) child);
				this.vendoTodasMemo = true;
				WWW loader = (WWW) null;
				// Slot number of post i is i + 1: the third post (i = 2) goes into "memo3". A post
				// that is skipped or fails leaves its slot unchanged rather than shifting later
				// posts.
				int @string = 1;
				int i = 0;
				while (i < this._copiaMemos.length)
				{
					WPPost post = (WPPost) null;
					post = this._copiaMemos[i] as WPPost;
					// Items that are not WPPost and posts without an icon URL get no slot and are
					// not counted in numMemosDisplay.
					if (!RuntimeServices.EqualityOperator(post, null))
					{
						if (post.memoryIcon != (string) null)
						{
							loader = new WWW(post.memoryIcon);
							// Waits for the download; the Update loop keeps running meanwhile.
							yield return loader;
							if (string.IsNullOrEmpty(loader.error))
							{
								@string = i + 1;
								IEnumerator lugares = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(child);
								UnityScript.Lang.UnityRuntimeServices.Update(paineis, (Transform) child);
								while (lugares.MoveNext())
								{
									object atualLugar = lugares.Current;
									if (!(atualLugar is Transform))
									{
										atualLugar = RuntimeServices.Coerce(atualLugar, typeof(Transform));
									}
									Transform lugar = (Transform) atualLugar;
									// The post is stored on the slot so a later click can open it;
									// the texture is set to null before assigning the new one.
									if (((UnityEngine.Object) lugar).name == RuntimeServices.op_Addition("memo", @string))
									{
										((memo) lugar.GetComponent(typeof(memo))).memoria = post;
										UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
										lugar.guiTexture.texture = (Texture) null;
										UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
										lugar.guiTexture.texture = (Texture) loader.texture;
										UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
										lugar.active = true;
										UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
										this.numMemosDisplay += 1;
										break;
									}
								}
							}
						}
					}
					i++;
				}
				// Only the "todasMemo" panel is filled. The loop stops at the first child with any
				// other name, so "todasMemo" must come before the other panels in the hierarchy.
				continue;
			}
			break;
		}
	}
	
	/// <summary>
	/// Called each frame while one memory is shown, so playback starts by itself once the download
	/// is ready.
	/// </summary>
	public virtual void tocaMemo()
	{
		IEnumerator paineis = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.transform);
		while (paineis.MoveNext())
		{
			object atual = paineis.Current;
			if (!(atual is Transform))
			{
				atual = RuntimeServices.Coerce(atual, typeof(Transform));
			}
			Transform painel = (Transform) atual;
			if (((UnityEngine.Object) painel.gameObject).name == "umaMemo")
			{
				IEnumerator elementos = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(painel);
				UnityScript.Lang.UnityRuntimeServices.Update(paineis, (Transform) painel);
				while (elementos.MoveNext())
				{
					object atualElemento = elementos.Current;
					if (!(atualElemento is Transform))
					{
						atualElemento = RuntimeServices.Coerce(atualElemento, typeof(Transform));
					}
					Transform elemento = (Transform) atualElemento;
					if (((UnityEngine.Object) elemento.gameObject).name == "conteudo")
					{
						if (this._textureMode == "video")
						{
							MovieTexture movieTexture = elemento.guiTexture.texture as MovieTexture;
							UnityScript.Lang.UnityRuntimeServices.Update(elementos, (Transform) elemento);
							// Video starts only when the movie is ready and not already playing;
							// its sound plays through the content element's AudioSource.
							if (((UnityEngine.Object) movieTexture != (UnityEngine.Object) null) && !movieTexture.isPlaying)
							{
								if (movieTexture.isReadyToPlay)
								{
									movieTexture.Play();
									elemento.audio.Play();
									UnityScript.Lang.UnityRuntimeServices.Update(elementos, (Transform) elemento);
								}
							}
							continue;
						}
						if (this._textureMode == "audio")
						{
							if (((UnityEngine.Object) elemento.audio.clip != (UnityEngine.Object) null))
							{
								if (!elemento.audio.isPlaying)
								{
									if (elemento.audio.clip.isReadyToPlay)
									{
										elemento.audio.Play();
										UnityScript.Lang.UnityRuntimeServices.Update(elementos, (Transform) elemento);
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
	/// Fills the content element of "umaMemo" from the post on the clicked thumbnail. The first
	/// non-empty field wins, in this order: memoryVideo, memoryPicture, memoryAudio, videoActive,
	/// pictureActive, audioActive, video, picture, audio. If none is set, nothing plays.
	/// </summary>
	public virtual IEnumerator preencheUmaMemo(Transform guiMemo)
	{
		// Cleared first so tocaMemo does not act on the previous memory while this one is
		// downloading.
		this._textureMode = (string) null;
		IEnumerator paineis = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.transform);
		while (paineis.MoveNext())
		{
			object atual = paineis.Current;
			if (!(atual is Transform))
			{
				atual = RuntimeServices.Coerce(atual, typeof(Transform));
			}
			Transform child = (Transform) atual;
			if (((UnityEngine.Object) child.gameObject).name == "umaMemo")
			{
				IEnumerator lugares = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(child);
				UnityScript.Lang.UnityRuntimeServices.Update(paineis, (Transform) child);
				while (lugares.MoveNext())
				{
					object atualLugar = lugares.Current;
					if (!(atualLugar is Transform))
					{
						atualLugar = RuntimeServices.Coerce(atualLugar, typeof(Transform));
					}
					Transform lugar = (Transform) atualLugar;
					if (((UnityEngine.Object) lugar.gameObject).name == "conteudo")
					{
						lugar.guiTexture.texture = (Texture) null;
						UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
						lugar.gameObject.active = true;
						UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
						this.pData = ((memo) guiMemo.GetComponent(typeof(memo))).memoria;
						if (this.pData.memoryVideo != string.Empty)
						{
							this._textureMode = "video";
							WWW loader = new WWW(this.pData.memoryVideo);
							// Setting the mode before the yield lets tocaMemo check this element
							// during the download; it starts playback only once the movie is
							// ready.
							yield return loader;
							lugar.guiTexture.texture = (Texture) null;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
							lugar.guiTexture.texture = (Texture) loader.movie;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
							MovieTexture m = lugar.guiTexture.texture as MovieTexture;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
							lugar.audio.clip = m.audioClip;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
						}
						else if (this.pData.memoryPicture != string.Empty)
						{
							this._textureMode = "picture";
							WWW loader = new WWW(this.pData.memoryPicture);
							yield return loader;
							lugar.guiTexture.texture = (Texture) null;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
							lugar.guiTexture.texture = (Texture) loader.texture;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
						}
						else if (this.pData.memoryAudio != string.Empty)
						{
							this._textureMode = "audio";
							WWW loader = new WWW(this.pData.memoryAudio);
							yield return loader;
							((AudioSource) lugar.GetComponent(typeof(AudioSource))).clip = loader.audioClip;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
							// Audio memories show the post's icon as their picture, downloaded
							// after the sound.
							WWW loader2 = new WWW(this.pData.memoryIcon);
							yield return loader2;
							if (string.IsNullOrEmpty(loader2.error))
							{
								lugar.guiTexture.texture = (Texture) null;
								UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
								lugar.guiTexture.texture = (Texture) loader2.texture;
								UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
							}
						}
						else if (this.pData.videoActive != string.Empty)
						{
							this._textureMode = "video";
							WWW loader = new WWW(this.pData.videoActive);
							lugar.guiTexture.texture = (Texture) null;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
							lugar.guiTexture.texture = (Texture) loader.movie;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
							MovieTexture m = lugar.guiTexture.texture as MovieTexture;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
							lugar.audio.clip = m.audioClip;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
						}
						else if (this.pData.pictureActive != string.Empty)
						{
							this._textureMode = "picture";
							WWW loader = new WWW(this.pData.pictureActive);
							yield return loader;
							lugar.guiTexture.texture = (Texture) null;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
							lugar.guiTexture.texture = (Texture) loader.texture;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
						}
						else if (this.pData.audioActive != string.Empty)
						{
							this._textureMode = "audio";
							WWW loader = new WWW(this.pData.audioActive);
							yield return loader;
							((AudioSource) lugar.GetComponent(typeof(AudioSource))).clip = loader.audioClip;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
							WWW loader2 = new WWW(this.pData.memoryIcon);
							yield return loader2;
							if (string.IsNullOrEmpty(loader2.error))
							{
								lugar.guiTexture.texture = (Texture) null;
								UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
								lugar.guiTexture.texture = (Texture) loader2.texture;
								UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
							}
						}
						else if (this.pData.video != string.Empty)
						{
							this._textureMode = "video";
							WWW loader = new WWW(this.pData.video);
							yield return loader;
							lugar.guiTexture.texture = (Texture) null;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
							lugar.guiTexture.texture = (Texture) loader.movie;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
							MovieTexture m = lugar.guiTexture.texture as MovieTexture;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
							lugar.audio.clip = m.audioClip;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
						}
						else if (this.pData.picture != string.Empty)
						{
							this._textureMode = "picture";
							WWW loader = new WWW(this.pData.picture);
							yield return loader;
							lugar.guiTexture.texture = (Texture) null;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
							lugar.guiTexture.texture = (Texture) loader.texture;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
						}
						else if (this.pData.audio != string.Empty)
						{
							this._textureMode = "audio";
							WWW loader = new WWW(this.pData.audio);
							yield return loader;
							((AudioSource) lugar.GetComponent(typeof(AudioSource))).clip = loader.audioClip;
							UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
							WWW loader2 = new WWW(this.pData.memoryIcon);
							yield return loader2;
							if (string.IsNullOrEmpty(loader2.error))
							{
								lugar.guiTexture.texture = (Texture) null;
								UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
								lugar.guiTexture.texture = (Texture) loader2.texture;
								UnityScript.Lang.UnityRuntimeServices.Update(lugares, (Transform) lugar);
							}
						}
						else
						{
							this._textureMode = (string) null;
						}
					}
				}
			}
		}
	}
	
	public virtual void OnGUI()
	{
		GameObject gameObject = default(GameObject);
		// The button appears only while another player is colliding and a single memory is open.
		if (this.colisaoComPlayer)
		{
			if (this.vendoUmaMemo)
			{
				if (GUI.Button(new Rect((float) (Screen.width / 2 - 75), (float) (5 * Screen.height / 6), (float) 150, (float) 50), "Receber memória"))
				{
					// Finds this client's own player object by its ID as text and gives it the
					// memory now shown.
					gameObject = UnityEngine.GameObject.Find(((ConnectionScript) this.conexao.GetComponent(typeof(ConnectionScript))).myID.ToString());
				}
				if (!((UnityEngine.Object) gameObject == (UnityEngine.Object) null))
				{
					((GerenciadorMemoria) gameObject.GetComponent(typeof(GerenciadorMemoria))).adicionaMemoria(this.pData);
				}
			}
		}
	}
	
	public virtual void Main()
	{
	}
}
