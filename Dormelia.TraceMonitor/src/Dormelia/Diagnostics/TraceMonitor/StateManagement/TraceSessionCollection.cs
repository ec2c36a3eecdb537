/*
 * Stores trace sessions in a Hashtable keyed by each session's Guid, the key used by Add, Remove
 * and Contains(TraceSession). Lookups by connection or list view scan every entry and return the
 * first match. They return false or null when nothing matches or the argument is null. Enumeration
 * and CopyTo pass the Hashtable's DictionaryEntry items straight through, so callers who want
 * sessions should use Values. Clone rebuilds the collection from a clone of each session.
 */
using System;
using System.Collections;
using Dormelia.Diagnostics.TraceMonitor.Connectivity;
using Dormelia.Diagnostics.TraceMonitor.UI;

namespace Dormelia.Diagnostics.TraceMonitor.StateManagement
{
	/// <summary>
	/// This class represents a collection of trace sessions.
	/// </summary>
	[System.ComponentModel.LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class TraceSessionCollection : ICollection, ICloneable
	{
		/// <summary>
		/// Keys are session Guids and values are TraceSession objects. The indexer setter accepts
		/// any key, and an entry stored under a different key is not found by Remove or
		/// Contains(TraceSession).
		/// </summary>
		private Hashtable _sessions;
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public TraceSessionCollection()
		{
			// Validate throws LicenseException before the table is created when the license check
			// fails.
			System.ComponentModel.LicenseManager.Validate(typeof(TraceSessionCollection));
	
			this._sessions = new Hashtable();
		}

		#region ICollection Members

		public bool IsSynchronized
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// A plain Hashtable reports false here, so code sharing the collection across
				// threads must lock SyncRoot itself.
				return this._sessions.IsSynchronized;
			}
		}

		public int Count
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._sessions.Count;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void CopyTo(Array array, int index)
		{
			// Copies DictionaryEntry items, not TraceSession objects, into the array starting at
			// index.
			this._sessions.CopyTo(array, index);
		}

		public object SyncRoot
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._sessions.SyncRoot;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public IEnumerator GetEnumerator()
		{
			// Yields DictionaryEntry items, so foreach (TraceSession s in collection) fails its
			// cast; iterate Values to get sessions.
			return this._sessions.GetEnumerator();
		}

		#endregion

		#region ICloneable Members

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public object Clone()
		{
			TraceSessionCollection clone = new TraceSessionCollection();
			// Each clone is added under its own Guid, and Add throws ArgumentException if two
			// clones carry the same one.
			foreach (TraceSession session in this._sessions.Values)
				clone.Add((TraceSession)session.Clone());
			return clone;
		}

		#endregion
        
		#region IDictionary Members

		public bool IsReadOnly
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._sessions.IsReadOnly;
			}
		}

		public TraceSession this[object key]
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Returns null when the key is absent, because Hashtable returns null instead of
				// throwing.
				return (TraceSession)this._sessions[key];
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				// Adds or replaces the entry without checking that the key equals value.Guid.
				this._sessions[key] = value;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Remove(TraceSession session)
		{
			// A session whose Guid is not a key leaves the table unchanged, and a null session
			// throws NullReferenceException.
			this._sessions.Remove(session.Guid);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool Contains(object key)
		{
			// A boxed Guid compares by value, so this overload and Contains(Guid) give the same
			// answer.
			return this._sessions.Contains(key);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool Contains(Guid key)
		{
			return this._sessions.Contains(key);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool Contains(TraceSession session)
		{
			return this._sessions.Contains(session.Guid);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool Contains(TraceSvrCon connection)
		{
			// Compares by reference. A null connection returns false without scanning.
			bool contains = false;
			if (connection != null)
			{
				foreach (DictionaryEntry entry in this._sessions)
				{
					TraceSession session = (TraceSession)entry.Value;
					if (session.SessionConnection == connection)
					{
						contains = true;
						break;
					}
				}
			}
			return contains;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool Contains(CtrlListView view)
		{
			// Same scan as Contains(TraceSvrCon), but matched on SessionListView.
			bool contains = false;
			if (view != null)
			{
				foreach (DictionaryEntry entry in this._sessions)
				{
					TraceSession session = (TraceSession)entry.Value;
					if (session.SessionListView == view)
					{
						contains = true;
						break;
					}
				}
			}
			return contains;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public TraceSession GetTraceSession(TraceSvrCon connection)
		{
			// Hashtable enumeration order is unspecified, so when several sessions share this
			// connection, which one comes back is not fixed.
			TraceSession session = null;
			if (connection != null)
			{
				foreach (DictionaryEntry entry in this._sessions)
				{
					TraceSession sess = (TraceSession)entry.Value;
					if (sess.SessionConnection == connection)
					{
						session = sess;
						break;
					}
				}
			}
			return session;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public TraceSession GetTraceSession(CtrlListView view)
		{
			// Returns null when view is null or no session holds it.
			TraceSession session = null;
			if (view != null)
			{
				foreach (DictionaryEntry entry in this._sessions)
				{
					TraceSession sess = (TraceSession)entry.Value;
					if (sess.SessionListView == view)
					{
						session = sess;
						break;
					}
				}
			}
			return session;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Clear()
		{
			this._sessions.Clear();
		}

		public ICollection Values
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._sessions.Values;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Add(TraceSession session)
		{
			// Throws ArgumentException if a session with the same Guid is already present, and a
			// null session throws NullReferenceException.
			this._sessions.Add(session.Guid, session);
		}

		public ICollection Keys
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._sessions.Keys;
			}
		}

		public bool IsFixedSize
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._sessions.IsFixedSize;
			}
		}

		#endregion
	}
}
