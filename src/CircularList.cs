/*
 * Ring buffer over a List<T>. Add appends until the list holds _maxLength items and then
 * overwrites the oldest slot; a _maxLength of 0 lets the list grow without limit.
 * _currentAddPosition is the next slot to write, so once the buffer is full it is also the index
 * of the oldest item. Enumerator turns a logical position, 0 for the oldest and Count-1 for the
 * newest, into a raw list index and walks it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircularList<T>
{
    private List<T> _list;

    private int _maxLength;
    private int _currentAddPosition;

    public class Enumerator {
        private CircularList<T> _list;
        private int _currentIndexInList;
        private bool _infinite;

        public Enumerator(CircularList<T> list, int startIndex, bool infinite = false) {
            _list = list;
            // Example: three items with add position 1, so the oldest is at index 1; startIndex 2
            // gives (1 + 2) % 3 = 0, the newest.
            _currentIndexInList = _Valid ? ((_list._currentAddPosition + Mathf.Clamp(startIndex, 0, _list._Count-1)) % _list._Count) : -1;
            _infinite = infinite;
        }

        public bool MoveFront() {
            // Unless infinite, this stops at the newest item: the slot before the add position, or
            // the last slot when that position has wrapped to 0.
            if (!_Valid || (!_infinite && (_currentIndexInList == _list._currentAddPosition-1 || (_currentIndexInList == (_list._Count-1) && _list._currentAddPosition == 0)))) {
                return false;
            }

            _currentIndexInList = ++_currentIndexInList % _list._list.Count;
            return true;
        }

        public bool MoveBack() {
            if (!_Valid || (!_infinite && (_currentIndexInList == _list._currentAddPosition || (_currentIndexInList == 0 && _list._currentAddPosition == _list._Count)))) {
                return false;
            }
            _currentIndexInList = (_currentIndexInList == 0) ? (_list._Count-1) : (_currentIndexInList - 1);
            return true;
        }

        public bool _Valid { get { return _list._Count > 0; } }
        public T _Current { get { return _Valid ? _list._list[_currentIndexInList] : default(T); } }
        public int _CurrentIndex { get {
            if (!_Valid) {
                return -1;
            }

            // Maps back to a logical position: raw index 0 with add position 1 and three items
            // gives -1, then 3 - 1 = 2.
            var index = _currentIndexInList - _list._currentAddPosition;

            return index < 0 ? (_list._Count + index) : index;
        } }
    }

    public CircularList(int maxLength = 0) {
        _list = new List<T>();
        _maxLength = maxLength > 0 ? maxLength : 0;
    }

    public CircularList(IEnumerable<T> collection, int maxLength = 0) {
        _list = new List<T>(collection);
        _maxLength = maxLength > 0 ? Mathf.Max(maxLength, _list.Count) : 0;
        _currentAddPosition = (_maxLength > 0 && _list.Count >= _maxLength) ? 0 : _list.Count;
    }

    public int _MaxCount { get { return _maxLength; } }
    public int _Count { get { return _list.Count; } }

    public T Add(T item) {
        if (_list.Count <= _currentAddPosition) {
            _list.Add(item);
        } else {
            _list[_currentAddPosition] = item;
        }

        // With _maxLength 3, the third Add gives min(3, 3 % 3) = 0, so the fourth Add overwrites
        // index 0.
        _currentAddPosition = _maxLength > 0 ? Mathf.Min(_list.Count, ((_currentAddPosition + 1) % _maxLength)) : _list.Count;

        return item;
    }

    public Enumerator GetFrontEnumerator(bool infinite = false) {
        return new Enumerator(this, _Count - 1, infinite);
    }

    public Enumerator GetBackEnumerator(bool infinite = false) {
        return new Enumerator(this, 0, infinite);
    }
}
