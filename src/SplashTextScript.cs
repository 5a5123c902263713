/*
 * Runs a startup splash sequence as a Unity component. It shows progress lines in a GUIText, fills
 * a per-user post cache from bundled files, checks the connection, pages through a remote post
 * list and downloads each post's media, then loads the next scene. Each step starts the next:
 * Start, checkInitialFiles, verificaWeb, loadCurrent, loadPostList and its callback
 * onLoaderReturn, then checkForDownloads and downloadPost, ending in allReady. _wpfolder is set
 * first and is used by every later step. Update pumps the shared loader and starts downloadPost
 * for one queued post at a time, gated by _readyToDownload and _downloading.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

using Object = UnityEngine.Object;
using Array = UnityScript.Lang.Array;
using Random = UnityEngine.Random;

/// <summary>
/// Splash-screen controller whose public text and address fields can be set on the component, while
/// the protected fields carry state from one startup step to the next.
/// </summary>
[System.SerializableAttribute]
public class SplashTextScript : MonoBehaviour
{
	public string txInicial = "Liberdade V2 - janeiro de 2014";
 /// <summary>
 /// Status labels appended by showText; each gets "... " and later an "OK!" or "ERRO!" suffix from
 /// showOK or showERROR.
 /// </summary>
 public string txIniciando = "iniciando";
	public string txCopiaInicial = "copiando arquivos iniciais";
	public string txVerificaWeb = "verificando conexao com a Internet";
	public string txCarregaAtual = "carregando conteudo";
	public string txProcuraAtual = "procurando atualizacoes de conteudo";
	public string txVerificaDownload = "verificando downloads";
	public string txTudoPronto = "conteudo pronto: abrindo o ambiente";
 /// <summary>
 /// Comma-separated place names; loadCurrent turns each trimmed name into a key of _places, and
 /// addPlace keeps only posts whose place matches one of them.
 /// </summary>
 public string placeList = string.Empty;
 /// <summary>
 /// Base address of the post service; request paths such as "allposts/" and "textpicture/?post="
 /// are appended directly, so it needs its trailing slash.
 /// </summary>
 public string url = string.Empty;
 protected GUIText _gui;
	/// <summary>
	/// Cache root under persistentDataPath, ending in "/", assigned in checkInitialFiles before any
	/// other step reads it.
	/// </summary>
	protected string _wpfolder;
	protected Array _localSaved = new Array();
	/// <summary>
	/// Maps each place name to an Array of WPPost objects.
	/// </summary>
	protected Hashtable _places = new Hashtable();
	protected URLLoader _loader;
	/// <summary>
	/// Set only after _loader exists, so Update never calls onUpdate on a missing loader.
	/// </summary>
	protected bool _loaderReady;
	/// <summary>
	/// Paging offset sent as "from"; it grows by each page's total until a page reports zero.
	/// </summary>
	protected int _poffset;
	/// <summary>
	/// Every post accepted by addPlace, keyed "p" plus its id, so id 42 is stored under "p42".
	/// </summary>
	protected Hashtable _allPosts = new Hashtable();
	/// <summary>
	/// FIFO queue of "id-date" strings, filled in onLoaderReturn and consumed from the front by
	/// downloadPost.
	/// </summary>
	protected Array _toDownload = new Array();
	protected bool _downloading;
	/// <summary>
	/// Becomes true in checkForDownloads and false once the queue empties, so Update stops starting
	/// downloads.
	/// </summary>
	protected bool _readyToDownload;

	public void Start()
	{
  // The GameObject must carry a GUIText; everything below writes progress into it.
  _gui = gameObject.GetComponent(typeof(GUIText)) as GUIText;

  // GUIText positions are in viewport units, so (0,1) puts the text at the top-left corner.
  _gui.transform.position = new Vector3(0,1,0);
  
  _gui.text = txInicial+"\n\n";
		
		// showText appends its label before its first yield, so the label comes before the "OK!"
		// from the next line.
		StartCoroutine(showText("iniciando"));
		showOK();
		
		StartCoroutine(checkInitialFiles());
	}

	public void Update()
	{
		// Pumps the loader each frame; onLoaderReturn is called back through it.
		if(_loaderReady)
 			_loader.onUpdate();
			
		// Starts one download at a time. downloadPost sets _downloading before its first yield, so
		// a running download blocks a second start.
		if(_readyToDownload && !_downloading && _toDownload.length > 0)
			StartCoroutine(downloadPost());
	}

	/// <summary>
	/// Appends the label matching name; an unknown name adds nothing. Callers start it without
	/// waiting, so its one-second wait delays no other step.
	/// </summary>
	public IEnumerator showText(string name)
	{
  switch(name)
  {
   case "iniciando":
    _gui.text += txIniciando+"... ";
    break;
   case "copiando":
    _gui.text += txCopiaInicial+"... ";
    break;
   case "verificaweb":
    _gui.text += txVerificaWeb+"... ";
    break;
   case "carregaatual":
    _gui.text += txCarregaAtual+"... ";
    break;
   case "procuraatualiza":
    _gui.text += txProcuraAtual+"... ";
    break;
   case "verificadownload":
    _gui.text += txVerificaDownload+"... ";
    break;
   case "tudopronto":
    _gui.text += txTudoPronto+"... ";
    break;
  }
  
  yield return new WaitForSeconds(1);
	}

 public void showOK()
 {
   _gui.text += "OK!\n";
 }

 public void showERROR()
 {
   _gui.text += "ERRO!\n";
 }

	/// <summary>
	/// Ensures the cache folders exist. When the cache has no post folders, it copies each bundled
	/// post under dataPath into it, then moves on to the connection check.
	/// </summary>
	public IEnumerator checkInitialFiles()
	{
		StartCoroutine(showText("copiando"));
		
		yield return new WaitForSeconds(3);
		
		_wpfolder = Application.persistentDataPath+"/wordpress/";

		// Both folders are created only when the cache root is new.
		if(!Directory.Exists(_wpfolder))
		{
			Directory.CreateDirectory(_wpfolder);
			Directory.CreateDirectory(_wpfolder+"posts/");
		}
			
		DirectoryInfo tdir = new DirectoryInfo(_wpfolder+"posts/");
		DirectoryInfo[] cdir = tdir.GetDirectories();
			
		// Seeding happens only on an empty cache, so posts already cached or downloaded are never
		// overwritten by the bundled copies.
		if(cdir.Length == 0)
		{
			string prefolder = Application.dataPath+"/wordpress/posts/";
			DirectoryInfo pdir = new DirectoryInfo(prefolder);
			DirectoryInfo[] pdirs = pdir.GetDirectories();

			for(int i=0;i<pdirs.Length; i++)
			{
					// Keeps the last path segment, the post's folder name; for
					// ".../wordpress/posts/17" it gives "17".
					string dirname = pdirs[i].ToString().Split(Path.DirectorySeparatorChar)[pdirs[i].ToString().Split(Path.DirectorySeparatorChar).Length-1]; 

					// Created before copying because copyToCache copies only into an existing
					// destination folder.
					Directory.CreateDirectory(_wpfolder+"posts/"+dirname+"/");
			
					copyToCache(dirname,"id.dat");
					copyToCache(dirname,"date.dat");
					copyToCache(dirname,"place.dat");
					copyToCache(dirname,"state.dat");
 		   copyToCache(dirname,"hotspot.dat");
					copyToCache(dirname,"audio.dat");
					copyToCache(dirname,"video.dat");
					copyToCache(dirname,"picture.dat");
 		   copyToCache(dirname,"audioa.dat");
					copyToCache(dirname,"videoa.dat");
					copyToCache(dirname,"picturea.dat");
 		   copyToCache(dirname,"audiom.dat");
					copyToCache(dirname,"videom.dat");
					copyToCache(dirname,"picturem.dat");
					copyToCache(dirname,"iconm.dat");
					copyToCache(dirname,"textm.dat");
					copyToCache(dirname,"atime.dat");
					
					// Media files are copied as well, so bundled content works offline.
					copyToCache(dirname,"audio.ogg");
					copyToCache(dirname,"audioa.ogg");
					copyToCache(dirname,"audiom.ogg");
					copyToCache(dirname,"video.ogg");
					copyToCache(dirname,"videoa.ogg");
 		   copyToCache(dirname,"videom.ogg");
					copyToCache(dirname,"picture.png");
					copyToCache(dirname,"picturea.png");
					copyToCache(dirname,"picturem.png");
					copyToCache(dirname,"iconm.png");
					copyToCache(dirname,"text.png");
			}
		}

		showOK();
		
		StartCoroutine(verificaWeb());
	}

 /// <summary>
 /// Copies one file only when the bundled source exists and the post's cache folder is present;
 /// missing files are skipped quietly.
 /// </summary>
 public void copyToCache(string postNum,string file)
 {
  if(System.IO.File.Exists(Application.dataPath+"/wordpress/posts/" + postNum + "/" + file) && Directory.Exists(_wpfolder + "posts/" + postNum + "/"))
   System.IO.File.Copy(Application.dataPath+"/wordpress/posts/" + postNum + "/" + file, _wpfolder + "posts/" + postNum + "/" + file);
 }

	/// <summary>
	/// The first TestConnection call starts the test; the result is read after a five-second wait.
	/// </summary>
	public IEnumerator verificaWeb()
	{
		StartCoroutine(showText("verificaweb"));
		
		
		Network.TestConnection();
		yield return new WaitForSeconds(5);
		
		// Only Error counts as offline; any other status, including one still undetermined, goes
		// on to load content. Offline, the remote steps are skipped and the scene loads from the
		// cache.
		if(Network.TestConnection() == ConnectionTesterStatus.Error)
		{
			showERROR();
			StartCoroutine(allReady());
		}
		else
		{
			showOK();
			
			loadCurrent();
		}
	}

	/// <summary>
	/// Lists the cached post folders, builds the place buckets, creates the loader and starts the
	/// remote post listing.
	/// </summary>
	public void loadCurrent()
	{
		StartCoroutine(showText("carregaatual"));
		
		var cdir = new System.IO.DirectoryInfo(_wpfolder+"posts/");
		DirectoryInfo[] dirs = cdir.GetDirectories();
		
		string[] fData;

  foreach(var dir in dirs)
  {
   fData = dir.ToString().Split(Path.DirectorySeparatorChar);

			// Split always returns at least one element, so every folder name is recorded.
			if(fData.Length > 0)
				_localSaved.Push(fData[fData.Length-1]);
		}
  
  
  string[] places = placeList.Split(',');
  // One place bucket for each comma-separated name; a single name gives one bucket.
  if(places.Length > 0)
  {
			for(int j=0;j<places.Length;j++)
				_places[places[j].Trim()] = new Array();
		}

		// onLoaderReturn is handed to the loader as its completion callback, so the listing
		// continues there.
		_loader = new URLLoader(url,onLoaderReturn);
		_loaderReady = true;
		
		showOK();
		
		lookForUpdates();
	}

	public void lookForUpdates()
	{
		StartCoroutine(showText("procuraatualiza"));
		
		loadPostList();
	}

	/// <summary>
	/// Requests one page of the post list starting at _poffset; the reply arrives in
	/// onLoaderReturn.
	/// </summary>
	public void loadPostList()
	{
		Hashtable args = new Hashtable();

 		args["from"] = _poffset.ToString();

  // Reset on every page because the loader was created with the bare base url.
  _loader.url = url+"allposts/";

		_loader.loadGET(args);
	}

	/// <summary>
	/// Handles one page of the list. With total &gt; 0 it caches each post's fields, queues it for
	/// download and asks for the next page; with total 0 or an error it moves on to downloading.
	/// </summary>
	public void onLoaderReturn()
	{
		if(_loader.noErrorValues)
		{
			int ptotal = int.Parse(_loader.getValue("total"));

   showOK();
   
   if(ptotal > 0)
    _gui.text += "conferindo "+ ptotal.ToString() +" posts... ";

			if(ptotal > 0)
			{
				// The values are comma-joined lists read in parallel, so index i across all arrays
				// describes one post.
				string[] pid = arrayFromData(_loader.getValue("id"));
				string[] pdate = arrayFromData(_loader.getValue("date"));
				string[] pplace = arrayFromData(_loader.getValue("place"));
				string[] pstate = arrayFromData(_loader.getValue("state"));
    string[] photspot = arrayFromData(_loader.getValue("hotspot"));
				string[] paudio = arrayFromData(_loader.getValue("audio"));
				string[] pvideo = arrayFromData(_loader.getValue("video"));
				string[] ppicture = arrayFromData(_loader.getValue("picture"));
    string[] paudioa = arrayFromData(_loader.getValue("audioa"));
				string[] pvideoa = arrayFromData(_loader.getValue("videoa"));
				string[] ppicturea = arrayFromData(_loader.getValue("picturea"));
    // The server keys for these values start with "m", while the cache files written below end in
    // "m".
    string[] paudiom = arrayFromData(_loader.getValue("maudio"));
				string[] pvideom = arrayFromData(_loader.getValue("mvideo"));
				string[] ppicturem = arrayFromData(_loader.getValue("mpicture"));
				string[] ptextm = arrayFromData(_loader.getValue("mtext"));
				string[] piconm = arrayFromData(_loader.getValue("micon"));
    string[] ptimem = arrayFromData(_loader.getValue("atime"));

				for(int i=0;i<pid.Length;i++)
				{
     int pInt = int.Parse(pid[i]);
     string pDateStr = pdate[i];
     string pFile = url+"textpicture/?post="+pid[i];
     string pPlaceStr = pplace[i];
     string pHotspotStr = photspot[i];
     string pStateStr = pstate[i];
					string ppictStr = ppicture[i];
     string ppictaStr = ppicturea[i];
     string paudioStr = paudio[i];
					string paudioaStr = paudioa[i];
					string pvideoStr = pvideo[i];
					string pvideoaStr = pvideoa[i];
     string pFileText = url+"iconimage/?post="+pid[i];
					string pTextmText = ptextm[i];
					string pPictureTmText = ppicturem[i];
					string pAudioTmText = paudiom[i];
					string pVideoTmText = pvideom[i];

     WPPost wpData = new WPPost(pInt,pDateStr,pFile,pPlaceStr,pHotspotStr,pStateStr,ppictStr,ppictaStr,paudioStr,paudioaStr,pvideoStr,pvideoaStr,pFileText,pTextmText,pPictureTmText,pAudioTmText,pVideoTmText,int.Parse(ptimem[i]));
					// Posts whose place is not in placeList are left out of _places and _allPosts
					// but are still saved and queued below.
					addPlace(wpData.place,wpData,true);

					string pfolder = _wpfolder + "posts/" + pid[i] + "/";

					if(!Directory.Exists(pfolder))
						Directory.CreateDirectory(pfolder);

					// date.dat is left out on purpose: downloadPost writes it only after a full
					// download, and uses it to skip posts that are already current.
					saveTXTFile("id.dat",pfolder,wpData.id);
					saveTXTFile("place.dat",pfolder,wpData.place);
     saveTXTFile("state.dat",pfolder,wpData.state);
					saveTXTFile("hotspot.dat",pfolder,wpData.hotspot);
					saveTXTFile("audio.dat",pfolder,wpData.audio);
					saveTXTFile("video.dat",pfolder,wpData.video);
					saveTXTFile("picture.dat",pfolder,wpData.picture);
					saveTXTFile("audioa.dat",pfolder,wpData.audioActive);
					saveTXTFile("videoa.dat",pfolder,wpData.videoActive);
					saveTXTFile("picturea.dat",pfolder,wpData.pictureActive);
					saveTXTFile("audiom.dat",pfolder,wpData.memoryAudio);
					saveTXTFile("videom.dat",pfolder,wpData.memoryVideo);
					saveTXTFile("picturem.dat",pfolder,wpData.memoryPicture);
					saveTXTFile("iconm.dat",pfolder,wpData.memoryIcon);
					saveTXTFile("textm.dat",pfolder,wpData.memoryText);
					saveTXTFile("atime.dat",pfolder,wpData.actionTime.ToString());
					
					// For id 7 and date 2014-01-05 this queues "7-2014-01-05", which downloadPost
					// splits at the first '-'.
					_toDownload.Push(wpData.id+"-"+wpData.date);
				}

				// Example: the first page is requested with from=0 and reports total=3, so the
				// next request uses from=3.
				_poffset+=ptotal;
				
				loadPostList();
			}
			else
				checkForDownloads();
		}
		else
		{
			// A failed list request ends paging; what was listed so far is still downloaded.
			showERROR();
			checkForDownloads();
		}
	}

	/// <summary>
	/// Shows the queue size, unlocks Update's download gate and starts the first download; with an
	/// empty queue, downloadPost goes straight to allReady.
	/// </summary>
	public void checkForDownloads()
	{
  _gui.text += "verificando o download de "+ _toDownload.length +" posts... ";
		_readyToDownload = true;
		
		StartCoroutine(downloadPost());
	}

	/// <summary>
	/// Adds data to the bucket named where when that bucket exists. An existing post with the same
	/// id, the last match if there are several, is updated in place when replace is set, so earlier
	/// holders of that object see the new values.
	/// </summary>
	public void addPlace(string where,WPPost data,bool replace)
	{
 
		if(_places.ContainsKey(where))
		{
			Array p = _places[where] as Array;
   WPPost pf;
			int index = -1;

			for(int i=0;i<p.length;i++)
			{
				pf = p[i] as WPPost;
		
				if(pf.id == data.id)
  			index = i;
 		}

			if(index < 0)
				p.Push(data);
			else if(replace)
			{
				pf = p[index] as WPPost;

				pf.id = data.id;
				pf.date = data.date;
				pf.place = data.place;
    pf.state = data.state;
				pf.hotspot = data.hotspot;
				pf.audio = data.audio;
				pf.video = data.video;
				pf.picture = data.picture;
    pf.audioActive = data.audioActive;
				pf.videoActive = data.videoActive;
				pf.pictureActive = data.pictureActive;
    pf.memoryAudio = data.memoryAudio;
				pf.memoryVideo = data.memoryVideo;
				pf.memoryPicture = data.memoryPicture;
				pf.memoryText = data.memoryText;
    pf.memoryIcon = data.memoryIcon;
    pf.actionTime = data.actionTime;
			}

			// Stores the incoming object, not the updated bucket entry, so for a replaced id the
			// two maps hold different objects.
			_allPosts["p"+data.id] = data;
 	}
	}

	/// <summary>
	/// File.CreateText overwrites any existing file. WriteLine adds a line break, which is why
	/// readers call Trim; path must end with "/".
	/// </summary>
	public void saveTXTFile(string filename,string path,object content)
	{	
		StreamWriter sr = File.CreateText(path + filename);

		sr.WriteLine(content.ToString());
		sr.Close();
	}
	
	/// <summary>
	/// A value that contains a comma would shift every later index out of line with the other
	/// arrays.
	/// </summary>
	public string[] arrayFromData(string data)
	{
		return data.Split(',');
	}

	/// <summary>
	/// Fetches every media file for the post at the front of the queue, writes each into its cache
	/// folder, then dequeues it. When the queue empties it ends the splash through allReady.
	/// </summary>
	public IEnumerator downloadPost()
	{
  WWW downloader = null;
  FileStream fstream = null;
  string filecontent = null;

		if(_toDownload.length > 0)
		{
			_downloading = true;

   // Queue entries are "id-date" built in onLoaderReturn. Splitting at the first '-' puts the id
   // in [0] and the whole date, such as "2014-01-05", in [1].
   string[] postInfo = _toDownload[0].ToString().Split(new char[] { '-' }, 2);
   // Comparing against date.dat skips posts whose stored date matches the list entry. date.dat is
   // written only after every file below has been fetched, so a run stopped mid-download fetches
   // that post again next time, as does a run where one of its fetches failed.
   string pFolder = _wpfolder+"posts/"+postInfo[0]+"/";
   bool downloadMe = true;
   bool downloadOK = true;

   if(System.IO.File.Exists(pFolder+"date.dat"))
 {
    string pDate = System.IO.File.ReadAllText(pFolder+"date.dat").Trim();

    if(pDate == postInfo[1])
     downloadMe = false;
   }

   if(downloadMe)
   {
				// Each asset is deleted before its fetch, so a failed fetch leaves no stale copy
				// behind.
				if(System.IO.File.Exists(pFolder+"text.png"))
					System.IO.File.Delete(pFolder+"text.png");

				// This image is always requested from the service by post id; the other assets use
				// the address stored in their .dat file.
				downloader = new WWW(url+"textpicture/?post="+postInfo[0]);

				yield return downloader;
				// Failures are ANDed together, so one failed fetch keeps date.dat from being
				// written.
				downloadOK &= String.IsNullOrEmpty(downloader.error);

				if (String.IsNullOrEmpty(downloader.error)) 
				{
					fstream = System.IO.File.Create(pFolder+"text.png");

					fstream.Write(downloader.bytes,0,downloader.bytes.Length);

					fstream.Close();
				}
				
				if(System.IO.File.Exists(pFolder+"audio.ogg"))
					System.IO.File.Delete(pFolder+"audio.ogg");

				// The .dat files were written in onLoaderReturn for every queued post. An empty
				// address skips the fetch and still counts as success.
				filecontent = System.IO.File.ReadAllText(pFolder+"audio.dat").Trim();

				if(filecontent != String.Empty)
				{
					downloader = new WWW(filecontent);

					yield return downloader;
					downloadOK &= String.IsNullOrEmpty(downloader.error);

					if (String.IsNullOrEmpty(downloader.error)) 
					{
						fstream = System.IO.File.Create(pFolder+"audio.ogg");

						fstream.Write(downloader.bytes,0,downloader.bytes.Length);

						fstream.Close();
					}
				}

				if(System.IO.File.Exists(pFolder+"video.ogg"))
					System.IO.File.Delete(pFolder+"video.ogg");

				filecontent = System.IO.File.ReadAllText(pFolder+"video.dat").Trim();

				if(filecontent != String.Empty)
				{
					downloader = new WWW(filecontent);

					yield return downloader;
					downloadOK &= String.IsNullOrEmpty(downloader.error);

					if (String.IsNullOrEmpty(downloader.error)) 
					{
						fstream = System.IO.File.Create(pFolder+"video.ogg");

						fstream.Write(downloader.bytes,0,downloader.bytes.Length);

						fstream.Close();
					}
				}

				if(System.IO.File.Exists(pFolder+"picture.png"))
					System.IO.File.Delete(pFolder+"picture.png");

				filecontent = System.IO.File.ReadAllText(pFolder+"picture.dat").Trim();
				
				if(filecontent != String.Empty)
				{
					downloader = new WWW(filecontent);

					yield return downloader;
					downloadOK &= String.IsNullOrEmpty(downloader.error);

					if (String.IsNullOrEmpty(downloader.error)) 
					{
						fstream = System.IO.File.Create(pFolder+"picture.png");

						fstream.Write(downloader.bytes,0,downloader.bytes.Length);

						fstream.Close();
					}
				}

				// The same delete, read address, fetch and write pattern repeats for the "a"
				// variants.
				if(System.IO.File.Exists(pFolder+"audioa.ogg"))
					System.IO.File.Delete(pFolder+"audioa.ogg");

				filecontent = System.IO.File.ReadAllText(pFolder+"audioa.dat").Trim();
				
				if(filecontent != String.Empty)
				{
					downloader = new WWW(filecontent);

					yield return downloader;
					downloadOK &= String.IsNullOrEmpty(downloader.error);

					if (String.IsNullOrEmpty(downloader.error)) 
					{
						fstream = System.IO.File.Create(pFolder+"audioa.ogg");

						fstream.Write(downloader.bytes,0,downloader.bytes.Length);

						fstream.Close();
					}
				}
				
				if(System.IO.File.Exists(pFolder+"videoa.ogg"))
					System.IO.File.Delete(pFolder+"videoa.ogg");

				filecontent = System.IO.File.ReadAllText(pFolder+"videoa.dat").Trim();

				if(filecontent != String.Empty)
				{
					downloader = new WWW(filecontent);

					yield return downloader;
					downloadOK &= String.IsNullOrEmpty(downloader.error);

					if (String.IsNullOrEmpty(downloader.error)) 
					{
						fstream = System.IO.File.Create(pFolder+"videoa.ogg");

						fstream.Write(downloader.bytes,0,downloader.bytes.Length);

						fstream.Close();
					}
				}

				if(System.IO.File.Exists(pFolder+"picturea.png"))
					System.IO.File.Delete(pFolder+"picturea.png");

				filecontent = System.IO.File.ReadAllText(pFolder+"picturea.dat").Trim();
				
				if(filecontent != String.Empty)
				{
					downloader = new WWW(filecontent);

					yield return downloader;
					downloadOK &= String.IsNullOrEmpty(downloader.error);

					if (String.IsNullOrEmpty(downloader.error)) 
					{
						fstream = System.IO.File.Create(pFolder+"picturea.png");

						fstream.Write(downloader.bytes,0,downloader.bytes.Length);

						fstream.Close();
					}
				}

				// The same pattern covers the "m" variants, whose addresses came from the server's
				// m-prefixed keys.
				if(System.IO.File.Exists(pFolder+"audiom.ogg"))
					System.IO.File.Delete(pFolder+"audiom.ogg");

				filecontent = System.IO.File.ReadAllText(pFolder+"audiom.dat").Trim();

				if(filecontent != String.Empty)
				{
					downloader = new WWW(filecontent);

					yield return downloader;
					downloadOK &= String.IsNullOrEmpty(downloader.error);

					if (String.IsNullOrEmpty(downloader.error)) 
					{
						fstream = System.IO.File.Create(pFolder+"audiom.ogg");

						fstream.Write(downloader.bytes,0,downloader.bytes.Length);

						fstream.Close();
					}
				}

				if(System.IO.File.Exists(pFolder+"videom.ogg"))
					System.IO.File.Delete(pFolder+"videom.ogg");

				filecontent = System.IO.File.ReadAllText(pFolder+"videom.dat").Trim();

				if(filecontent != String.Empty)
				{
					downloader = new WWW(filecontent);

					yield return downloader;
					downloadOK &= String.IsNullOrEmpty(downloader.error);

					if (String.IsNullOrEmpty(downloader.error)) 
					{
						fstream = System.IO.File.Create(pFolder+"videom.ogg");

						fstream.Write(downloader.bytes,0,downloader.bytes.Length);

						fstream.Close();
					}
				}

				if(System.IO.File.Exists(pFolder+"picturem.png"))
					System.IO.File.Delete(pFolder+"picturem.png");

				filecontent = System.IO.File.ReadAllText(pFolder+"picturem.dat").Trim();

				if(filecontent != String.Empty)
				{
					downloader = new WWW(filecontent);

					yield return downloader;
					downloadOK &= String.IsNullOrEmpty(downloader.error);

					if (String.IsNullOrEmpty(downloader.error)) 
					{
						fstream = System.IO.File.Create(pFolder+"picturem.png");

						fstream.Write(downloader.bytes,0,downloader.bytes.Length);

						fstream.Close();
					}
				}

				if(System.IO.File.Exists(pFolder+"iconm.png"))
					System.IO.File.Delete(pFolder+"iconm.png");

				filecontent = System.IO.File.ReadAllText(pFolder+"iconm.dat").Trim();

				if(filecontent != String.Empty)
				{
					downloader = new WWW(filecontent);

					yield return downloader;
					downloadOK &= String.IsNullOrEmpty(downloader.error);

					if (String.IsNullOrEmpty(downloader.error)) 
					{
						fstream = System.IO.File.Create(pFolder+"iconm.png");

						fstream.Write(downloader.bytes,0,downloader.bytes.Length);

						fstream.Close();
					}
				}

				// This marks the post as up to date. It is written last, and only when every fetch
				// succeeded, so a partial or failed download never records the new date.
				if(downloadOK)
					saveTXTFile("date.dat",pFolder,postInfo[1]);
			}

			// Dequeues the post whether it was downloaded, partly downloaded or skipped, so one
			// failure does not stall the queue.
			_toDownload.Shift();
			
			// Cleared before the next frame, so Update can start the next post.
			_downloading = false;
			
			if(_toDownload.length == 0)
			{
				_readyToDownload = false;
				showOK();
				StartCoroutine(allReady());
			}
		}
		else
		{
			// Reached only when called with an empty queue, through checkForDownloads.
			_readyToDownload = false;
			_downloading = false;
   showOK();
			StartCoroutine(allReady());
		}
	}

	/// <summary>
	/// Last step, reached from the offline branch or an emptied queue. It shows the final label
	/// and, after three seconds, loads the "cena_pulao" scene.
	/// </summary>
	public IEnumerator allReady()
	{
		StartCoroutine(showText("tudopronto"));
		
		yield return new WaitForSeconds(3);
		
		Application.LoadLevel("cena_pulao");
	}
}
