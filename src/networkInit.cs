/*
 * Finds or creates the networked game, then hands over to the NetworkManager in level 1. It reads
 * the master server address from server.txt and requests the host list. It connects to the first
 * host, or starts and registers its own server when the list is empty. Both paths pause the
 * message queue and load level 1, where OnLevelWasLoaded instantiates the manager, resumes traffic
 * and destroys this object.
 */
using System;
using UnityEngine;
[Serializable]
public class networkInit : MonoBehaviour
{
	string gameName = "Liberdade";
	bool refreshing;
	HostData[] hostData;
	bool loading;
	float delay;
	public Transform netManager;
	public void Awake()
	{
		// Kept across the level load so that OnLevelWasLoaded can run in level 1.
		DontDestroyOnLoad(this.gameObject);
		string textodir = "server.txt";
		// The file must exist in the data folder, and its whole content is used as the address.
		System.IO.StreamReader sr = new System.IO.StreamReader(Application.dataPath + "/" + textodir);
		string conteudo = sr.ReadToEnd();
		sr.Close();
		MasterServer.port = 23466;
		MasterServer.ipAddress = conteudo;
	}
	public void Start()
	{
		refreshHostList();
		delay = 0;
	}
	public void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) Application.Quit();
	}
	public void startServer()
	{
		// Allows up to 32 connections on port 25001 and uses NAT when no public address is
		// available.
		Network.InitializeServer(32, 25001, !Network.HavePublicAddress());
		MasterServer.RegisterHost(gameName, "NetworkTest", "Indev");
	}
	public void refreshHostList()
	{
		MasterServer.RequestHostList(gameName);
		refreshing = true;
	}
	public void OnServerInitialized()
	{
		Debug.Log("server initialized");
	}
	public void OnMasterServerEvent(MasterServerEvent mse)
	{
		if (mse == MasterServerEvent.RegistrationSucceeded)
		{
			Debug.Log("Registered Server!");
			// Incoming messages are held until the manager exists in the new level.
			Network.isMessageQueueRunning = false;
			if (Application.loadedLevel == 0) Application.LoadLevel(1);
		}
		else if (mse == MasterServerEvent.HostListReceived) if (MasterServer.PollHostList().Length > 0)
		{
			hostData = MasterServer.PollHostList();
			refreshing = false;
			Network.Connect(hostData[0]);
		}
		else
		{
			// Reached when the host list is empty, because this else pairs with the inner length
			// test, so this peer becomes the server.
			refreshing = false;
			startServer();
		}
	}
	public void OnLevelWasLoaded(int level)
	{
		if (level == 1)
		{
			Instantiate(netManager, Vector3.zero, Quaternion.identity);
			Network.isMessageQueueRunning = true;
			Network.SetSendingEnabled(0, true);
			Destroy(this.gameObject);
		}
	}
	public void OnConnectedToServer()
	{
		Debug.Log("connected");
		// Sending on group 0 and the message queue stay off until level 1 has its manager.
		Network.SetSendingEnabled(0, false);
		Network.isMessageQueueRunning = false;
		Application.LoadLevel(1);
	}
	public void OnDisconnectedFromServer()
	{
	}
}
