// A stand-in for the Unity engine: which fields the engine serialises, how Instantiate copies them,
// and the values it gives fields that the data leaves empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Picks a type's serialised fields (public or [SerializeField], or any field declared in the
    /// engine assembly, never readonly or [NonSerialized]) and caches them per type; Copy
    /// deep-clones them for Instantiate, swapping mapped references for their copies, while
    /// FillNulls gives empty defaults and Set plays the inspector.
    /// </summary>
    public static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engine = typeof(Object).Assembly;

        static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out FieldInfo[] found)) return found;
            var fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !Serialisable(f.FieldType)) continue;
                    if (t.Assembly == engine || f.IsPublic || f.IsDefined(typeof(SerializeField))) fields.Add(f);
                }
            return cache[type] = fields.ToArray();
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool IsPlainClass(Type t) => t.IsClass && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
            && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);

        /// <summary>
        /// User [Serializable] structs fail this test and are skipped, unlike in Unity, which
        /// serialises them; nested collections such as List&lt;List&lt;int&gt;&gt; pass here,
        /// though Unity does not serialise them.
        /// </summary>
        static bool Serialisable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsValueType && t.Assembly == engine)
            || (t.IsArray && t.GetArrayRank() == 1 && Serialisable(t.GetElementType()))
            || (IsList(t) && Serialisable(t.GetGenericArguments()[0]))
            || IsPlainClass(t);

        // Instantiate: serialised values go to the copy; references into the copied hierarchy point at the copies.
        internal static void Copy(Component source, Component target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(source.GetType())) f.SetValue(target, Clone(f.GetValue(source), map));
            FillNulls(target);
        }

        static object Clone(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object copy) ? copy : o;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Clone(a.GetValue(i), map), i);
                    return array;
                case IList l when IsList(l.GetType()):
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (object item in l) list.Add(Clone(item, map));
                    return list;
            }
            Type t = value.GetType();
            if (!IsPlainClass(t)) return value;
            object plain = New(t);
            foreach (FieldInfo f in Fields(t)) f.SetValue(plain, Clone(f.GetValue(value), map));
            return plain;
        }

        // Strings, lists, arrays and serialisable classes that are serialised are never null.
        internal static void FillNulls(object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null || f.FieldType.IsValueType || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                Type t = f.FieldType;
                object value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
                    : New(t);
                if (IsPlainClass(t)) FillNulls(value);
                f.SetValue(target, value);
            }
        }

        static object New(Type t) => t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);

        // What the inspector does: sets a serialised field (or auto-property's backing field) by name.
        public static void Set(Object target, string field, object value)
        {
            FieldInfo f = Fields(target.GetType()).FirstOrDefault(x => x.Name == field || x.Name == $"<{field}>k__BackingField")
                ?? throw new MissingFieldException(target.GetType().Name, field);
            f.SetValue(target, value);
        }
    }
}
