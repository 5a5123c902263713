/*
 * Keeps the player's collected posts, oldest first, and opens the inventory display with them when
 * the left mouse button is pressed. Adding a post ignores ids already held, nudges colour and
 * light values on playerAparencia according to the post's state, and drops the oldest post past
 * the cap. mostraOutroPlayer and fechaOutroPlayer open and close the same inventory with the posts
 * held by the NetworkManager instead, using outro to suppress the loading label. OnGUI compares
 * the inventory's displayed count with the held count to show progress or an error.
 */
using UnityEngine;

public class GerenciadorMemoria : MonoBehaviour
{
    /// <summary>
    /// Cap on held posts, enforced after each add by removing one entry from the front.
    /// </summary>
    public int maximoMemorias = 10;
    public bool canShow = true;
    
    /// <summary>
    /// Push appends at the end and Shift removes from the front, so index 0 is always the oldest
    /// kept post.
    /// </summary>
    private UnityScript.Lang.Array _memorias = new UnityScript.Lang.Array();
    /// <summary>
    /// Set true by a click in Update or by mostraOutroPlayer; within this class it goes back to
    /// false only in Start and fechaOutroPlayer.
    /// </summary>
    public bool vendoMemorias = false;
    public int numMemo;
    private ConnectionScript _connection;
    /// <summary>
    /// Whole seconds from Time.time, truncated by the cast, marking when the wait for the error
    /// label began.
    /// </summary>
    private int _timer;
    /// <summary>
    /// Seconds without any displayed memory before OnGUI shows the error label.
    /// </summary>
    public float tempo = 5;
    /// <summary>
    /// True while another player's posts are on the inventory display; OnGUI then skips the loading
    /// label.
    /// </summary>
    private bool outro = false;
    
    public virtual void Start()
    {
        vendoMemorias = false;
        // Needs a scene object named "Conexao" with a ConnectionScript, or the GetComponent call
        // on the null Find result throws.
        _connection = (ConnectionScript)GameObject.Find("Conexao").GetComponent(typeof(ConnectionScript));
        _timer = (int)Time.time;
    }
    
    public virtual void Update()
    {
        if (canShow)
        {
            // numMemo is refreshed only here, once per frame.
            numMemo = _memorias.length;
            // Looked up every frame, but inv is only dereferenced when the mouse is clicked.
            GameObject inv = GameObject.Find("Inventario");
            if (Input.GetMouseButtonDown(0) == true)
            {
                // A click opens the display only if it is not already open and buttomMemo is
                // false. If buttomMemo is true, the click just clears that flag, so the following
                // click can open the display. Once vendoMemorias is true, clicks do nothing more
                // here.
                if (((vendoMemorias == false) && (((inventarioScript)inv.GetComponent(typeof(inventarioScript))).buttomMemo == false)))
                {
                    // The flag is set before the inventory is handed the posts, so OnGUI sees the
                    // view as open on the same frame.
                    vendoMemorias = true;
                    ((inventarioScript)inv.GetComponent(typeof(inventarioScript))).displayAberto = true;
                    ((inventarioScript)inv.GetComponent(typeof(inventarioScript))).mandaMemos(_memorias);
                    ((inventarioScript)inv.GetComponent(typeof(inventarioScript))).precisaAtualizar = true;
                }
                else if (((inventarioScript)inv.GetComponent(typeof(inventarioScript))).buttomMemo == true)
                {
                    ((inventarioScript)inv.GetComponent(typeof(inventarioScript))).buttomMemo = false;
                }
            }
        }
    }
    
