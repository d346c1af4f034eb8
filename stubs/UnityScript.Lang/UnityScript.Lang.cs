// Stand-in for the UnityScript runtime library (UnityScript.Lang): the length extension, the
// runtime services the decompiled scripts call and the JavaScript-style Array.
using System.Collections;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(System.Array array) { return array.Length; }
		public static int get_length(string text) { return text.Length; }
	}

	public static class UnityRuntimeServices
	{
		// What a coroutine without a yield returns.
		public static readonly IEnumerator EmptyEnumerator = new object[0].GetEnumerator();

		public static object GetProperty(object target, string name)
		{
			return RuntimeServices.GetProperty(target, name);
		}

		// for-in: a list is walked by index so that Update can write the loop variable back.
		public static IEnumerator GetEnumerator(object collection)
		{
			IList list = collection as IList;
			if (list != null) return new ListUpdateableEnumerator(list);
			IEnumerator enumerator = collection as IEnumerator;
			return enumerator ?? ((IEnumerable)collection).GetEnumerator();
		}

		public static void Update(IEnumerator enumerator, object newValue)
		{
			ListUpdateableEnumerator updateable = enumerator as ListUpdateableEnumerator;
			if (updateable != null) updateable.Update(newValue);
		}

		class ListUpdateableEnumerator : IEnumerator
		{
			readonly IList list;
			int index = -1;

			public ListUpdateableEnumerator(IList list) { this.list = list; }
			public object Current { get { return list[index]; } }
			public bool MoveNext() { return ++index < list.Count; }
			public void Reset() { index = -1; }

			public void Update(object newValue)
			{
				if (!Equals(list[index], newValue)) list[index] = newValue;
			}
		}
	}

	// JavaScript-style growable array of objects.
	public class Array : ArrayList
	{
		public Array(params object[] items) : base(items) { }

		public int length { get { return Count; } }
	}
}
