// Stand-in for the runtimes that UnityScript code uses (Boo.Lang and UnityScript.Lang): the
// members the scripts call, with their behaviour.
using System;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;

namespace Boo.Lang
{
	/// <summary>A hash table; a missing key reads as null.</summary>
	[Serializable]
	public class Hash : Hashtable { }
}

namespace UnityScript.Lang
{
	/// <summary>UnityScript's growable array; setting a slot past the end grows it.</summary>
	public class Array : ArrayList
	{
		public Array() { }
		public Array(ICollection items) : base(items) { }
		public static implicit operator Array(System.Array items) => new Array(items);

		public int length => Count;
		public override object this[int index]
		{
			get => base[index];
			set
			{
				while (Count <= index) Add(null);
				base[index] = value;
			}
		}
		public int Push(object value) => Add(value) + 1;
		public int push(object value) => Push(value);
		public object Shift()
		{
			object first = this[0];
			RemoveAt(0);
			return first;
		}
		public string Join(string separator) => string.Join(separator, this.Cast<object>());
		public string join(string separator) => Join(separator);
	}

	public static class UnityBuiltins
	{
		/// <summary>The integer at the start of the string, as UnityScript's parseInt reads it.</summary>
		public static int parseInt(string value) => int.Parse(Regex.Match(value.Trim(), @"^[+-]?\d+").Value);
	}
}
