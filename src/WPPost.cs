/*
 * Holds a post's text, place and state fields with three sets of media URLs (plain, active and
 * memory), which TVScript checks in a fixed order when choosing what to play.
 */
using System;
using UnityEngine;

[Serializable]
public class WPPost
{
	public int id;
	public string date, text, place, hotspot, state;
	public string picture, pictureActive, audio, audioActive, video, videoActive;
	public string memoryIcon, memoryText, memoryPicture, memoryAudio, memoryVideo;
	public int actionTime;

	public WPPost(int pid, string pdate, string ptext, string pplace, string photspot, string pstate, 
		string ppicture, string ppicturea, string paudio, string paudioa, string pvideo, string pvideoa,
		string pmicon, string pmtext, string pmpicture, string pmaudio, string pmvideo, int patime)
	{
		id = pid;
		date = pdate;
		text = ptext;
		place = pplace;
		hotspot = photspot;
		state = pstate;
		
		picture = ppicture;
		pictureActive = ppicturea;
		
		audio = paudio;
		audioActive = paudioa;
		
		video = pvideo;
		videoActive = pvideoa;
		
		memoryIcon = pmicon;
		memoryText = pmtext;
		memoryPicture = pmpicture;
		memoryAudio = pmaudio;
		memoryVideo = pmvideo;
		
		actionTime = patime;
	}
	
	public virtual WPPost clone() 
	{
		// Builds a new post from the same field values; the strings are shared, since .NET strings
		// are immutable.
		return new WPPost(id, date, text, place, hotspot, state, picture, pictureActive, audio, audioActive, video, videoActive, 
			memoryIcon, memoryText, memoryPicture, memoryAudio, memoryVideo, actionTime);
	}	
}
