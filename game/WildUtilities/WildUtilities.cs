using System;
using UnityEngine;
using System.Linq;
using System.Text.RegularExpressions;

namespace WildUtilities
{
	public static class WildUtilities
	{	
		/// <summary>
		/// Keeps only ASCII letters and digits, testing one character at a time; a failed match
		/// appends an empty string, so "a-b 1" becomes "ab1".
		/// </summary>
		public static string PurifyInput(string input)
		{
			string purifiedInput = "";
			
		    foreach (char s in input)
		    {
		        Regex re = new Regex(@"[a-zA-Z0-9]");
		        purifiedInput += re.Match(s.ToString());
		    }
			return purifiedInput;
	  	}
	  	
	  	//screen independent unity gui and gui2 class
	  	public static class GUI2
	  	{
	  		public static Rect Rect2(int x, int y, int w, int h)
	  		{
	  			// Coordinates are percentages of the screen: on 1920x1080, Rect2(10, 10, 50, 20)
	  			// gives x 192, y 108, width 960, height 216.
	  			Vector2 scale = new Vector2(Screen.width * 0.01f, Screen.height * 0.01f);
	  			return new Rect(x * scale.x, y * scale.y, w * scale.x, h * scale.y);
	  		}
	  		
	  		public static Rect Rect2(float x, float y, float w, float h)
	  		{
	  			Vector2 scale = new Vector2(Screen.width * 0.01f, Screen.height * 0.01f);
	  			return new Rect(x * scale.x, y * scale.y, w * scale.x, h * scale.y);
	  		}
	  		
	  		public static Rect Rect2(Rect rect)
	  		{
	  			Vector2 scale = new Vector2(Screen.width * 0.01f, Screen.height * 0.01f);
	  			return new Rect(rect.x * scale.x, rect.y * scale.y, rect.width * scale.x, rect.height * scale.y);
	  		}
	  		
	  		/// <summary>
	  		/// Pixel values laid out for a screen referenceWidth pixels wide, scaled to this
	  		/// screen's width; a referenceWidth of zero or less leaves them as they are.
	  		/// </summary>
	  		public static Rect Rect(float x, float y, float w, float h, float referenceWidth)
	  		{
	  			// Width alone sets the factor, so both axes scale equally: a referenceWidth of 800
	  			// on a 1600-pixel screen doubles every value.
	  			float scale = referenceWidth > 0 ? Screen.width / referenceWidth : 1f;
	  			return new Rect(x * scale, y * scale, w * scale, h * scale);
	  		}
	  	}
	  	
	  	//generic class for adding, removing or moving an object from an array 
	  	public class ArrayModifier <T>
		{		
			public T[] AddTo(T[] array, T item)
			{
				// A null item returns the same array; otherwise a new array one longer holds the
				// old items, then the item.
				if (item != null)
				{
				    T[] oldarray = array;
				    array = new T[oldarray.Length+1];
				    oldarray.CopyTo(array, 0);
				    array[oldarray.Length] = item;
				}
			 	return array;
		 	}

			public T[] Insert(T[] array, T item, int index)
			{
				if (item != null)
				{
					array = AddTo(array, item);
				 	// Swaps the appended item into place, so the old occupant moves to the end:
				 	// inserting x at 1 into [a,b,c] gives [a,x,c,b]. An out-of-range index leaves
				 	// x last.
				 	array = Switch(array, array.Length-1, index);
		    	 }
				return array;
			}
			
			public T[] RemoveFrom(T[] array, int index)
			{
				if (index < 0 || index >= array.Length)
				{
					return array;
				}
				
				T[] oldArray = array;
				array = new T[oldArray.Length-1];
				// Copies the items before index, then the ones after it: for length 5 and index 1,
				// it copies one item, then three from position 2.
				Array.Copy(oldArray, 0, array, 0, index);
				Array.Copy(oldArray, index +1, array, index, array.Length - index);
				
				return array;
				
			}
			
			public T[] RemoveDuplicate(T[] array)
			{
				return array;
			}
			
			public T[] Merge(T[] array1, T[] array2)
			{
				T[] newArray = new T[array1.Length + array2.Length];
				Array.Copy(array1, 0, newArray, 0, array1.Length);
				Array.Copy(array2, 0, newArray, array1.Length, array2.Length);				
				return newArray;
			}
			
			public T[] Switch(T[] array, int index1, int index2)
			{
				if (index1 < 0 || index1 > array.Length-1)
				{
					return array;
				}
				if (index2 < 0 || index2 > array.Length - 1)
				{
					return array;
				}
				
				// Swaps in place on the array passed in and returns it; an index outside the array
				// leaves it unchanged.
				T atIndex = array[index1];
				array[index1] = array[index2];
				array[index2] = atIndex;
				
				return array;
			}
		}
	}	
}
