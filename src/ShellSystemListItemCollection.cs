/*
 * Exposes the rows of a shell system list as a read-only IList of ShellSystemListItem. Callers can
 * read, search, copy and enumerate the items, but every public mutator, and the indexer's setter,
 * throws. The owning list fills and empties the collection only through the internal AppendItem
 * and ClearItems, so the order of items is the order in which they were appended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace Cysaren.Shell
{
    public class ShellSystemListItemCollection : IEnumerable, IList<ShellSystemListItem>, ICollection<ShellSystemListItem>, IEnumerable<ShellSystemListItem>
    {
        private readonly ShellSystemList shellSystemList;
        /// <summary>
        /// Backing store for every read operation; it changes only through AppendItem and
        /// ClearItems.
        /// </summary>
        private readonly List<ShellSystemListItem> items = new List<ShellSystemListItem>();
        /// <summary>
        /// The owning list is stored as given, with no null check.
        /// </summary>
        internal ShellSystemListItemCollection(ShellSystemList shellSystemList)
        {
            this.shellSystemList = shellSystemList;
        }
        public ShellSystemList ShellSystemList
        {
            get
            {
                return shellSystemList;
            }
        }
        /// <summary>
        /// Uses the default equality of List, so for this class it finds the first entry that is
        /// the same reference, or returns -1.
        /// </summary>
        public int IndexOf(ShellSystemListItem item)
        {
            return items.IndexOf(item);
        }
        public void Insert(int index, ShellSystemListItem item)
        {
            // Public insertion is refused; positions are set only by appending from inside the
            // assembly.
            throw new Exception(StringDecoder.Decode("QQBuACAAaQB0AGUAbQAgAGMAYQBuAG4AbwB0ACAAYgBlACAAaQBuAHMAZQByAHQAZQBkACAAaQBuAHQAbwAgAGEAIABTAGgAZQBsAGwAUwB5AHMAdABlAG0ATABpAHMAdABWAGkAZQB3AEkAdABlAG0AQwBvAGwAbABlAGMAdABpAG8AbgA="));
        }
        public void RemoveAt(int index)
        {
            throw new Exception(StringDecoder.Decode("QQBuACAAaQB0AGUAbQAgAGMAYQBuAG4AbwB0ACAAYgBlACAAcgBlAG0AbwB2AGUAZAAgAGYAcgBvAG0AIABhACAAUwBoAGUAbABsAFMAeQBzAHQAZQBtAEwAaQBzAHQAVgBpAGUAdwBJAHQAZQBtAEMAbwBsAGwAZQBjAHQAaQBvAG4A"));
        }
        public ShellSystemListItem this[int index]
        {
            get
            {
                // Out-of-range indexes surface as the ArgumentOutOfRangeException thrown by List.
                return items[index];
            }
            set
            {
                throw new Exception(StringDecoder.Decode("QQBuACAAaQB0AGUAbQAgAGEAdAAgAGkAbgBkAGUAeAAgAGMAYQBuAG4AbwB0ACAAYgBlACAAcwBlAHQAIABpAG4AIABhACAAUwBoAGUAbABsAFMAeQBzAHQAZQBtAEwAaQBzAHQAVgBpAGUAdwBJAHQAZQBtAEMAbwBsAGwAZQBjAHQAaQBvAG4A"));
            }
        }
        public void Add(ShellSystemListItem item)
        {
            throw new Exception(StringDecoder.Decode("QQBuACAAaQB0AGUAbQAgAGMAYQBuAG4AbwB0ACAAYgBlACAAYQBkAGQAZQBkACAAdABvACAAYQAgAFMAaABlAGwAbABTAHkAcwB0AGUAbQBMAGkAcwB0AFYAaQBlAHcASQB0AGUAbQBDAG8AbABsAGUAYwB0AGkAbwBuAA=="));
        }
        /// <summary>
        /// Adds to the end, so the new item's position equals the count before the call; null is
        /// rejected.
        /// </summary>
        internal void AppendItem(ShellSystemListItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(StringDecoder.Decode("aQB0AGUAbQA="));
            }
            items.Add(item);
        }
        public void Clear()
        {
            // Always throws, so outside code cannot empty the collection.
            throw new Exception("");
        }
        /// <summary>
        /// Internal path for emptying the collection when the owning list reloads.
        /// </summary>
        internal void ClearItems()
        {
            items.Clear();
        }
        public bool Contains(ShellSystemListItem item)
        {
            return items.Contains(item);
        }
        public void CopyTo(ShellSystemListItem[] array, int arrayIndex)
        {
            // Argument checks and exceptions are those of List.CopyTo.
            items.CopyTo(array, arrayIndex);
        }
        public int Count
        {
            get
            {
                return items.Count;
            }
        }
        public bool IsReadOnly
        {
            get
            {
                // Always true, which matches the throwing Add, Insert, Remove, RemoveAt, Clear and
                // indexer setter.
                return true;
            }
        }
        public bool Remove(ShellSystemListItem item)
        {
            throw new Exception(StringDecoder.Decode("QwBhAG4AbgBvAHQAIAByAGUAbQBvAHYAZQAgAGYAcgBvAG0AIABhACAAUwBoAGUAbABsAFMAeQBzAHQAZQBtAEwAaQBzAHQAVgBpAGUAdwBJAHQAZQBtAEMAbwBsAGwAZQBjAHQAaQBvAG4AIABjAG8AbABsAGUAYwB0AGkAbwBuACAAaQBzACAAcgBlAGEAZABvAG4AbAB5AA=="));
        }
        public IEnumerator<ShellSystemListItem> GetEnumerator()
        {
            return items.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            // Routes the non-generic enumerator through the generic one, so both walk the same
            // list.
            return ((IEnumerable<ShellSystemListItem>)this).GetEnumerator();
        }
    }
}
