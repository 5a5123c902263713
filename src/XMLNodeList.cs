/*
 * Types a list of XML nodes; XMLNode casts arrays found on a path to it.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class XMLNodeList : UnityScript.Lang.Array
{
	public XMLNodeList()
	{
	}
}
