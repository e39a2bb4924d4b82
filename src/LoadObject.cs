/*
 * Models a load with a state, a value and an error, as an immutable snapshot (LoadObject), an
 * atom-backed mutable object (MutableLoadObject) or a derived view (TransformedLoadObject). State
 * is a flag set tested bitwise, so Loading can be combined with Value or Error.
 * LoadObject.Transform applies its function once, while MutableLoadObject.Transform returns a
 * TransformedLoadObject whose value is recomputed through Atom.Func from its source. LoadObjectMap
 * creates one mutable entry per key on first access, so Get for an unseen key returns an Undefined
 * entry that later Set calls update.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DraneTro.Async;

namespace DraneTro {

	public sealed class LoadObject<T> : ILoadObject<T> where T : class {
		public LoadObjectState state { get; private set; }
		public T value { get; private set; }
		public string error { get; private set; }

		public bool hasValue {
			get { return (this.state & LoadObjectState.Value) != 0; }
		}
		public bool loading {
			get { return (this.state & LoadObjectState.Loading) != 0; }
		}

		public LoadObject(LoadObjectState state, T value, string error) {
			this.state = state;
			this.value = value;
			this.error = error;
		}

		public ILoadObject<R> Transform<R>(Func<ILoadObject<T>, R> transform) where R : class {
			if(transform == null) throw new ArgumentNullException("transform");
			// The transform runs only when the Value flag is set. Otherwise the result keeps the
			// state and error with a null value; for example, an Error snapshot yields an Error
			// LoadObject<R> whose value is null.
			R r = this.hasValue ? transform(this) : null;
			return new LoadObject<R>(this.state, r, this.error);
		}

		public static ILoadObject<T> Undefined() { return new LoadObject<T>(LoadObjectState.Undefined, null, null); }
		public static ILoadObject<T> Loading() { return new LoadObject<T>(LoadObjectState.Loading, null, null); }
		public static ILoadObject<T> Value(T value) { return new LoadObject<T>(LoadObjectState.Value, value, null); }
		public static ILoadObject<T> Error(string error) { return new LoadObject<T>(LoadObjectState.Error, null, error); }
	}

	public sealed class MutableLoadObject<T> : ILoadObject<T> where T : class {
		/// <summary>
		/// State, value and error sit in separate atoms. The constructor derives hasValue and
		/// loading from m_state through Atom.Func.
		/// </summary>
		private readonly IMutableAtom<LoadObjectState> m_state = Atom.Value(LoadObjectState.Undefined);
		private readonly IMutableAtom<T> m_value = Atom.Value(default(T));
		private readonly IMutableAtom<string> m_error = Atom.Value(default(string));
		private readonly IAtom<bool> m_loading;
		private readonly IAtom<bool> m_hasValue;

		public LoadObjectState state { get { return m_state.value; } }
		public string error { get { return m_error.value; } }
		public T value { get { return m_value.value; } }
		public bool hasValue { get { return m_hasValue.value; } }
		public bool loading { get { return m_loading.value; } }

		public MutableLoadObject() {
			m_hasValue = Atom.Func(() => (m_state.value & LoadObjectState.Value) != 0);
			m_loading = Atom.Func(() => (m_state.value & LoadObjectState.Loading) != 0);
		}



		public void SetLoading() {
			// OR-ing keeps any Value or Error bit, so a reload still exposes the old value with
			// loading true. SetValue and SetError then replace the whole state, which clears
			// Loading.
			m_state.value |= LoadObjectState.Loading;
		}

		public void SetValue(T value) {
			// Null is rejected, so after SetValue a true hasValue comes with a non-null value. Any
			// earlier error is cleared.
			if(value == null) throw new ArgumentNullException("value");
			m_state.value = LoadObjectState.Value;
			m_value.value = value;
			m_error.value = null;
		}

		public void SetError(string error) {
			if(error == null) throw new ArgumentNullException("error");
			m_state.value = LoadObjectState.Error;
			m_error.value = error;
			// Clearing the value matches hasValue, which is now false.
			m_value.value = null;
		}

		public ILoadObject<R> Transform<R>(Func<ILoadObject<T>, R> transform) where R : class {
			return new TransformedLoadObject<T, R>(this, transform);
		}
	}

	internal class TransformedLoadObject<TSrc, TDest> : ILoadObject<TDest> where TSrc : class where TDest : class {
		private readonly ILoadObject<TSrc> m_source;
		private readonly Func<ILoadObject<TSrc>, TDest> m_transform;
		private readonly IAtom<TDest> m_transformedValue;

		public TransformedLoadObject(ILoadObject<TSrc> source, Func<ILoadObject<TSrc>, TDest> transform) {
			if(source == null) throw new ArgumentNullException("source");
			if(transform == null) throw new ArgumentNullException("transform");
			m_source = source;
			m_transform = transform;
			// Yields null while the source has no value, so the transform never sees an Undefined,
			// Loading-only or Error source.
			m_transformedValue = Atom.Func(() => m_source.hasValue ? m_transform(m_source) : null);
		}

		public LoadObjectState state { get { return m_source.state; } }
		public TDest value { get { return m_transformedValue.value; } }
		public string error { get { return m_source.error; } }
		public bool loading { get { return m_source.loading; } }
		public bool hasValue { get { return m_source.hasValue; } }

		/// <summary>
		/// Each further Transform wraps this object, adding one more derived layer over the
		/// original source.
		/// </summary>
		public ILoadObject<R> Transform<R>(Func<ILoadObject<TDest>, R> transform) where R : class {
			return new TransformedLoadObject<TDest, R>(this, transform);
		}
	}


	public class LoadObjectMap<TKey, TValue> where TValue : class {
		/// <summary>
		/// Entries are never removed, so each key keeps the same MutableLoadObject for the life of
		/// the map, and objects returned by Get go on reflecting later Set calls.
		/// </summary>
		private Dictionary<TKey, MutableLoadObject<TValue>> m_objects = new Dictionary<TKey, MutableLoadObject<TValue>>();

		public ILoadObject<TValue> Get(TKey key) {
			return this.GetMutable(key);
		}

		public void SetLoading(TKey key) {
			this.GetMutable(key).SetLoading();
		}

		public void SetValue(TKey key, TValue value) {
			this.GetMutable(key).SetValue(value);
		}

		public void SetError(TKey key, string error) {
			this.GetMutable(key).SetError(error);
		}

		private MutableLoadObject<TValue> GetMutable(TKey key) {
			if(key == null) throw new ArgumentNullException("key");

			MutableLoadObject<TValue> loadObject;
			if(!m_objects.TryGetValue(key, out loadObject)) {
				m_objects.Add(key, loadObject = new MutableLoadObject<TValue>());
			}
			return loadObject;
		}
	}
}
