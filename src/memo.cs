/*
 * Holds the WPPost that an icon slot shows, read when clicked.
 */
using UnityEngine;
using System;

[Serializable]
public class memo : MonoBehaviour
{
	public WPPost memoria;
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
	}
}
