// Stand-in engine (not Unity): the fields Unity's serializer keeps (public or [SerializeField],
// not static, readonly or [NonSerialized]), used to copy objects in Instantiate and to give a new
// component the empty strings, arrays, lists and serializable objects Unity would give it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        const int kMaxDepth = 7;
        static Dictionary<Type, List<FieldInfo>> sFields = new Dictionary<Type, List<FieldInfo>>();

        static List<FieldInfo> GetFields(Type inType)
        {
            List<FieldInfo> fields;
            if (sFields.TryGetValue(inType, out fields))
            {
                return fields;
            }
            fields = new List<FieldInfo>();
            for (Type t = inType; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool isKept = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (isKept && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        fields.Add(f);
                    }
                }
            }
            sFields[inType] = fields;
            return fields;
        }

        static bool IsSerializableClass(Type inType)
        {
            return inType.IsClass && !typeof(Object).IsAssignableFrom(inType) && inType.Assembly != typeof(object).Assembly
                && inType.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsList(Type inType)
        {
            return inType.IsGenericType && inType.GetGenericTypeDefinition() == typeof(List<>);
        }

        /// <summary>Fills null strings, arrays, lists and serializable objects, as Unity's loader does.</summary>
        internal static void Normalize(object inTarget, int inDepth)
        {
            if (inDepth > kMaxDepth)
            {
                return;
            }
            foreach (FieldInfo f in GetFields(inTarget.GetType()))
            {
                Type type = f.FieldType;
                object value = f.GetValue(inTarget);
                if (value == null)
                {
                    if (type == typeof(string))
                    {
                        value = string.Empty;
                    }
                    else if (type.IsArray)
                    {
                        value = Array.CreateInstance(type.GetElementType(), 0);
                    }
                    else if (IsList(type) || (IsSerializableClass(type) && type.GetConstructor(Type.EmptyTypes) != null))
                    {
                        value = Activator.CreateInstance(type);
                    }
                    f.SetValue(inTarget, value);
                }
                if (value is IList)
                {
                    foreach (object element in (IList)value)
                    {
                        if (element != null && IsSerializableClass(element.GetType()))
                        {
                            Normalize(element, inDepth + 1);
                        }
                    }
                }
                else if (value != null && IsSerializableClass(type))
                {
                    Normalize(value, inDepth + 1);
                }
            }
        }

        internal static void Copy(object inSource, object inTarget, Dictionary<Object, Object> inMap)
        {
            foreach (FieldInfo f in GetFields(inSource.GetType()))
            {
                f.SetValue(inTarget, CopyValue(f.GetValue(inSource), inMap, 0));
            }
        }

        /// <summary>
        /// Objects in the copied tree map to their copies; other objects are shared; values (structs
        /// included) are copied as they are.
        /// </summary>
        static object CopyValue(object inValue, Dictionary<Object, Object> inMap, int inDepth)
        {
            if (inValue == null || inDepth > kMaxDepth)
            {
                return inValue;
            }
            Type type = inValue.GetType();
            if (inValue is Object)
            {
                Object copy;
                return inMap.TryGetValue((Object)inValue, out copy) ? copy : inValue;
            }
            if (type.IsArray)
            {
                Array source = (Array)inValue;
                Array array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; ++i)
                {
                    array.SetValue(CopyValue(source.GetValue(i), inMap, inDepth + 1), i);
                }
                return array;
            }
            if (IsList(type))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)inValue)
                {
                    list.Add(CopyValue(element, inMap, inDepth + 1));
                }
                return list;
            }
            if (IsSerializableClass(type))
            {
                object copy = Activator.CreateInstance(type, true);
                foreach (FieldInfo f in GetFields(type))
                {
                    f.SetValue(copy, CopyValue(f.GetValue(inValue), inMap, inDepth + 1));
                }
                return copy;
            }
            // Any other value, such as a dictionary or an instance of a class not marked
            // Serializable, is handed over as the same reference; Unity does not serialize such
            // fields, so its clone keeps what its own initializer gave.
            return inValue;
        }
    }
}
