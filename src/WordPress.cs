/*
 * Indexes locally saved posts by place and hands them to callers. Start registers the
 * comma-separated place names and queues every folder name found under posts/. Update then starts
 * loadLocalPost, which turns one queued folder per call into a post through addPlace. When the
 * queue empties, ready becomes true and, six seconds later, the content splash is started.
 * getPosts, postsFromList and getPostFromID read the two tables; getPosts also replaces an id's
 * entry with a clone that points at local media files.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

[Serializable]
public class WordPress : MonoBehaviour {
	/// <summary>
	/// Maps each trimmed place name from placeList to an array of posts; addPlace ignores posts
	/// whose place is not a key here.
	/// </summary>
	private System.Collections.Hashtable _places = new System.Collections.Hashtable();
	/// <summary>
	/// Maps "p" plus the post id to a post, e.g. id 42 is stored under "p42"; both addPlace and
	/// getPosts write to it.
	/// </summary>
	private System.Collections.Hashtable _allPosts = new System.Collections.Hashtable();
	public string placeList = string.Empty;
	private string _wpfolder;
	private bool _ready;
	public string url = string.Empty;
	public ContentSplashScript contentSplash;
	/// <summary>
	/// Queue of folder names under posts/ still to load; loadLocalPost reads the head and shifts it
	/// off.
	/// </summary>
	private UnityScript.Lang.Array _localSaved = new UnityScript.Lang.Array();
	/// <summary>
	/// Set while loadLocalPost runs, so Update does not start a second coroutine during the final
	/// six-second wait.
	/// </summary>
	private bool _loadingLocal;

	public virtual void Start()
	{
		_wpfolder = ((UnityEngine.Application.dataPath) + "/wordpress/");
		UnityEngine.MonoBehaviour.print("wordpress posts folder: " + _wpfolder);
		UnityScript.Lang.Array places = placeList.Split(',');
		int j = 0;
		// A list with no comma yields one entry, which is registered as the only place.
		if (places.length > 0)
		{
			for (j = 0; j < places.length; j += 1)
			{
				_places[(places[j]).ToString().Trim()] = new UnityScript.Lang.Array();
			}
		}
		System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(_wpfolder + "posts/");
		System.IO.DirectoryInfo[] info = dir.GetDirectories();
		foreach (System.IO.DirectoryInfo i in info)
		{
			// The folder name is the last path segment, e.g. a directory ending in posts/15 queues
			// "15", which loadLocalPost uses for file paths and post URLs.
			UnityScript.Lang.Array ss = i.ToString().Split(System.IO.Path.DirectorySeparatorChar);
			if (ss.length > 0)
			{
				_localSaved.Push(ss[ss.length - 1]);
			}
		}
	}

	public virtual void Update()
	{
		// The coroutine only yields after the last folder, so each earlier call finishes inside
		// StartCoroutine_Auto and clears the flag, loading one folder per frame.
		if (_localSaved.length > 0 && !_loadingLocal)
		{
			StartCoroutine_Auto(loadLocalPost());
		}
	}

	public virtual bool ready
	{
		get
		{
			return _ready;
		}
	}

	/// <summary>
	/// Returns clones of the place's posts whose hotspot matches, or an empty array for an unknown
	/// place; the posts in the place lists keep their own values.
	/// </summary>
	public virtual UnityScript.Lang.Array getPosts( string place , string hotspot )
	{
		UnityScript.Lang.Array p = new UnityScript.Lang.Array();
		if (_places.ContainsKey(place))
		{
			UnityScript.Lang.Array pp = _places[place] as UnityScript.Lang.Array;
			WPPost cp = null;
			int i = 0;
			for (i = 0; i < pp.length; i ++)
			{
				cp = pp[i] as WPPost;
				if (cp.hotspot == hotspot)
				{
					WPPost clone = cp.clone();
					string basePath = _wpfolder + "posts/" + cp.id + "/";
					if (System.IO.File.Exists(basePath + "text.png"))
					{
						clone.text = ("file://" + basePath + "text.png");
					}
					if (System.IO.File.Exists(basePath + "picture.png"))
					{
						clone.picture = ("file://" + basePath + "picture.png");
					}
					if (System.IO.File.Exists(basePath + "audio.ogg"))
					{
						clone.audio = ("file://" + basePath + "audio.ogg");
					}
					if (System.IO.File.Exists(basePath + "video.ogg"))
					{
						clone.video = ("file://" + basePath + "video.ogg");
					}
					if (System.IO.File.Exists(basePath + "picturea.png"))
					{
						clone.pictureActive = ("file://" + basePath + "picturea.png");
					}
					if (System.IO.File.Exists(basePath + "audioa.ogg"))
					{
						clone.audioActive = ("file://" + basePath + "audioa.ogg");
					}
					if (System.IO.File.Exists(basePath + "videoa.ogg"))
					{
						clone.videoActive = ("file://" + basePath + "videoa.ogg");
					}
					if (System.IO.File.Exists(basePath + "picturem.png"))
					{
						clone.memoryPicture = ("file://" + basePath + "picturem.png");
					}
					if (System.IO.File.Exists(basePath + "audiom.ogg"))
					{
						clone.memoryAudio = ("file://" + basePath + "audiom.ogg");
					}
					if (System.IO.File.Exists(basePath + "videom.ogg"))
					{
						clone.memoryVideo = ("file://" + basePath + "videom.ogg");
					}
					if (System.IO.File.Exists(basePath + "iconm.png"))
					{
						clone.memoryIcon = ("file://" + basePath + "iconm.png");
					}
					p.Push(clone);
					// The clone replaces the id's entry, so later postsFromList and getPostFromID
					// calls return the version with local file URLs.
					_allPosts[("p" + clone.id)] = clone;
				}
			}
		}
		return p;
	}

	public virtual System.Collections.IEnumerator loadLocalPost()
	{
		if (_localSaved.length > 0)
		{
			_loadingLocal = true;
			string folder = _wpfolder + "posts/" + _localSaved[0] + "/";
			// Only date.dat is checked; a folder whose other .dat files are missing, or whose id.dat
			// or atime.dat is not an integer, is skipped.
			if (System.IO.Directory.Exists(folder) && System.IO.File.Exists(folder + "date.dat"))
			{
				try
				{
					// The text and icon fields are built from url plus the folder name rather than
					// read from disk.
					WPPost post = new WPPost(int.Parse(System.IO.File.ReadAllText(folder + "id.dat").Trim()), System.IO.File.ReadAllText(folder + "date.dat").Trim(), url + "textpicture/?post=" + _localSaved[0], System.IO.File.ReadAllText(folder + "place.dat").Trim(), System.IO.File.ReadAllText(folder + "hotspot.dat").Trim(), System.IO.File.ReadAllText(folder + "state.dat").Trim(), System.IO.File.ReadAllText(folder + "picture.dat").Trim(), System.IO.File.ReadAllText(folder + "picturea.dat").Trim(), System.IO.File.ReadAllText(folder + "audio.dat").Trim(), System.IO.File.ReadAllText(folder + "audioa.dat").Trim(), System.IO.File.ReadAllText(folder + "video.dat").Trim(), System.IO.File.ReadAllText(folder + "videoa.dat").Trim(), url + "iconimage/?post=" + _localSaved[0], System.IO.File.ReadAllText(folder + "textm.dat").Trim(), System.IO.File.ReadAllText(folder + "picturem.dat").Trim(), System.IO.File.ReadAllText(folder + "audiom.dat").Trim(), System.IO.File.ReadAllText(folder + "videom.dat").Trim(), int.Parse(System.IO.File.ReadAllText(folder + "atime.dat").Trim()));
					// Because replace is false, a later folder whose id is already listed under
					// the place leaves the listed post unchanged.
					addPlace(post.place, post, false);
				}
				catch (System.IO.IOException) {}
				catch (FormatException) {}
			}
			// The head is dropped even when the folder was skipped or failed to parse, so one bad
			// folder does not stall the queue.
			_localSaved.Shift();
			if (_localSaved.length == 0)
			{
				_ready = true;
				// _loadingLocal stays true through this wait and is cleared only when the
				// coroutine resumes.
				yield return new WaitForSeconds(6);
				contentSplash.startMe();
			}
		}
		_loadingLocal = false;
	}

	public virtual void addPlace( string where , WPPost data , bool replace )
	{
		if (_places.ContainsKey(where))
		{
			UnityScript.Lang.Array pp = _places[where] as UnityScript.Lang.Array;
			WPPost post = null;
			int id = -1;
			int i = 0;
			// The loop does not stop at a match, so if an id occurs twice the last index wins.
			for (i = 0; i < pp.length; i ++)
			{
				post = pp[i] as WPPost;
				if (post.id == data.id)
				{
					id = i;
				}
			}
			if (id < 0)
			{
				pp.Push(data);
			}
			else
			{
				// Fields are copied into the existing object rather than swapping it, so
				// references already handed out see the new values.
				if (replace)
				{
					post = pp[id] as WPPost;
					post.id = data.id;
					post.date = data.date;
					post.place = data.place;
					post.state = data.state;
					post.hotspot = data.hotspot;
					post.audio = data.audio;
					post.video = data.video;
					post.picture = data.picture;
					post.audioActive = data.audioActive;
					post.videoActive = data.videoActive;
					post.pictureActive = data.pictureActive;
					post.memoryAudio = data.memoryAudio;
					post.memoryVideo = data.memoryVideo;
					post.memoryPicture = data.memoryPicture;
					post.memoryText = data.memoryText;
					post.memoryIcon = data.memoryIcon;
					post.actionTime = data.actionTime;
				}
			}
			// The id table always gets the incoming object, even when the place list keeps an
			// earlier one.
			_allPosts[("p" + data.id)] = data;
		}
	}

	public virtual UnityScript.Lang.Array postsFromList( string list )
	{
		// Ids are not trimmed; unknown ids are skipped and duplicates repeat, e.g. "3,9,3" with
		// only 3 known yields post 3 twice.
		UnityScript.Lang.Array p = list.Split(',');
		UnityScript.Lang.Array postsp = new UnityScript.Lang.Array();
		int i = 0;
		for (i = 0; i < p.length; i += 1)
		{
			if (_allPosts.ContainsKey("p" + p[i]))
			{
				postsp.Push(_allPosts["p" + p[i]]);
			}
		}
		return postsp;
	}

	public virtual WPPost getPostFromID( string id )
	{
		// Stays null when no post with that id has been added or fetched.
		WPPost post = null;
		if (_allPosts.ContainsKey("p" + id))
		{
			post = _allPosts["p" + id] as WPPost;
		}
		return post;
	}
}
