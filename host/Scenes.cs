using System;
using UnityEngine;

/// <summary>
/// The host's part: the game's two levels and its prefabs, built from the game's own classes with
/// the names and fields a scene would set. The spawn point is the origin; every place stands at
/// least 30 units from it and from the others.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// SplashTextScript and WordPress both get this list unchanged, and the hotspots below use the
	/// same "praça" spelling for their ponto, so the list and those fields must stay in step.
	/// </summary>
	public const string PlaceList = "praça,ponte,restaurante,prisao";

	public static void Register(string contentUrl)
	{
		// The character must exist before the network manager prefab, which stores it as
		// personagemPrefab.
		var personagem = Engine.Prefab(Personagem);
		var netManager = Engine.Prefab(() => NetworkManagerPrefab(personagem));
		var gota = Engine.Prefab(Gota);
		Engine.RegisterLevel(0, "inicio", () => Inicio(contentUrl, netManager));
		Engine.RegisterLevel(1, "cena_pulao", () => CenaPulao(contentUrl, gota));
	}

	static GameObject Obj(string name, float x, float y, float z, GameObject parent = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// The setter runs straight after AddComponent. Inside a level build the engine holds every
	/// Awake back until the builder returns, so the fields set here are in place before any
	/// script's Awake.
	/// </summary>
	static T Add<T>(GameObject go, Action<T> set = null) where T : Component
	{
		var c = go.AddComponent<T>();
		set?.Invoke(c);
		return c;
	}

	/// <summary>Missing art: a blank placeholder texture.</summary>
	static Texture Blank(string name) => new Texture2D(1, 1) { name = name };

	/// <summary>
	/// The engine's screen dump prints a texture by its name, so naming the blank after the object
	/// makes the object recognisable there.
	/// </summary>
	static GameObject Visible(string name, float x, float y, float z, GameObject parent = null)
	{
		var go = Obj(name, x, y, z, parent);
		Add<Renderer>(go, r => r.material.mainTexture = Blank(name));
		return go;
	}

	static GUITexture Gui(string name, GameObject parent, float x, float y, float w, float h)
	{
		return Add<GUITexture>(Obj(name, 0, 0, 0, parent), g => { g.pixelInset = new Rect(x, y, w, h); g.texture = Blank(name); });
	}

	static GameObject Personagem()
	{
		var p = Obj("Personagem", 0, 0, 0);
		p.tag = "Player";
		Add<CharacterController>(p);
		Add<CharacterMotor>(p);
		Add<FPSInputController>(p);
		Add<MouseLook>(p, m => m.axes = MouseLook.RotationAxes.MouseX);
		// GerenciadorMemoria and playerMov start disabled, so the engine skips their Start and
		// Update until something enables them.
		Add<GerenciadorMemoria>(p, g => g.enabled = false);
		var luz = Add<Light>(p);
		var humor = Add<Light>(Obj("Luz", 0, 2, 0, p));
		var camera = Obj("Camera", 0, 0.9f, 0, p);
		camera.tag = "MainCamera";
		Add<Camera>(camera);
		Add<MouseLook>(camera, m => m.axes = MouseLook.RotationAxes.MouseY);
		// Camera.main only picks an active object tagged MainCamera, so a copy of this character's
		// camera is not the main camera until this child is activated.
		camera.SetActive(false);
		Add<playerAparencia>(p, a => { a.theLight = luz; a.moodLight = humor; });
		Add<AudioSource>(p);
		Add<somAmbiente>(p);
		Add<playerMov>(p, m => m.enabled = false);
		return p;
	}

	static GameObject NetworkManagerPrefab(GameObject personagem)
	{
		var n = Obj("NetworkManager", 0, 0, 0);
		Add<NetworkView>(n);
		var spawn = Obj("SpawnPoint", 0, 0, 0, n);
		Add<NetworkManager>(n, m => { m.personagemPrefab = personagem; m.spawnPoint = spawn.transform; });
		return n;
	}

	static GameObject Gota()
	{
		var g = Visible("GotaChuva", 0, 0, 0);
		Add<Light>(g);
		Add<AudioSource>(g);
		Add<GotaChuva>(g);
		return g;
	}

	static void Inicio(string contentUrl, GameObject netManager)
	{
		var splash = Obj("Splash", 0, 0, 0);
		Add<GUIText>(splash);
		Add<SplashTextScript>(splash, s => { s.placeList = PlaceList; s.url = contentUrl; });
		Add<networkInit>(Obj("Rede", 0, 0, 0), n => n.netManager = netManager.transform);
	}

	/// <summary>
	/// Some scripts take the Conexao object itself (conexaoObj) and others take its
	/// ConnectionScript component (conexao). Check which one a field expects before rewiring it.
	/// </summary>
	static void CenaPulao(string contentUrl, GameObject gota)
	{
		var cameraCena = Add<Camera>(Obj("CameraCena", 0, 10, -10));
		var conexaoObj = Obj("Conexao", 0, 0, 0);
		var conexao = Add<ConnectionScript>(conexaoObj, c => c.mainCamera = cameraCena);

		var gui = Obj("GUI", 0, 0, 0);
		// Both full-screen layers are sized from Screen at the moment the level is built.
		// Esquecido starts inactive, which leaves TelaInicial showing.
		var inicio = Gui("TelaInicial", gui, 0, 0, Screen.width, Screen.height);
		var esquecido = Gui("Esquecido", gui, 0, 0, Screen.width, Screen.height);
		esquecido.gameObject.SetActive(false);
		// The about layer is pinned to the right edge: on a screen 800 wide its inset starts at x
		// 640.
		var sobre = Gui("Sobre", gui, Screen.width - 160, 100, 160, 200);
		var about = Add<AboutLayerScript>(gui, a => a.background = sobre.gameObject);
		var splash = Add<ContentSplashScript>(gui, s => { s.startScreen = inicio.gameObject; s.forgotten = esquecido.gameObject; s.aboutLayer = about; });

		var wp = Add<WordPress>(Obj("WordPress", 0, 0, 0), w => { w.placeList = PlaceList; w.url = contentUrl; w.contentSplash = splash; });

		var inventario = Obj("Inventario", 0, 0, 0);
		var todas = Obj("todasMemo", 0, 0, 0, inventario);
		Gui("botao_fechar", todas, 740, 540, 40, 40);
		// Ten memo slots sit in two rows of five: x = 100 + (i mod 5)·130 and y = 350 − (i div
		// 5)·130. For example, memo8 (i 7) sits at 360, 220, and the 100-pixel buttons leave
		// 30-pixel gaps.
		for (int i = 0; i < 10; i++)
			Add<memo>(Gui("memo" + (i + 1), todas, 100 + i % 5 * 130, 350 - i / 5 * 130, 100, 100).gameObject);
		var uma = Obj("umaMemo", 0, 0, 0, inventario);
		Gui("botao_fechar", uma, 740, 540, 40, 40);
		Add<AudioSource>(Gui("conteudo", uma, 200, 100, 400, 400).gameObject);
		Add<inventarioScript>(inventario, s => { s.conexao = conexaoObj; s.WPConn = wp; s.fundoMemo = Blank("fundoMemo"); });

		var luz = Visible("LuzPraca", 40, 0, 0);
		Add<AudioSource>(luz);
		Add<LightHotspotScript>(luz, h =>
		{
			h.WPConnect = wp; h.connection = conexao; h.ponto = "praça"; h.hotspot = "luz"; h.trilha = true;
			h.materialRed = Blank("vermelho"); h.materialWhite = Blank("branco"); h.materialBlue = Blank("azul");
			h.haloRed = Add<Behaviour>(Obj("haloVermelho", 40, 0, 0, luz));
			h.haloBlue = Add<Behaviour>(Obj("haloAzul", 40, 0, 0, luz));
			h.haloWhite = Add<Behaviour>(Obj("haloBranco", 40, 0, 0, luz));
		});

		var miudeza = Obj("Miudeza", 0, 0, 40);
		Add<AudioSource>(miudeza);
		Add<MiudezaScript>(miudeza, m =>
		{
			m.WPConnect = wp; m.connection = conexao; m.ponto = "praça"; m.hotspot = "miudeza";
			m.imagem = Visible("Imagem", 0, 1, 40, miudeza);
			m.luz = Obj("LuzMiudeza", 0, 3, 40, miudeza);
			Add<Light>(m.luz, l => l.enabled = false);
		});

		var tv = Visible("TV", -40, 0, 0);
		Add<AudioSource>(tv);
		Add<TVScript>(tv, t => { t.conexao = conexaoObj; t.audioTexture = Blank("audioTexture"); });

		var mesa = Obj("MesaRestaurante", 0, 0, -40);
		Add<AudioSource>(mesa);
		Add<MesaRestaurante>(mesa, m =>
		{
			// The two figures stand two units either side of the table. Each has a disabled camera
			// three units nearer the origin and two units up.
			m.WPConnect = wp; m.mesaID = "1"; m.connection = conexao;
			m.personagem1 = Visible("Personagem1", -2, 0, -40, mesa);
			m.personagem2 = Visible("Personagem2", 2, 0, -40, mesa);
			m.luz1 = Obj("Luz1", -2, 3, -40, mesa);
			m.luz2 = Obj("Luz2", 2, 3, -40, mesa);
			Add<Light>(m.luz1);
			Add<Light>(m.luz2);
			m.camera1 = Add<Camera>(Obj("Camera1", -2, 2, -37, mesa), c => c.enabled = false);
			m.camera2 = Add<Camera>(Obj("Camera2", 2, 2, -37, mesa), c => c.enabled = false);
		});

		Prisao(wp, conexaoObj, conexao);

		var chuva = Visible("ChuvaHaikais", -40, 0, 40);
		chuva.renderer.size = new Vector3(10, 1, 10);
		Add<ChuvaHaikai>(chuva, c => { c.wordpress = wp; c.gotaChuva = gota; c.conexao = conexaoObj; c.tempoVida = 30; });

		var carros = Obj("Carros", -40, 0, -40);
		Add<Carros>(carros, c =>
		{
			c.WPConnect = wp; c.connection = conexao;
			// The eight cars ring the Carros object at (-40,0,-40): four sit five units out along
			// the axes, and four sit at offsets of 4 on both axes.
			c.car1 = Visible("car1", -45, 0, -40, carros); c.car2 = Visible("car2", -35, 0, -40, carros);
			c.car3 = Visible("car3", -40, 0, -45, carros); c.car4 = Visible("car4", -40, 0, -35, carros);
			c.car5 = Visible("car5", -44, 0, -44, carros); c.car6 = Visible("car6", -36, 0, -36, carros);
			c.car7 = Visible("car7", -44, 0, -36, carros); c.car8 = Visible("car8", -36, 0, -44, carros);
		});

		var transito = Obj("Transito", 40, 0, -40);
		// The poems stand two units apart, centred on x 40: i 1 gives 33 and i 8 gives 47.
		for (int i = 1; i <= 8; i++)
			Add<Poema>(Visible("poema" + i, 40 + (i - 4.5f) * 2, 2, -40, transito), p => p.ativo = true);
		Add<Transito>(transito, t => { t.wordpress = wp; t.velocidadeRotacao = 0.5f; });

		Add<habilitaVoo>(Visible("Voo", 0, 0, 80));
		var agua = Visible("WaterCollision", 0, 0, -80);
		agua.renderer.size = new Vector3(10, 4, 10);
		// The trigger box takes the water renderer's 10 by 4 by 10 size, so
		// CharacterController.Move sends OnTriggerEnter to both objects when the player crosses
		// into it.
		Add<Collider>(agua, c => { c.isTrigger = true; c.size = agua.renderer.size; });
		Add<WaterCollision>(agua, w => w.guiholder = gui);

		Add<Animacao>(Visible("Rio", 0, -1, -120));
		Add<anima>(Visible("Ceu", 0, 60, 0));
		Add<MouseOrbit>(Add<Camera>(Obj("CameraOrbita", -40, 5, 10)).gameObject, m => m.target = tv.transform);
		var simples = Visible("Player", -80, 0, -80);
		Add<Player>(simples);
		Add<PlayerSimpleScript>(Visible("PlayerSimples", -80, 0, 80));
		Add<CameraSimpleScript>(Add<Camera>(Obj("CameraSimples", -80, 2, -90)).gameObject, c => c.target = simples);
	}

	static void Prisao(WordPress wp, GameObject conexaoObj, ConnectionScript conexao)
	{
		var prisao = Obj("Prisao", 80, 0, 80);
		GameObject Som(string name, float x, float z) { var o = Obj(name, x, 2, z, prisao); Add<AudioSource>(o); return o; }
		GameObject Ficha(int i)
		{
			// The fichas line up two units apart along x at z 71, from ficha1 at 73 to ficha7 at
			// 85. Each hands its own Light to its FichaPrisaoScript.
			var f = Visible("ficha" + i, 71 + i * 2, 1, 71, prisao);
			var l = Add<Light>(f);
			Add<FichaPrisaoScript>(f, s => { s.connection = conexaoObj; s.myLight = l; });
			return f;
		}
		// The key is built before the Prisao component so it can be set as p.chave. ChavePrisao is
		// added afterwards and points back at the prison object.
		var chave = Visible("Chave", 80, 0, 90, prisao);
		Add<Prisao>(prisao, p =>
		{
			p.WPConn = wp; p.connection = conexaoObj;
			p.audio1 = Som("audio1", 75, 75); p.audio2 = Som("audio2", 85, 75); p.audio3 = Som("audio3", 75, 85); p.audio4 = Som("audio4", 85, 85);
			p.grafite1 = Visible("grafite1", 74, 2, 90, prisao); p.grafite2 = Visible("grafite2", 76, 2, 90, prisao);
			p.grafite3 = Visible("grafite3", 84, 2, 90, prisao); p.grafite4 = Visible("grafite4", 86, 2, 90, prisao);
			p.grafite5 = Visible("grafite5", 90, 2, 76, prisao); p.grafite6 = Visible("grafite6", 90, 2, 84, prisao);
			p.ficha1 = Ficha(1); p.ficha2 = Ficha(2); p.ficha3 = Ficha(3); p.ficha4 = Ficha(4);
			p.ficha5 = Ficha(5); p.ficha6 = Ficha(6); p.ficha7 = Ficha(7);
			p.pontoEntrada = Obj("PontoEntrada", 80, 0, 80, prisao);
			// The exit point is not a prison child: it lies outside, ten units along z from the
			// entrance at (40,0,40).
			p.pontoSaida = Obj("PontoSaida", 40, 0, 50);
			p.contador = Obj("Contador", 80, 3, 80, prisao);
			p.balde = Visible("Balde", 82, 0, 82, prisao);
			p.gota = Visible("Gota", 82, 1, 82, prisao);
			p.texturaGota1 = Blank("gota1"); p.texturaGota2 = Blank("gota2"); p.texturaGota3 = Blank("gota3");
			p.texturaGota4 = Blank("gota4"); p.texturaGota5 = Blank("gota5");
			p.chave = chave;
		});
		Add<ChavePrisao>(chave, c => c.prisao = prisao);
		var entrada = Visible("EntradaPrisao", 40, 0, 40);
		// The entrance takes the Conexao object, while the door beside it takes the
		// ConnectionScript component.
		Add<EntradaPrisao>(entrada, e => { e.connection = conexaoObj; e.prisao = prisao; e.distancia = 3; });
		Add<PortaPrisaoScript>(Visible("PortaPrisao", 40, 2, 38), p => p.connection = conexao);
	}
}
