/*
 * Presents an existing list as a read-only list of projected values without copying it. Count,
 * indexing and enumeration pass straight through to the wrapped list, and the selector runs on
 * every read, so later changes to the wrapped list show up here. All members that would change the
 * list throw InvalidOperationException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ELVIFEN.Tools.Common.Enumerables {
    /// <summary>
    /// The class is a read-only list enumerating the elements from the underlying list
    /// after applying a specfied selector function.
    /// </summary>
    public class ListSelect<TSource, TSelected> : IList<TSelected> {
        private readonly IList<TSource> _list;
        /// <summary>
        /// Results are never cached: each read calls this again, so any side effects of the
        /// selector repeat.
        /// </summary>
        private readonly Func<TSource, TSelected> _selector;

        /// <summary>
        /// Initializes a new instance of the <see cref="ListSelect{TSource, TSelected}" /> class.
        /// </summary>
        /// <param name="list">The underlying list.</param>
        /// <param name="selector">The selector function.</param>
        public ListSelect(IList<TSource> list, Func<TSource, TSelected> selector)
        {
            _list = list;
            _selector = selector;
        }

        private IEnumerable<TSelected> Enumerate()
        {
            // Deferred Select, so the projection happens while the caller enumerates.
            return _list.Select(_selector);
        }

        public IEnumerator<TSelected> GetEnumerator()
        {
            return Enumerate().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(TSelected item)
        {
            throw new InvalidOperationException("ReadOnly");
        }

        public void Clear()
        {
            throw new InvalidOperationException("ReadOnly");
        }

        public bool Contains(TSelected item)
        {
            // Enumerable.Contains with default equality, stopping at the first match.
            return Enumerate().Contains(item);
        }

        public void CopyTo(TSelected[] array, int arrayIndex)
        {
            // Writes Count projected items starting at arrayIndex, with one selector call for
            // each.
            for (int ii = 0; ii < Count; ++ii)
                array[arrayIndex + ii] = this[ii];
        }

        public bool Remove(TSelected item)
        {
            throw new InvalidOperationException("ReadOnly");
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public int IndexOf(TSelected item)
        {
            // Linear scan that returns the first match; with selector x => x % 2 over [3, 4, 5],
            // IndexOf(1) returns 0.
            for (int ii = 0; ii < Count; ++ii)
                if (EqualityComparer<TSelected>.Default.Equals(this[ii], item))
                    return ii;

            return -1;
        }

        public void Insert(int index, TSelected item)
        {
            throw new InvalidOperationException("ReadOnly");
        }

        public void RemoveAt(int index)
        {
            throw new InvalidOperationException("ReadOnly");
        }

        public TSelected this[int index]
        {
            // Index bounds are checked by the wrapped list's own indexer.
            get { return _selector(_list[index]); }
            set { throw new InvalidOperationException("ReadOnly"); }
        }
    }
}
