/*
 * An editor tool for a PlayerManager's transformations. Copy takes the manager's array into
 * statistics, Switch and Delete edit statistics at index1 and index2, and Paste assigns it back.
 * Copy shares the array reference, so Switch reorders the manager's array at once. Delete builds a
 * new array, which the manager only sees after Paste.
 */
using UnityEngine;
using System;
using static GameSpecific;

public class StatBank : MonoBehaviour {

	// Editor

	public PlayerManager manager;
	public TransformationInfo[] statistics;

	public int index1;
	public int index2;

	// Utils

	[ContextMenu("Copy From Manager")]
	void Copy() {
		statistics = manager.transformations;
	}

	[ContextMenu("Paste")]
	void Paste() {
		manager.transformations = statistics;
	}

	[ContextMenu("Switch Index")]
	void Switch() {
		var modifier = new ArrayModifier<TransformationInfo>();
		statistics = modifier.Switch(statistics, index1, index2);
	}

	[ContextMenu("Delete Index")]
	void Delete() {
		var modifier = new ArrayModifier<TransformationInfo>();
		statistics = modifier.RemoveFrom(statistics, index1);
	}

	// Nested

	public class ArrayModifier<T> {

		public T[] AddTo(T[] array, T item) {
			// 'ItemAdd'
			if (item != null) {
				var baseArray = array;

				array = new T[baseArray.Length + 1];
				baseArray.CopyTo(array, 0);
				array[baseArray.Length] = item;
			}

			// 'ArrayOut'
			return array;
		}

		public T[] Insert(T[] array, T item, int index) {
			if (item != null) {
				array = AddTo(array, item);
				// The item is appended and then swapped into place, so the displaced entry moves
				// to the end: inserting X at 1 into [A,B,C] gives [A,X,C,B], and an out-of-range
				// index leaves X last.
				array = Switch(array, array.Length - 1, index);
			}

			// 'ArrayOut'
			return array;
		}

		public T[] Merge(T[] array1, T[] array2) {
			// 'ArrayMerged'
			var array = new T[array1.Length + array2.Length];
			
			Array.Copy(array1, 0, array, 0, array1.Length);
			Array.Copy(array2, 0, array, array1.Length, array2.Length);

			// 'ArrayOut'
			return array;
		}

		public T[] RemoveDuplicate(T[] array) {
			// 'ArrayOut'
			return array;
		}

		public T[] RemoveFrom(T[] array, int index) {
			var length = array.Length;

			// An out-of-range index returns the same array. For example, removing index 1 from
			// [A,B,C] copies A, then C, into [A,C].
			if (index < 0 || index > length - 1) { return array; }

			var baseArray = array;
			array = new T[length - 1];

			Array.Copy(baseArray, 0, array, 0, index);
			Array.Copy(baseArray, index + 1, array, index, array.Length - index);

			// 'ArrayOut'
			return array;
		}

		public T[] Switch(T[] array, int index1, int index2) {
			var length = array.Length;

			if (index1 < 0 || index1 > length - 1) { return array; }
			if (index2 < 0 || index2 > length - 1) { return array; }
			
			T itemStorage = array[index1];
			array[index1] = array[index2];
			array[index2] = itemStorage;

			// 'ArrayOut'
			return array;
		}
	}
}
