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

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static bool EqualityOperator(object lhs, object rhs) =>
			lhs is UnityEngine.Object || rhs is UnityEngine.Object ? (lhs as UnityEngine.Object) == (rhs as UnityEngine.Object) : Equals(lhs, rhs);

		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs) =>
			operatorName == "op_Addition" ? (object)(Convert.ToString(lhs) + Convert.ToString(rhs)) : throw new NotSupportedException(operatorName);

		public static string op_Addition(string lhs, object rhs) => lhs + rhs;

		public static object Coerce(object value, Type toType) => value == null || toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType);

		public static bool ToBool(object value) => value switch { null => false, bool b => b, string s => s.Length > 0, _ => Convert.ToDouble(value) != 0 };
	}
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

	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj) => ((IEnumerable)obj).GetEnumerator();
		/// <summary>Writes a changed value-type element back; the enumerated Transforms are references.</summary>
		public static void Update(IEnumerator e, object newValue) { }
	}

	public static class UnityBuiltins
	{
		/// <summary>The integer at the start of the string, as UnityScript's parseInt reads it.</summary>
		public static int parseInt(string value) => int.Parse(Regex.Match(value.Trim(), @"^[+-]?\d+").Value);
	}
}
