using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
///     Faster List than the built-in one as it doesn't release the memory when clearing the list.
///     <NGUI>
///         Used to handle loops and lists with very low memory allocation policy compared to standard C# lists.
///     </NGUI>
///     <Warning>
///         Please keep in mind that this is a class and so, when we modify it, all references are modified at the same time.
///         This is sometimes not clear while calling the various methods from outside or while iterating inside them.
///     </Warning>
/// </summary>
/// <typeparam name="T"> List Type</typeparam>
public class BetterList<T> {
	public delegate int CompareFunc(T left, T right);

	/// <summary>
	///     Direct access to the buffer. Note that you should not use its 'Length' parameter, but instead use BetterList.size.
	/// </summary>
	public T[] buffer;

	/// <summary>
	///     Direct access to the buffer's size. Note that it's only public for speed and efficiency. You shouldn't modify it.
	/// </summary>
	public int size = 0;

	/// <summary>
	///     Implement standard IENumerable interface.
	/// </summary>
	[DebuggerHidden]
	[DebuggerStepThrough]
	public IEnumerator<T> GetEnumerator() {
		if (buffer != null) {
			for (var i = 0; i < size; ++i)
				yield return buffer[i];
		}
	}

	/// <summary>
	///     Convenience indexer. Gets or sets the element at the specified index of the buffer.
	/// </summary>
	[DebuggerHidden]
	public T this[int i] {
		// Checked against buffer.Length, not size: slots from size up are readable and hold stale
		// or default values.
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	/// <summary>
	///     Resize the internal array to be larger than size.
	/// </summary>
	void AllocateMore() {
		// Capacity doubles with a floor of 32, giving 32, 64, 128; the whole old array is copied
		// across.
		var newList = buffer != null ? new T[Mathf.Max(buffer.Length << 1, 32)]
									 : new T[32];

		if (buffer != null && size > 0) buffer.CopyTo(newList, 0);

		buffer = newList;
	}

	/// <summary>
	///     Trim the unused portions of the buffer.
	/// </summary>
	void Trim() {
		if (size > 0) {
			// Copies only when there is spare capacity; an empty list drops its buffer altogether.
			if (size < buffer.Length) {
				var newList = new T[size];

				for (var i = 0; i < size; ++i) newList[i] = buffer[i];

				buffer = newList;
			}
		}
		else {
			buffer = null;
		}
	}

	/// <summary>
	///     Clear the list. Note that this function doesn't actually delete the references. You need to perform that by iterating over the array and setting all
	///     elements to null. This function basically sets the 'size' to 0.
	/// </summary>
	public void Clear() {
		// Slots keep their references, so the objects stay reachable until they are overwritten.
		size = 0;
	}

	/// <summary>
	///     Clear the list and drop the buffer, setting the size to 0.
	/// </summary>
	public void Release() {
		size   = 0;
		buffer = null;
	}

	/// <summary>
	///     Add the specified element to the buffer.
	/// </summary>
	public void Add(T item) {
		// The first Add allocates 32 slots.
		if (buffer == null || size == buffer.Length) AllocateMore();

		buffer[size++] = item;
	}

	/// <summary>
	///     Insert the specified element at the specified index, or at the end of the list if the index is out of range.
	/// </summary>
	public void Insert(int index, T item) {
		// Grows before shifting, so the slot at size is free to take the last element.
		if (buffer == null || size == buffer.Length) AllocateMore();

		// Any index outside 0 to size-1, negative included, appends instead.
		if (index > -1 && index < size) {
			for (var i = size; i > index; --i) buffer[i] = buffer[i - 1];

			buffer[index] = item;
			size++;

			return;
		}

		Add(item);
	}

	/// <summary>
	///     Returns whether the buffer contains the specified value.
	/// </summary>
	public bool Contains(T item) {
		if (buffer == null) return false;

		// Only the first size slots are searched, never the spare capacity.
		for (var i = 0; i < size; ++i)
			if (EqualityComparer<T>.Default.Equals(buffer[i], item))
				return true;

		return false;
	}

	/// <summary>
	///     Returns the index of the specified item. -1 if not found.
	/// </summary>
	public int IndexOf(T item) {
		if (buffer == null) return -1;

		for (var i = 0; i < size; ++i)
			if (EqualityComparer<T>.Default.Equals(buffer[i], item))
				return i;

		return -1;
	}

	/// <summary>
	///     Remove the specified item from the list. Note that RemoveAt() is faster and is advised if you already know the index.
	/// </summary>
	public bool Remove(T item) {
		if (buffer != null) {
			var comparer = EqualityComparer<T>.Default;

			// Removes only the first match.
			for (var i = 0; i < size; ++i) {
				if (comparer.Equals(buffer[i], item)) {
					size--;
					buffer[i]    = default(T);

					for (var j = i; j < size; ++j)
						buffer[j] = buffer[j + 1];
					
					// The vacated last slot is cleared so the buffer does not keep a second
					// reference to the shifted element.
					buffer[size] = default(T);

					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	///     Remove an element at the specified index.
	/// </summary>
	public void RemoveAt(int index) {
		if (buffer != null && index > -1 && index < size) {
			size--;
			buffer[index] = default(T);

			for (var i = index; i < size; ++i) buffer[i] = buffer[i + 1];

			buffer[size] = default(T);
		}
	}

	/// <summary>
	///     Remove an element from the end.
	/// </summary>
	public T Pop() {
		if (buffer != null && size != 0) {
			var val = buffer[--size];
			// Clears the popped slot so the buffer drops its reference.
			buffer[size] = default(T);

			return val;
		}

		return default(T);
	}

	/// <summary>
	///     Mimic List's ToArray() functionality, except that in this case the list is resized to match the current size.
	/// </summary>
	public T[] ToArray() {
		// Returns the internal buffer after trimming, not a copy: writes to it change the list,
		// and an empty list gives null.
		Trim();

		return buffer;
	}

	/// <summary>
	///     List.Sort equivalent. Sorts the buffer in place by swapping neighbouring elements, without allocating memory.
	/// </summary>
	[DebuggerHidden]
	[DebuggerStepThrough]
	public void Sort(CompareFunc comparer) {
		// Bubble sort in place. Only strictly greater pairs swap, so equal elements keep their
		// order.
		var a = 0;
		var b = size - 1;
		var sorted = true;

		while (sorted) {
			sorted = false;

			for (var i = a; i < b; ++i) {
				if (comparer(buffer[i], buffer[i + 1]) > 0) {
					var val = buffer[i];
					buffer[i]     = buffer[i + 1];
					buffer[i + 1] = val;
					sorted        = true;
				}
				else if (!sorted) a = i == 0 ? 0 : i - 1;
			}
		}
	}
}
