using System;
using System.Collections.Generic;

namespace Cysaren.Shell
{
    /// <summary>
    /// A list of paths, each with one object. Changing is raised before and Change after every change.
    /// </summary>
    public class PathCollection
    {
        private readonly List<string> m_Paths = new List<string>();
        private readonly List<object> m_Objects = new List<object>();

        /// <summary>Raised before the collection changes.</summary>
        public event EventHandler Changing;

        /// <summary>Raised after the collection changed.</summary>
        public event EventHandler Change;

        /// <summary>The number of paths.</summary>
        public int Count
        {
            get { return m_Paths.Count; }
        }

        /// <summary>The path at p_Index.</summary>
        public string this[int p_Index]
        {
            get { return m_Paths[p_Index]; }
        }

        /// <summary>Appends a path with no object.</summary>
        public void Add(string p_Path)
        {
            OnChanging();
            m_Paths.Add(p_Path);
            m_Objects.Add(null);
            OnChange();
        }

        /// <summary>Removes the path at p_Index.</summary>
        public void Delete(int p_Index)
        {
            OnChanging();
            m_Paths.RemoveAt(p_Index);
            m_Objects.RemoveAt(p_Index);
            OnChange();
        }

        /// <summary>Removes all paths.</summary>
        public void Clear()
        {
            OnChanging();
            m_Paths.Clear();
            m_Objects.Clear();
            OnChange();
        }

        /// <summary>The object of the path at p_Index.</summary>
        public object Objects(int p_Index)
        {
            return m_Objects[p_Index];
        }

        /// <summary>Sets the object of the path at p_Index.</summary>
        public void Update(int p_Index, object p_Object)
        {
            OnChanging();
            m_Objects[p_Index] = p_Object;
            OnChange();
        }

        /// <summary>True if p_Path is the root of a drive.</summary>
        public static bool IsDrive(string p_Path)
        {
            if (string.IsNullOrEmpty(p_Path))
                return false;
            string root = System.IO.Path.GetPathRoot(p_Path);
            return !string.IsNullOrEmpty(root) && string.Equals(root.TrimEnd('\\'), p_Path.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase);
        }

        private void OnChanging()
        {
            if (Changing != null)
                Changing(this, EventArgs.Empty);
        }

        private void OnChange()
        {
            if (Change != null)
                Change(this, EventArgs.Empty);
        }
    }
}
