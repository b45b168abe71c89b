/*
 * Float-keyed lookup table asset in which each entry pairs a Threshold with a Value; lookups
 * binary-search the list, so it must be sorted ascending by Threshold (see Sort). The comparison
 * type picks the answering entry: Equal needs an exact threshold, Less/LessEqual give the lowest
 * threshold above (or at) the key, and More/MoreEqual give the highest threshold below (or at) it.
 * FindIndex resolves the options and dispatches, and FindValue and GetValue turn its index into a
 * value.
 */
using static TPHelpers;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CydaRex
{
	public class DataFloatToGenericTable<T,V> : ScriptableObject where T:DataFloatToGeneric<V> {
		#region SerializeField
		[SerializeField]
		protected List<T>							_table;

		[SerializeField, Tooltip("Find functions will work with the nearest threshold where \"Key [_comparisonType] Threshold\"")]
		protected E_GenericComparison				_comparisonType = E_GenericComparison.LessEqual;

		[SerializeField, Tooltip("If Clamped, clamp out of bounds keys in getters to the nearest bound\nif Strict, getters with out of bounds key will fail")]
		protected E_Bounds							_bounds = E_Bounds.Clamped;
		#endregion SerializeField


		#region Getters
		public T		this[int index]
		{
			get
			{
				return _table[index];
			}
		}

		/// <summary>
		/// Error arguments mean the asset's own settings. On a miss, result is left untouched and
		/// false is returned.
		/// </summary>
		public bool		FindValue(ref V result, float key, E_GenericComparison comparisonType = E_GenericComparison.Error, E_Bounds bounds = E_Bounds.Error)
		{
			int	index					= FindIndex(key, comparisonType, bounds);
			if (index >= 0)
			{
				result					= _table[index].Value;
					return true;
			}
			return false;
		}

		/// <summary>
		/// Always uses the asset's settings. A miss returns TPHelpers.GetDefault for V, so it can't
		/// be told apart from a stored default value.
		/// </summary>
		public V		GetValue(float key)
		{
			int	index					= FindIndex(key);
			if (index >= 0)
			{
				return					_table[index].Value;
			}
			return						(V)TPHelpers.GetDefault(typeof(V));
		}

		/// <summary>
		/// Arguments left at Error take _comparisonType and _bounds. Strict returns -1 for keys
		/// outside the first..last thresholds. Clamped pulls such keys in, so with thresholds 0..20
		/// a key of 30 is searched as 20. A null or empty table, or an unhandled comparison type,
		/// also gives -1.
		/// </summary>
		public int		FindIndex(float key, E_GenericComparison comparisonType = E_GenericComparison.Error, E_Bounds bounds = E_Bounds.Error)
		{
			if (bounds == E_Bounds.Error)
			{
                bounds = _bounds;
            }
			if (comparisonType == E_GenericComparison.Error)
			{
                comparisonType = _comparisonType;
            }

			if (_table != null && _table.Count > 0 &&
				(bounds != E_Bounds.Strict || (key >= _table[0].Threshold && key <= _table[_table.Count-1].Threshold)))
			{
                if (bounds == E_Bounds.Clamped)
				{
					key					= Mathf.Clamp(key, _table[0].Threshold, _table[_table.Count-1].Threshold);
				}
				switch (comparisonType)
				{
                    case E_GenericComparison.Equal:        return FindIndex_Equal(key, 0, _table.Count);
                    case E_GenericComparison.Less:
                    case E_GenericComparison.LessEqual:    return FindIndex_Less(key, comparisonType, 0, _table.Count);
                    case E_GenericComparison.MoreEqual:
                    case E_GenericComparison.More:         return FindIndex_More(key, comparisonType, 0, _table.Count);
                }
            }
			return -1;
        }

        /// <summary>
        /// Builds a new list of threshold/value pairs in table order on each read and skips null
        /// entries. Returns null for a null or empty table.
        /// </summary>
        public List<KeyValuePair<float, V>> _Content
        {
            get
            {
                if (_table == null || _table.Count == 0)
                {
                    return null;
                }
                List<KeyValuePair<float, V>> content = new List<KeyValuePair<float, V>>(_table.Count);
                for (int i = 0; i < _table.Count; i++)
                {
                    if (_table[i] != null)
                    {
                        content.Add(new KeyValuePair<float, V>(_table[i].Threshold, _table[i].Value));
                    }
                }
				return content;
            }
        }

		public int		Count { get {return _table.Count;} }
		/// <summary>
		/// x is the first threshold and y is the last, which are the minimum and maximum only while
		/// the table is sorted. An empty table gives (0, 0).
		/// </summary>
		public Vector2	GetKeyBounds()
		{
			if (_table.Count > 0)
			{
				return new Vector2(_table[0].Threshold, _table[_table.Count-1].Threshold);
			}
			return Vector2.zero;
		}

		/// <summary>
		/// Exact float comparison against the first entry; the table must not be empty.
		/// </summary>
		public bool		IsFirst(float key)
		{
			return _table[0].Threshold == key;
		}
		public bool		IsLast(float key)
		{
			return _table[Count-1].Threshold == key;
		}
		#endregion Getters


		#region Finds
		/// <summary>
		/// Probes the first element of the right half and ends on the last threshold below (or at)
		/// the key. On a tie that More rejects, it steps one entry left. For example, with
		/// thresholds 0, 10, 20, a key of 10 and More, the probe hits 10 and index 0 is returned.
		/// </summary>
		protected int	FindIndex_More(float key, E_GenericComparison comparisonType, int startIndex, int count)
		{
			if (count > 1)
			{
				int half				= count / 2;
				if (_table[startIndex + half].Threshold > key)
				{
					return FindIndex_More(key, comparisonType, startIndex, half);
				}
				else if (_table[startIndex + half].Threshold < key)
				{
					return FindIndex_More(key, comparisonType, startIndex + half, count - half);
				}
				else // Embrace allowed comparisons
				{
					int newIndex		= FindIndex_More(key, comparisonType, startIndex + half, 1);
					if (newIndex < 0)
					{
                        newIndex		= startIndex + half - 1;
                    }
					return newIndex;
				}
			}
			else if (count == 1 && key.GenericComparison(_table[startIndex].Threshold, comparisonType))
			{
				return startIndex;
			}
			return -1;
		}
		/// <summary>
		/// Probes the last element of the left half and ends on the first threshold above (or at)
		/// the key. On a tie that Less rejects, it steps one entry right. For example, with
		/// thresholds 0, 10, 20 and a key of 5, probe 0 sends the search right, probe 10 sends it
		/// left, and 5 &lt;= 10 returns index 1.
		/// </summary>
		protected int	FindIndex_Less(float key, E_GenericComparison comparisonType, int startIndex, int count)
		{
			if (count > 1)
			{
				int half				= count / 2;
				if (_table[startIndex + half-1].Threshold > key)
				{
					return FindIndex_Less(key, comparisonType, startIndex, half);
				}
				else if (_table[startIndex + half-1].Threshold < key)
				{
					return FindIndex_Less(key, comparisonType, startIndex + half, count - half);
				}
				else // Embrace allowed comparisons
				{
					int newIndex		= FindIndex_Less(key, comparisonType, startIndex + half-1, 1);
					if (newIndex < 0)
					{
                        newIndex		= startIndex + half;
                    }
					return newIndex;
				}
			}
			else if (count == 1 && key.GenericComparison(_table[startIndex].Threshold, comparisonType))
			{
				return startIndex;
			}
			return -1;
		}
		/// <summary>
		/// Plain binary search that skips the middle element when recursing right; only a key
		/// stored exactly as a threshold is found.
		/// </summary>
		protected int	FindIndex_Equal(float key, int startIndex, int count)
		{
			if (count > 0)
			{
				int half				= count / 2;
				if (key == _table[startIndex + half].Threshold)
				{
					return startIndex + half;
				}
				else if (count > 1)
				{
					if (key < _table[startIndex + half].Threshold)
					{
						return FindIndex_Equal(key, startIndex, half);
					}
					else if (key > _table[startIndex + half].Threshold)
					{
						return FindIndex_Equal(key, startIndex + half + 1, count - half - 1);
					}
				}
			}
			return -1;
		}
		#endregion Finds


		#region Edit
		/// <summary>
		/// Sort the content table in ascending order by key.
		/// It is assumed in many places that the content table is sorted that way,
		/// it can be useful to call this after modifying thresholds.
		/// </summary>
		[ContextMenu("Sort")]
		public void	Sort()
		{
			_table.Sort((T x, T y) => { return x.Threshold.CompareTo(y.Threshold); });
        }
        #endregion Edit
	}
}
