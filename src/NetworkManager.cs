/*
 * Keeps every peer's copy of the players in step. On the server it also exchanges memory posts
 * between players who stand still near each other. Player IDs are parsed from NetworkPlayer text
 * and index fixed arrays of MAXSIZE slots. The server spawns a character per connection, and
 * buffered RPCs tell every peer which object belongs to which ID. Each frame every peer applies
 * its own input through sendInput and broadcasts position and colour. When the server pairs two
 * idle players, transfereMemorias clears the receiver's buffer, and the sender streams its posts
 * as createWPPost RPCs, relayed by the server where needed, before mostraMemosAlheias opens the
 * view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
[Serializable]
[RequireComponent(typeof(NetworkView))]
public class NetworkManager : MonoBehaviour
{
	public int playerCount;
	public int newPlayerId;
	public bool server;
	public int myID;
	List<int> pIDs;
	public NetworkPlayer[] pID;
	public GameObject[] players;
	/// <summary>
	/// True while a player gives no input and is grounded; only such players are paired in Update.
	/// </summary>
	bool[] pParado;
	/// <summary>
	/// Set once a player's exchange has run during the current stop, so Update does not repeat it
	/// every frame; cleared when the player moves or has no partner in range.
	/// </summary>
	bool[] pTransferindo;
	public GameObject personagemPrefab;
	GameObject player;
	public Transform spawnPoint;
	networkInit netData;
	/// <summary>
	/// Posts received from another player, indexed by their position in the sender's list, with
	/// maxMemo slots.
	/// </summary>
	public WPPost[] memosAlheias;
	int maxMemo;
	public int returnID()
	{
		return myID;
	}
	private bool indiceValido(int id)
	{
		// Rejects IDs outside the arrays, for example -1 before an ID is assigned, or 256 and
		// above.
		return id >= 0 && id < MAXSIZE && id < players.Length;
	}
	bool[] pIDdisconnected;
	/// <summary>
	/// Set by transferMemos to the receiving ID when this peer sends its posts, -1 otherwise;
	/// movement resets it and closes the memory view.
	/// </summary>
	int outroPlayer;
	List<int> idPool;
	int playerDisconnected;
	int MAXSIZE;
	/// <summary>
	/// Runs after the constructor, so MAXSIZE and maxMemo already hold 256 and 10 when the arrays
	/// are sized.
	/// </summary>
	public void Awake()
	{
		memosAlheias = new WPPost[maxMemo];
		pIDs = new List<int>();
		pID = new NetworkPlayer[MAXSIZE];
		pParado = new bool[MAXSIZE];
		pTransferindo = new bool[MAXSIZE];
		players = new GameObject[MAXSIZE];
		outroPlayer = -1;
		playerDisconnected = 0;
		Network.AllocateViewID();
	}
	public void Start()
	{
		if (Network.isServer)
		{
			playerCount = 1;
			// The server parses its own ID from its NetworkPlayer text, the same way
			// OnPlayerConnected does for clients.
			myID = UnityBuiltins.parseInt(Network.player.ToString());
			pIDs.Add(myID);
			pID[myID] = Network.player;
			pParado[myID] = false;
			pTransferindo[myID] = false;
			players[myID] = Network.Instantiate(personagemPrefab, spawnPoint.position, Quaternion.Euler(0, 90, 0), 0) as GameObject;
			players[myID].transform.GetChild(1).gameObject.SetActive(true);
			// Buffered to all, the server included, so the server's character is registered here
			// and by every client that joins later.
			networkView.RPC("spawned", RPCMode.AllBuffered, myID, players[myID].name, Network.player);
		}
	}
	public void Update()
	{
		float horizontal = Input.GetAxis("Horizontal");
		float vertical = Input.GetAxis("Vertical");
		bool jump = Input.GetButton("Jump");
		// Local input goes through a direct call, not an RPC; while myID is still -1, sendInput
		// ignores it.
		sendInput(vertical, horizontal, jump, myID);
		if (Network.isServer)
		{
			foreach(int i in pIDs)
			{
				if (players[i] == null)
				{
					continue;
				}
				if (!pParado[i])
				{
					continue;
				}
				// Search radius 5: the last idle player found at distance 5 or less that is no
				// farther than the current best wins. With others at 3 and 4 units, closer ends on
				// the one at 3.
				var minDistance = 5f;
				var closer = -1;
				foreach(int j in pIDs)
				{
					if (players[j] == null)
					{
						continue;
					}
					if (!pParado[j])
					{
						continue;
					}
					if (i == j)
					{
						continue;
					}
					var cDist = Vector3.Distance(players[i].transform.position, players[j].transform.position);
					if (cDist > minDistance)
					{
						continue;
					}
					closer = j;
					minDistance = cDist;
				}
				// Both directions run once, and the two flags block another exchange until one of
				// the pair moves.
				if ((closer >= 0) && ((!pTransferindo[i]) && (!pTransferindo[closer])))
				{
					Debug.Log("MEMORIAS ALHEIAS!!");
					transfereMemorias(i, closer);
					transfereMemorias(closer, i);
					pTransferindo[i] = true;
					pTransferindo[closer] = true;
				}
				// With no idle partner in range, the player becomes eligible for a new exchange.
				if (closer == -1)
				{
					pTransferindo[i] = false;
				}
			}
		}
	}
	public void OnDisconnectedFromServer()
	{
		Application.Quit();
	}
	[RPC]
	public void setID(int id)
	{
		myID = id;
	}
	public void OnConnectedToServer()
	{
		Debug.Log("connected to server");
	}
	public void OnPlayerDisconnected(NetworkPlayer player)
	{
		int id = UnityBuiltins.parseInt(player.ToString());
		if (!indiceValido(id)) return;
		UnityEngine.Object.Destroy(players[id]);
		// The count drops only if the ID was listed, so a repeated disconnect does not decrement
		// twice.
		if (pIDs.Remove(id)) playerCount--;
		// Buffered so that clients joining later also drop this character.
		networkView.RPC("quitted", RPCMode.OthersBuffered, player, id);
	}
	[RPC]
	public void quitted(NetworkPlayer player, int id)
	{
		if (!indiceValido(id)) return;
		UnityEngine.Object.Destroy(players[id]);
		pIDs.Remove(id);
	}
	public void OnPlayerConnected(NetworkPlayer player)
	{
		Debug.Log("player connected");
		newPlayerId = UnityBuiltins.parseInt(player.ToString());
		// Caps the game at 32 players, the same limit networkInit passes to InitializeServer.
		if (playerCount < 32 && indiceValido(newPlayerId))
		{
			pIDs.Add(newPlayerId);
			playerCount++;
			players[newPlayerId] = Network.Instantiate(personagemPrefab, spawnPoint.position, Quaternion.Euler(0, 90, 0), 0) as GameObject;
			pID[newPlayerId] = player;
			pParado[newPlayerId] = false;
			pTransferindo[newPlayerId] = false;
			// Only the new client receives its ID, which ContentSplashScript waits for.
			networkView.RPC("setID", player, newPlayerId);
			// Carries the object's name from before the rename below, because receivers look the
			// instance up by that name. The server registered the player above, so it is left out.
			networkView.RPC("spawned", RPCMode.OthersBuffered, newPlayerId, players[newPlayerId].name, player);
			players[newPlayerId].name = newPlayerId.ToString();
		}
	}
	[RPC]
	public void spawned(int id, string pname, NetworkPlayer p)
	{
		Debug.Log("spawned");
		if (!indiceValido(id)) return;
		pIDs.Add(id);
		pID[id] = p;
		// Finds the networked instance by its spawn-time name, then renames it to the ID so later
		// lookups by ID text work.
		players[id] = GameObject.Find(pname);
		players[id].name = id.ToString();
		// Only the local player's character gets its child 1 and memory manager switched on.
		if (id == myID)
		{
			players[id].transform.GetChild(1).gameObject.SetActive(true);
			((GerenciadorMemoria)players[id].GetComponent(typeof(GerenciadorMemoria))).enabled = true;
		}
	}
	[RPC]
	public void sendInput(float _vertical, float _horizontal, bool _jump, int i)
	{
		if (indiceValido(i))
		{
			if (players[i] != null)
			{
				((FPSInputController)players[i].GetComponent(typeof(FPSInputController))).netMov(_horizontal, _vertical, _jump);
				// A player counts as idle only with both axes at zero, no jump and a grounded
				// motor.
				if (_horizontal == 0 && _vertical == 0 && _jump == false && ((CharacterMotor)players[i].GetComponent(typeof(CharacterMotor))).grounded) pParado[i] = true; else
				{
					pParado[i] = false;
					pTransferindo[i] = false;
					// Moving ends any exchange this peer started and closes the shown posts.
					if (outroPlayer > -1)
					{
						outroPlayer = -1;
						((GerenciadorMemoria)players[myID].GetComponent(typeof(GerenciadorMemoria))).fechaOutroPlayer();
					}
				}
				networkView.RPC("rcvPos", RPCMode.Others, players[i].transform.position, players[i].transform.rotation, pParado[i], i);
				networkView.RPC("rcvColor", RPCMode.Others, i, ((playerAparencia)players[i].GetComponent(typeof(playerAparencia))).indiceCor, ((playerAparencia)players[i].GetComponent(typeof(playerAparencia))).indiceIntensidade);
				if (Network.isClient) networkView.RPC("rcvPos", RPCMode.Server, players[i].transform.position, players[i].transform.rotation, pParado[i], i);
				networkView.RPC("rcvColor", RPCMode.Server, i, ((playerAparencia)players[i].GetComponent(typeof(playerAparencia))).indiceCor, ((playerAparencia)players[i].GetComponent(typeof(playerAparencia))).indiceIntensidade);
			}
		}
	}
	[RPC]
	public void rcvPos(Vector3 pos, Quaternion rot, bool parado, int i)
	{
		if (!indiceValido(i)) return;
		players[i].transform.position = pos;
		players[i].transform.rotation = rot;
		// If the player this peer is exchanging with starts moving, the view closes.
		if (((outroPlayer == i) && (!parado)))
		{
			((GerenciadorMemoria)players[myID].GetComponent(typeof(GerenciadorMemoria))).fechaOutroPlayer();
			outroPlayer = -1;
		}
		if (Network.isServer)
		{
			// Only the server keeps the idle and transfer flags, because only it pairs players.
			pParado[i] = parado;
			if (!parado) pTransferindo[i] = false;
		}
	}
	[RPC]
	public void rcvColor(int id, int icor, int iintensidade)
	{
		if (!indiceValido(id)) return;
		// Skips the local player, whose colour is already set locally.
		if (id != myID) ((playerAparencia)players[id].GetComponent(typeof(playerAparencia))).networkColor(icor, iintensidade);
	}
	public void transfereMemorias(int fromID, int toID)
	{
		Debug.Log("from: " + fromID + " to: " + toID);
		// Clears the receiver's buffer first, locally when the receiver is this peer, then asks
		// the sender to stream its posts toward toID.
		if (toID != myID) networkView.RPC("limpaMemosAlheias", pID[toID]); else limpaMemosAlheias();
		if (fromID != myID) networkView.RPC("transferMemos", pID[fromID], toID); else transferMemos(toID);
	}
	[RPC]
	public void mostraMemosAlheias(int toID)
	{
		if ((Network.isServer && toID != myID)) { if (indiceValido(toID)) networkView.RPC("mostraMemosAlheias", pID[toID], toID); } else ((GerenciadorMemoria)players[myID].GetComponent(typeof(GerenciadorMemoria))).mostraOutroPlayer();
	}
	[RPC]
	public void limpaMemosAlheias()
	{
		memosAlheias = new WPPost[maxMemo];
	}
	[RPC]
	public void transferMemos(int toID)
	{
		if (!indiceValido(toID)) return;
		// The sender reads its own posts from the object named by its ID.
		GerenciadorMemoria g = (GerenciadorMemoria)GameObject.Find(myID.ToString()).GetComponent(typeof(GerenciadorMemoria));
		outroPlayer = toID;
		int i = 0;
		WPPost post = null;
		// The server sends each post straight to the receiver, while a client sends through the
		// server, which relays in createWPPost and mostraMemosAlheias.
		if (Network.isServer)
		{
			while (i < g.getMemoLength())
			{
				post = g.getMemo(i) as WPPost;
				networkView.RPC("createWPPost", pID[toID], toID, i, post.id, post.date, post.text, post.place, post.hotspot, post.state, post.picture, post.pictureActive, post.audio, post.audioActive, post.video, post.videoActive, post.memoryIcon, post.memoryText, post.memoryPicture, post.memoryAudio, post.memoryVideo, post.actionTime);
				++i;
			}
			networkView.RPC("mostraMemosAlheias", pID[toID], toID);
		}
		else
		{
			while (i < g.getMemoLength())
			{
				post = g.getMemo(i) as WPPost;
				networkView.RPC("createWPPost", RPCMode.Server, toID, i, post.id, post.date, post.text, post.place, post.hotspot, post.state, post.picture, post.pictureActive, post.audio, post.audioActive, post.video, post.videoActive, post.memoryIcon, post.memoryText, post.memoryPicture, post.memoryAudio, post.memoryVideo, post.actionTime);
				++i;
			}
			networkView.RPC("mostraMemosAlheias", RPCMode.Server, toID);
		}
	}
	[RPC]
	public void createWPPost(int toID, int i, int pid, string pdate, string ptext, string pplace, string photspot, string pstate, string ppicture, string ppicturea, string paudio, string paudioa, string pvideo, string pvideoa, string pmicon, string pmtext, string pmpicture, string pmaudio, string pmvideo, int patime)
	{
		// On the server, a post for another peer is relayed. Otherwise slot i is filled only
		// within maxMemo, so i = 10 or more is dropped.
		if ((Network.isServer && toID != myID)) { if (indiceValido(toID)) networkView.RPC("createWPPost", pID[toID], toID, i, pid, pdate, ptext, pplace, photspot, pstate, ppicture, ppicturea, paudio, paudioa, pvideo, pvideoa, pmicon, pmtext, pmpicture, pmaudio, pmvideo, patime); } else if (i >= 0 && i < memosAlheias.Length) memosAlheias[i] = new WPPost(pid, pdate, ptext, pplace, photspot, pstate, ppicture, ppicturea, paudio, paudioa, pvideo, pvideoa, pmicon, pmtext, pmpicture, pmaudio, pmvideo, patime);
	}
	public void OnDrawGizmos()
	{
		// Draws the 5-unit pairing radius for slots 0 to playerCount - 1.
		var i = 0;
		while (i < playerCount)
		{
			Gizmos.DrawWireSphere(players[i].transform.position, 5);
			++i;
		}
	}
	/// <summary>
	/// Defaults set before Awake: myID -1 means no ID yet, arrays get 256 slots, and the post
	/// buffer gets 10.
	/// </summary>
	public NetworkManager()
	{
		newPlayerId = 1;
		myID = -1;
		maxMemo = 10;
		MAXSIZE = 256;
	}
}
