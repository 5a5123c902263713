/*
 * Spawns falling drops at a timed interval, each tied to one post from the WordPress component.
 * Update waits until wordpress.ready and fetches the posts for local and hotspot only once. From
 * then on, every tempoGota seconds it starts criaGota, provided any posts exist. criaGota places a
 * drop prefab above a random point inside this object's hidden bounds and links the drop back here
 * with a random post index. It then tints the drop's light by the post's state and downloads its
 * texture from post.text.
 */
using System;
using UnityScript.Lang;
using System.Collections;
[Serializable]
public class ChuvaHaikai : UnityEngine.MonoBehaviour
{
	public WordPress wordpress;
	public UnityEngine.GameObject gotaChuva;
	public float tempoGota = 1f;
	public int velocidadeGota = 5;
	public string local = "praça";
	public string hotspot = "haikai";
	public UnityEngine.GameObject conexao;
	public int tempoVida;
	public bool transparente;
	private bool _loaded = false;
	public UnityScript.Lang.Array _gotas;
	private int _timer;
	private bool _tocandoSom = false;
	private int _tempoSom;
	private int _gotaAtual = 0;
	public virtual void Start()
	{
		renderer.enabled = false;
		// _timer is an int, so the fractional time is dropped. With tempoGota 1 and a spawn at
		// 5.7s, _timer becomes 5, and the next spawn fires once the time passes 6.
		_timer = (int)UnityEngine.Time.time;
	}
	public virtual void Update()
	{
		if (!_loaded)
		{
			if (wordpress.ready)
			{
				_loaded = true;
				_gotas = wordpress.getPosts(local, hotspot);
			}
		}
		else if (_gotas.length > 0)
		{
			if ((UnityEngine.Time.time - _timer) > tempoGota)
			{
				_timer = (int)UnityEngine.Time.time;
				StartCoroutine(criaGota());
			}
		}
	}
	public virtual IEnumerator criaGota()
	{
		// The offset is uniform within plus or minus (width-2)/2 around the centre and is then
		// truncated to an int. For a width of 12 the range is -5 to +5. Drops start 100 units
		// above this object.
		int px = (int)(transform.position.x + (UnityEngine.Random.value * (renderer.bounds.size.x - 2) - (renderer.bounds.size.x - 2) / 2));
		int py = (int)(transform.position.y + 100);
		int pz = (int)(transform.position.z + (UnityEngine.Random.value * (renderer.bounds.size.z - 2) - (renderer.bounds.size.z - 2) / 2));
		UnityEngine.Quaternion rot = UnityEngine.Quaternion.Euler(0, 45, 0);
		UnityEngine.GameObject gota = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gotaChuva, new UnityEngine.Vector3(px, py, pz), rot);
		// Rounding gives the end indices half the weight of the others. With 3 posts, value*2
		// rounds to 0 below 0.5, to 1 from 0.5 to 1.5, and to 2 above that, so 0 and 2 get 25%
		// each and 1 gets 50%.
		int escolhida = (int)UnityEngine.Mathf.Round(UnityEngine.Random.value * (_gotas.length - 1));
		((GotaChuva)gota.GetComponent(typeof(GotaChuva))).chuvaHaikai = this;
		((GotaChuva)gota.GetComponent(typeof(GotaChuva))).idHaikai = escolhida;
		// The drop later reads _gotas[idHaikai] through its parent, so this index must stay valid
		// for _gotas.
		WPPost post = (_gotas[escolhida]) as WPPost;
		if (post.state == "encontro")
		{
			((UnityEngine.Light)gota.GetComponent(typeof(UnityEngine.Light))).color = UnityEngine.Color.red;
		}
		else if (post.state == "desencontro")
		{
			((UnityEngine.Light)gota.GetComponent(typeof(UnityEngine.Light))).color = UnityEngine.Color.blue;
		}
		else
		{
			((UnityEngine.Light)gota.GetComponent(typeof(UnityEngine.Light))).color = UnityEngine.Color.gray;
		}
		// post.text is used as the texture URL. The coroutine waits for this download before it
		// applies the texture.
		UnityEngine.WWW textura = new UnityEngine.WWW(post.text);
		yield return textura;
		if (String.IsNullOrEmpty(textura.error))
		{
			gota.renderer.material.mainTexture = textura.texture;
		}
		else
		{
			UnityEngine.Object.Destroy(gota);
		}
		UnityEngine.WWW somgota = new UnityEngine.WWW(post.audio);
		if (String.IsNullOrEmpty(somgota.error))
		{
			gota.audio.clip = somgota.audioClip;
		}
	}
}
