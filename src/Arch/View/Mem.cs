/*
 * Holds a value that is either fixed or read from an atom, and defines keys for identifying
 * models. Mem.val prefers the atom when one is set, and implicit conversions let plain values and
 * Mems stand in for each other. Key subclasses supply equality: ObjectKey compares a wrapped
 * object by value, and GlobalKey compares by identity with one shared instance per type.
 */
using DraneTro.Async;
using System;

namespace DraneTro.Arch.View
{
    public struct Mem<T>
    {
        public T rawValue;
        public IAtom<T> rawAtom;
        
        /// <summary>
        /// A default Mem has no atom and reads as default(T).
        /// </summary>
        public T val => rawAtom != null ? rawAtom.value : rawValue;
        
        public Mem(T value)
        {
            rawValue = value;
            rawAtom = null;
        }
        
        public Mem(IAtom<T> atom)
        {
            if (atom == null) throw new ArgumentNullException(nameof(atom));
            
            rawValue = default;
            rawAtom = atom;
        }
        
        /// <summary>
        /// Lets a plain model be passed where a Mem is expected, as UIView's model setter does.
        /// </summary>
        public static implicit operator Mem<T>(T value) => new Mem<T>(value);

        public static implicit operator T(Mem<T> mem) => mem.val;
    }
    
    public static class MemImport
    {
        public static Mem<T> Mem<T>(AtomPull<T> pull) => new Mem<T>(Atom.Func(pull));
        public static Mem<T> Mem<T>(IAtom<T> atom) => new Mem<T>(atom);
    }

    public abstract class Key : IEquatable<Key>
    {
        public abstract bool Equals(Key other);

        public override int GetHashCode() => base.GetHashCode();
        
        public override bool Equals(object obj) => Equals(obj as Key);

        public static Key Of(object value) => new ObjectKey(value);

        public static implicit operator Key(string value) => new ObjectKey(value);

        /// <summary>
        /// A null left side equals only a null right side; otherwise the left side's Equals
        /// decides.
        /// </summary>
        public static bool operator ==(Key a, Key b)
        {
            if (a is null) 
                return b is null;

            return a.Equals(b);
        }

        public static bool operator !=(Key a, Key b)
        {
            if (a is null) 
                return b is not null;

            return !a.Equals(b);
            
        }
    }
    
    public sealed class ObjectKey : Key, IEquatable<ObjectKey>
    {
        public object value { get; }

        public ObjectKey(object value)
        {
            if (value == null) 
                throw new ArgumentNullException(nameof(value));
            
            this.value = value;
        }
        
        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override bool Equals(Key other)
        {
            return Equals(other as ObjectKey);
        }
        
        public bool Equals(ObjectKey other)
        {
            if (other == null) return false;
            // The same reference short-circuits. Otherwise value.Equals decides, which matches
            // GetHashCode taken from the value.
            if (other.value == value) return true;
            return value.Equals(other.value);
        }
    }

    public abstract class GlobalKey : Key, IEquatable<GlobalKey>
    {
        public override bool Equals(Key other)
        {
            return Equals(other as GlobalKey);
        }
        
        public bool Equals(GlobalKey other)
        {
            return ReferenceEquals(other, this);
        }

        /// <summary>
        /// Example: calling Of&lt;A&gt;() twice returns the same instance, so the two compare
        /// equal, while Of&lt;B&gt;() returns a different one.
        /// </summary>
        public static GlobalKey Of<T>() where T : IHasKey
        {
            return GlobalKey<T>.Instance;
        }
    }
    
    sealed class GlobalKey<T> : GlobalKey
    {
        public static readonly GlobalKey<T> Instance = new GlobalKey<T>();
    }
}