    /// <summary>
    /// Adds a post unless one with the same id is already held. A duplicate leaves appearance, TV
    /// and the collection unchanged, but the cap check at the end still runs.
    /// </summary>
    public virtual void adicionaMemoria(WPPost memoria)
    {
        bool add = true;
        WPPost memo;
        int i = 0;
        // The scan covers every entry, with no early exit, and only clears add.
        for (;(i < _memorias.length);++i)
        {
            // Only WPPost values are pushed by this class, so the as cast yields a post here.
            memo = (_memorias[i] as WPPost);
            if (memo.id == memoria.id)
            {
                add = false;
            }
        }
        if (add)
        {
            ((playerAparencia)GetComponent(typeof(playerAparencia))).hasChange = true;
            _memorias.Push(memoria);
            GameObject tv = GameObject.Find("TV");
            // The TV is optional; without an object named "TV" only the local collection is
            // updated.
            if (tv != null) ((TVScript)tv.GetComponent(typeof(TVScript))).addMemory(memoria);
            // For "encontro", an unset colour index of -1 starts at 4 and otherwise climbs by one
            // up to 7. For example, 6 becomes 7 and 7 stays 7.
            if (memoria.state == "encontro")
            {
                if (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).indiceCor == -1)
                {
                    ((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).indiceCor = 4;
                }
                else if (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).indiceCor < 7)
                {
                    ((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).indiceCor = (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).indiceCor + 1);
                }
                // The intensity index rises by one per post and stops at 3.
                if (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).indiceIntensidade < 3)
                {
                    ((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).indiceIntensidade = (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).indiceIntensidade + 1);
                }
                // From 0, intensityLuz goes 2, 4, 6, 8 over four posts and then stops, adding 0.2
                // to rangeLuz each time, 0.8 in total.
                if (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).intensityLuz < 8)
                {
                    ((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).intensityLuz = (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).intensityLuz + 2);
                    ((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).rangeLuz = (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).rangeLuz + 0.2f);
                }
            }
            else if (memoria.state == "desencontro")
            {
                // For "desencontro", an unset colour index of -1 starts at 3 and otherwise falls
                // by one down to 0.
                if (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).indiceCor == -1)
                {
                    ((playerAparencia)GetComponent(typeof(playerAparencia))).indiceCor = 3;
                }
                else if (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).indiceCor > 0)
                {
                    ((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).indiceCor = (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).indiceCor - 1);
                }
                // Both states raise intensity and light the same way; they differ only in which
                // way the colour index moves.
                if (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).indiceIntensidade < 3)
                {
                    ((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).indiceIntensidade = (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).indiceIntensidade + 1);
                }
                if (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).intensityLuz < 8)
                {
                    ((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).intensityLuz = (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).intensityLuz + 2);
                    ((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).rangeLuz = (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).rangeLuz + 0.2f);
                }
            }
            else
            {
                // Any other state lowers the intensity index by one down to 0, and the light by 2
                // and its range by 0.2 while it is above 0.
                if (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).indiceIntensidade > 0)
                {
                    ((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).indiceIntensidade = (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).indiceIntensidade - 1);
                }
                if (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).intensityLuz > 0)
                {
                    ((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).intensityLuz = (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).intensityLuz - 2);
                    ((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).rangeLuz = (((playerAparencia)gameObject.GetComponent(typeof(playerAparencia))).rangeLuz - 0.2f);
                }
            }
        }
        // Shift drops the oldest post once the collection passes maximoMemorias.
        if (_memorias.length > maximoMemorias)
        {
            // Each add grows the collection by at most one, so one removal keeps it at
            // maximoMemorias when it started within the cap. For example, with a cap of 10, an
            // 11th distinct post pushes the length to 11 and Shift removes index 0.
            _memorias.Shift();
        }
    }
    
    /// <summary>
    /// Hands out the held Array object itself, so changes made by the caller show up here.
    /// </summary>
    public virtual UnityScript.Lang.Array enviaMemos()
    {
        return _memorias;
    }
    
    public virtual void limpaMemos()
    {
        // Replaces the collection with a new Array, so references already returned by enviaMemos
        // keep the old contents.
        _memorias = new UnityScript.Lang.Array();
    }
    
    /// <summary>
    /// Joins the held ids in stored order, oldest first. For example, ids 12 then 7 give "12,7".
    /// </summary>
    public virtual string listaPosts
    {
        get
        {
            UnityScript.Lang.Array list = new UnityScript.Lang.Array();
            WPPost memo;
            int i = 0;
            for (;(i < _memorias.length);++i)
            {
                memo = (_memorias[i] as WPPost);
                list.Push(memo.id);
            }
            return list.Join(",");
        }
    }
    
    /// <summary>
    /// Opens the inventory with the NetworkManager's posts, but only when the inventory is showing
    /// neither all memos nor a single memo. The NetworkManager lookup runs before the inv null
    /// check, so that object must exist either way.
    /// </summary>
    public virtual void mostraOutroPlayer()
    {
        GameObject inv = GameObject.Find("Inventario");
        NetworkManager manager = (NetworkManager)GameObject.Find("NetworkManager(Clone)").GetComponent(typeof(NetworkManager));
        WPPost[] memorias = manager.memosAlheias;
        if ((((inv != null) && (((inventarioScript)inv.GetComponent(typeof(inventarioScript))).vendoTodasMemo == false)) && (((inventarioScript)inv.GetComponent(typeof(inventarioScript))).vendoUmaMemo == false)))
        {
            ((GerenciadorMemoria)GetComponent(typeof(GerenciadorMemoria))).vendoMemorias = true;
            ((inventarioScript)inv.GetComponent(typeof(inventarioScript))).displayAberto = true;
            ((inventarioScript)inv.GetComponent(typeof(inventarioScript))).mandaMemos(memorias);
            ((inventarioScript)inv.GetComponent(typeof(inventarioScript))).precisaAtualizar = true;
            ((inventarioScript)inv.GetComponent(typeof(inventarioScript))).colisaoComPlayer = true;
            // Hides OnGUI's loading label while these posts are shown, because the counts it
            // compares belong to the local collection.
            outro = true;
        }
    }
    
    /// <summary>
    /// Closes the view only when the inventory reports it is showing all memos or a single memo,
    /// then resets every display flag.
    /// </summary>
    public virtual void fechaOutroPlayer()
    {
        GameObject inv = GameObject.Find("Inventario");
        NetworkManager manager = (NetworkManager)GameObject.Find("NetworkManager(Clone)").GetComponent(typeof(NetworkManager));
        WPPost[] memorias = manager.memosAlheias;
        if ((inv != null))
        {
            if ((((inventarioScript)inv.GetComponent(typeof(inventarioScript))).vendoTodasMemo || ((inventarioScript)inv.GetComponent(typeof(inventarioScript))).vendoUmaMemo))
            {
                ((GerenciadorMemoria)GetComponent(typeof(GerenciadorMemoria))).vendoMemorias = false;
                ((inventarioScript)inv.GetComponent(typeof(inventarioScript))).displayAberto = false;
                ((inventarioScript)inv.GetComponent(typeof(inventarioScript))).precisaAtualizar = false;
                ((inventarioScript)inv.GetComponent(typeof(inventarioScript))).colisaoComPlayer = false;
                ((inventarioScript)inv.GetComponent(typeof(inventarioScript))).vendoTodasMemo = false;
                ((inventarioScript)inv.GetComponent(typeof(inventarioScript))).vendoUmaMemo = false;
                outro = false;
            }
        }
    }
    
    /// <summary>
    /// Shows loading progress while the inventory fills, for example "Carregando memórias... 3 de
    /// 8". If nothing is displayed tempo seconds after loading began, the error label shows for one
    /// frame and _timer restarts.
    /// </summary>
    public virtual void OnGUI()
    {
        // The inventory's count of memories already displayed, looked up on every GUI call.
        int numExib = ((inventarioScript)GameObject.Find("Inventario").GetComponent(typeof(inventarioScript))).numMemosDisplay;
        // Progress shows only while the local view is open, posts are held, and not all of them
        // are displayed yet.
        if (((vendoMemorias && (_memorias.length != 0)) && (numExib < _memorias.length) && !outro))
        {
            GUI.color = Color.black;
            // The error needs both the timeout and nothing displayed at all, so any progress keeps
            // the counting label instead.
            if (((Time.time - _timer > tempo) && (numExib == 0)))
            {
                _timer = (int)Time.time;
                // A 200 by 50 box whose left edge is 85 pixels left of centre, with its top at
                // five sixths of the screen height.
                GUI.Label(new Rect((Screen.width / 2 - 85), (5 * Screen.height / 6), 200, 50), "Erro ao carregar memórias!");
            }
            else if (((inventarioScript)GameObject.Find("Inventario").GetComponent(typeof(inventarioScript))).vendoUmaMemo == false)
            {
                GUI.Label(new Rect((Screen.width / 2 - 85), (5 * Screen.height / 6), 200, 50), (((("Carregando memórias... " + numExib) + " de ") + _memorias.length)));
            }
        }
        else
        {
            // Until loading begins the wait for the error label does not run.
            _timer = (int)Time.time;
        }
    }
    
    /// <summary>
    /// Index 0 is the oldest kept post.
    /// </summary>
    public virtual object getMemo(int i)
    {
        return _memorias[i];
    }
    
    /// <summary>
    /// Read live from the collection, unlike numMemo, which Update refreshes only while canShow is
    /// true.
    /// </summary>
    public virtual int getMemoLength()
    {
        return _memorias.length;
    }
}
