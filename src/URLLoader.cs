/*
 * Wraps one WWW request and sorts its reply for the caller. load, loadGET or loadPOST starts a
 * request. The owner then calls onUpdate each frame; once the request is done, onUpdate classifies
 * the body as void, values, xml or text, parses it, and invokes the response delegate. dispose
 * drops the value table, so onUpdate must not run again after it.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class URLLoader
{
	public string url = string.Empty;
	
	public System.Delegate response;
	public string responseParam;
	
 	[NonSerialized]
	string _format = "text";
	
 	[NonSerialized]
	XMLNode _xml;
	
 	[NonSerialized]
	WWW _httpResponse;
	
 	[NonSerialized]
	Hashtable _values = new Hashtable();
		
 	[NonSerialized]
	bool _waiting;
	
 	[NonSerialized]
	XMLParser _parser;
	
	public URLLoader(string url, System.Delegate response) {
		this.url = url;
		this.response = response;
		_parser = new XMLParser();
	}
	
	public virtual string format
	{
		get { return _format; }
	}
	
	public virtual bool noErrorValues
	{
		// True only for a values reply whose error key is the string "0".
		get { return _format == "values" && getValue("error") == "0"; }
	}
	
	public virtual string text
	{
		// An unfinished or failed request reads as an empty string, which onUpdate classifies as
		// void.
		get { return _httpResponse == null || !_httpResponse.isDone ? string.Empty : string.IsNullOrEmpty(_httpResponse.error) ? _httpResponse.text : string.Empty; }
	}
	
	public virtual bool ready
	{
		get { return _httpResponse != null && _httpResponse.isDone; }
	}
	
	public virtual XMLNode xml
	{
		get { return ready && _format == "xml" ? _xml : null; }
	}
	
	public virtual string getValue(string key)
	{
		return _format == "values" ? _values[key] as string : null;
	}
	
	public virtual void  dispose() 
	{		
		clearValues();
		_values = null;
		
		_httpResponse = null;
		
		url = null;
		_xml = null;
		response = null;
		responseParam = null;

		_waiting = false;		
	}
	
	public virtual void  load() 
	{
		if (_httpResponse != null)
			_httpResponse = null;

		_httpResponse = new WWW(url);
		_waiting = true;
	}
	
	public virtual void  loadPOST(Hashtable requestData) 
	{		
		if (_httpResponse != null)
			_httpResponse = null;

		var requestForm = new WWWForm();
		foreach(DictionaryEntry i in requestData) 
			requestForm.AddField(i.Key as string, WWW.EscapeURL(i.Value as string));
		
		_httpResponse = new WWW(url,requestForm);
		_waiting = true;
	}
	
	public virtual void  loadGET(Hashtable requestData) 
	{	
		if (_httpResponse != null)
			_httpResponse = null;
		
		var requests = new UnityScript.Lang.Array();
		foreach(DictionaryEntry i in requestData) 
			requests.push(i.Key + "=" + WWW.EscapeURL(i.Value as string));
		
		// Builds url?k1=v1&k2=v2 in the table's iteration order, escaping values but not keys.
		_httpResponse = new WWW(url + "?" + requests.join("&"));
		_waiting = true;
	}
	
	public virtual void  onUpdate() 
	{
		if (_waiting)
			if (_httpResponse.isDone) 
			{
				_waiting = false;
				
				clearValues();
				_xml = null;
				
				if (text == string.Empty)
					_format = "void";
				else if (text.StartsWith("values", StringComparison.Ordinal)) 
				{
					_format = "values";
					parseHash(text);
				}
				else if (text.StartsWith("<?xml", StringComparison.Ordinal)) 
				{
					_format = "xml";
					_xml = _parser.Parse(text);
				}
				else
					_format = "text";

				// The delegate is invoked dynamically, so its parameters must match: one string
				// when responseParam is set, none otherwise.
				if (responseParam != null)
					response.DynamicInvoke(new object[] { responseParam });
				else
					response.DynamicInvoke(new object[0]);
			}
	}
	
	private void  clearValues() 
	{
		_values.Clear();
	}
	
	private void  parseHash(string text) 
	{		
		clearValues();
		
		// The first part is skipped as the values marker: "values&error=0&id=7" yields error → "0"
		// and id → "7". A pair without exactly one = is ignored.
		var parts = text.Split("&"[0]);
		if (parts.Length > 1) 
			for (var i = 1; i < parts.Length; i++) 
			{
				var keyAndValue = parts[i].Split("="[0]);
				if (keyAndValue.Length == 2) 
				{
					_values[WWW.UnEscapeURL(keyAndValue[0])] = WWW.UnEscapeURL(keyAndValue[1]);
				}
			}
	}
}
