/*
 * Resolves paths of keys joined by > through a hash of child nodes. GetNodeList, GetNode and
 * GetValue cast the result to the wanted type, yielding null on a mismatch.
 */
using System;
using UnityScript.Lang;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class XMLNode : Hash
{
	public XMLNode()
	{
	}

	public virtual XMLNodeList GetNodeList(string path)
	{
		return GetObject(path) as XMLNodeList;
	}

	public virtual XMLNode GetNode(string path)
	{
		return GetObject(path) as XMLNode;
	}

	public virtual string GetValue(string path)
	{
		return GetObject(path) as string;
	}

	private object GetObject(string path)
	{
		var pathParts = path.Split(">"[0]);
		var currNode = this;
		XMLNodeList nodeList = null;
		var mode = false;
		object retVal = null;

		for (var i = 0; i < pathParts.Length;i++)
		{
			if (mode)
			{
				// After a key yields a list, the next part is read as an index:
				// "items>item>2>title" takes entry 2 of the item list, then its title.
				var retObj = nodeList[UnityBuiltins.parseInt(pathParts[i])];
				currNode = (XMLNode) retObj;
				retVal = retObj;
				mode = false;
			}
			else
			{
				retVal = currNode[pathParts[i]];
				if (retVal is UnityScript.Lang.Array)
				{
					nodeList = (XMLNodeList) (retVal as UnityScript.Lang.Array);
					mode = true;
				}
				else
				{
					if(i != pathParts.Length-1)
					{
						var str = string.Empty;
						var j = 0;
						while(j <= i)
						{
							str = str+">"+pathParts[j];
							j++;
						}
						// A non-list value before the last part ends the walk early; the walked
						// prefix is logged and that value is returned.
						Debug.Log("xml path search truncated. Wanted: " + path +" got: "+ str);
					}

					return retVal;
				}
			}
		}
		
		if (mode)
			return nodeList;
		else
			return currNode;
	}
}
