using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
/// <summary>
/// Converts between JSON text and objects by reflecting over public instance fields only;
/// properties are neither read nor written.
/// </summary>
public class OmniJsonUtility
{
    /// <summary>
    /// Deserializes a field from JSON to a class
    /// </summary>
    private static void _DeserializeField(FieldInfo field, object pOutTarget, object value)
    {
        // A JSON null becomes an empty string for string fields, so those fields never end up
        // null; every other field type gets null.
        if (value == null)
        {
            if (field.FieldType == typeof(string))
            {
                field.SetValue(pOutTarget, string.Empty);
            }
            else
            {
                field.SetValue(pOutTarget, null);
            }
        }
        else if (typeof(IList).IsAssignableFrom(value.GetType()))
        {
            // Any list value is rebuilt to match the declared field type, either an array or a
            // generic List.
            _DeserializeList(field, pOutTarget, value as IList);
        }
        //If the field is a dictionary then initialize it from the value
        else if (typeof(IDictionary).IsAssignableFrom(value.GetType()))
        {
            // The field's declared type must have a public parameterless constructor; its public
            // fields are then filled from the nested object's keys.
            object dict = Activator.CreateInstance(field.FieldType);
            Dictionary<string, object> valueDict = (Dictionary<string, object>)value;
            _Dict2Class(valueDict, ref dict);
            field.SetValue(pOutTarget, dict);
        }
        else if (!(value is ValueType) && !(value is string))
        {
            // This copies the value field by field into a new instance of the value's own runtime
            // type, not the field's declared type.
            FieldInfo[] subfields = value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
            object subtarget = Activator.CreateInstance(value.GetType());
            for (int j = 0; j < subfields.Length; j++)
            {
                _DeserializeField(subfields[j], subtarget, subfields[j].GetValue(value));
            }
            field.SetValue(pOutTarget, subtarget);
        }
        else
        {
            // Each cast below unboxes the exact type named, so the boxed value must be int for the
            // integer branches and float for double, or the cast throws. A negative int wraps when
            // stored as unsigned, e.g. -1 becomes 4294967295.
            if (field.FieldType == typeof(UInt32) && value is int)
            {
                field.SetValue(pOutTarget, (uint)((int)value));
            }
            else if (field.FieldType == typeof(UInt64))
            {
                field.SetValue(pOutTarget, (ulong)((int)value));
            }
            else if (field.FieldType == typeof(long))
            {
                field.SetValue(pOutTarget, (long)((int)value));
            }
            else if (field.FieldType == typeof(double))
            {
                field.SetValue(pOutTarget, (double)((float)value));
            }
            else
            {
                // The value is stored as it is, so its runtime type must already fit the field.
                field.SetValue(pOutTarget, value);
            }
        }
    }

    /// <summary>
    /// Deserializes a list from the field info of a list into an object
    /// </summary>
    private static void _DeserializeList(FieldInfo field, object pOutTarget, IList valueList)
    {
        // The do/while(false) lets the array branch leave with break and skip the generic List
        // path below.
        do
        {
            //Get the generic type of the list
            if (!field.FieldType.IsGenericType)
            {
                //Get the element type if the list is not a generic
                Type elem = field.FieldType.GetElementType();
                //Make an array of the appropriate type
                Array list = Array.CreateInstance(elem, valueList.Count);
                // The array has exactly as many slots as the JSON list, and each element keeps its
                // index.
                for (int i = 0; i < valueList.Count; i++)
                {
                    if (valueList[i] == null)
                    {
                        //If there's a null in the array, then insert a reasonable default value
                        if (elem == typeof(string))
                        {
                            list.SetValue(string.Empty, i);
                        }
                        else
                        {
                            list.SetValue(null, i);
                        }
                    }
                    else if (valueList[i] is ValueType || valueList[i] is string)
                    {
                        // Primitives and strings are stored without conversion, so their boxed
                        // type must match the element type.
                        list.SetValue(valueList[i], i);
                    }
                    //If the type is a dictionary, then deserialize it then insert it
                    else if (typeof(IDictionary).IsAssignableFrom(valueList[i].GetType()))
                    {
                        // The element type needs a public parameterless constructor.
                        object elemobj = Activator.CreateInstance(elem);
                        _Dict2Class(valueList[i] as Dictionary<string, object>, ref elemobj);
                        list.SetValue(elemobj, i);
                    }
                    //If the type is an array, then deserialize it into the element type through a temporary holder object
                    //and insert the result
                    else
                    {
                        list.SetValue(_DeserializeElement(elem, valueList[i]), i);
                    }
                }
                //Set the field to the new list
                field.SetValue(pOutTarget, list);
                break;
            }

            // Only the first generic argument is used. The field is always replaced by a new List
            // of that type, which must be assignable to the field.
            Type generic = field.FieldType.GetGenericArguments()[0];
            //Create a generic list of the specified type
            IList list1 = (IList)(typeof(List<>).MakeGenericType(new Type[] { generic }).GetConstructor(Type.EmptyTypes).Invoke(null));

            for (int i = 0; i < valueList.Count; i++)
            {
                if (valueList[i] == null)
                {
                    //If there's a null in the array, then insert a reasonable default value
                    if (generic == typeof(string))
                    {
                        list1.Add(string.Empty);
                    }
                    else
                    {
                        list1.Add(null);
                    }
                }
                else if (valueList[i] is ValueType || valueList[i] is string)
                {
                    list1.Add(valueList[i]);
                }
                //If the type is a dictionary, then deserialize it then insert it
                else if (typeof(IDictionary).IsAssignableFrom(valueList[i].GetType()))
                {
                    object dictobj = Activator.CreateInstance(generic);
                    _Dict2Class(valueList[i] as Dictionary<string, object>, ref dictobj);
                    list1.Add(dictobj);
                }
                //If the type is an array, then deserialize it into the element type through a temporary holder object
                //and insert the result
                else
                {
                    list1.Add(_DeserializeElement(generic, valueList[i]));
                }
            }
            field.SetValue(pOutTarget, list1);
        } while (false);
    }

    /// <summary>
    /// Holds a single value so that a list element can be deserialized through a field
    /// </summary>
    private class _ElementHolder<T>
    {
        public T Value;
    }

    /// <summary>
    /// Deserializes a single list element into the given element type
    /// </summary>
    private static object _DeserializeElement(Type elemType, object value)
    {
        Type holderType = typeof(_ElementHolder<>).MakeGenericType(elemType);
        object holder = Activator.CreateInstance(holderType);
        FieldInfo valueField = holderType.GetField("Value");
        _DeserializeField(valueField, holder, value);
        return valueField.GetValue(holder);
    }

    /// <summary>
    /// Serializes a field from a value
    /// </summary>
    private static object _SerializeField(object pInSrc)
    {
        if (pInSrc == null)
        {
            // Null is written as an empty string, not as JSON null.
            return string.Empty;
        }
        else if (typeof(IList).IsAssignableFrom(pInSrc.GetType()))
        {
            return _SerializeList(pInSrc);
        }
        else if (!(pInSrc is ValueType) && !(pInSrc is string))
        {
            FieldInfo[] subfields = pInSrc.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
            Dictionary<string, object> subdict = new Dictionary<string, object>();

            for (int i = 0; i < subfields.Length; i++)
            {
                subdict[subfields[i].Name] = _SerializeField(subfields[i].GetValue(pInSrc));
            }

            return subdict;
        }
        else
        {
            // Numbers and booleans are written as JSON numbers and booleans, and an enum as its
            // number, so each reads back into its field.
            return pInSrc is Enum ? Convert.ToInt64(pInSrc) : pInSrc;
        }
    }

    /// <summary>
    /// Serializes a list from a field value
    /// </summary>
    private static List<object> _SerializeList(object pInSrc)
    {
        List<object> subarr = new List<object>();
        IList list = pInSrc as IList;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null)
            {
                subarr.Add(string.Empty);
            }
            else if (list[i] is ValueType || list[i] is string)
            {
                // List elements follow the same rule as fields; nulls are written as empty strings.
                subarr.Add(_SerializeField(list[i]));
            }
            else
            {
                subarr.Add(_SerializeField(list[i]));
            }
        }

        return subarr;
    }

    /// <summary>
    /// Deserializes a dictionary into a class
    /// </summary>
    /// <param name="pInDict"></param>
    /// <param name="pOutClass"></param>
    private static void _Dict2Class(Dictionary<string, object> pInDict, ref object pOutClass)
    {
        // GetFields() with no flags returns public instance fields, including inherited ones.
        // Fields whose name is absent from the JSON keep their current value.
        FieldInfo[] fields = pOutClass.GetType().GetFields();
        foreach (FieldInfo field in fields)
        {
            if (!pInDict.ContainsKey(field.Name))
            {
                continue;
            }

            //Get the value from the dictionary and set the field's value to it
            _DeserializeField(field, pOutClass, pInDict[field.Name]);
        }
    }

    /// <summary>
    /// Serializes a class into a dictionary
    /// </summary>
    /// <param name="pInClass"></param>
    /// <returns></returns>
    private static Dictionary<string, object> _Class2Dict(object pInClass)
    {
        FieldInfo[] fields = pInClass.GetType().GetFields();
        Dictionary<string, object> dict = new Dictionary<string, object>();
        foreach (FieldInfo field in fields)
        {
            dict[field.Name] = _SerializeField(field.GetValue(pInClass));
        }

        return dict;
    }

    /// <summary>
    /// Convert JSON string to class
    /// </summary>
    public static void FromJson(string inJsonStr, object outClass)
    {
        //output class does not exist, so nothing to assign
        if (outClass == null)
        {
            // The target is filled in place, so a null target leaves nothing to fill.
            return;
        }
        
        //do nothing if json is null or empty
        if (!string.IsNullOrEmpty(inJsonStr))
        {
            //Deserialize the string to an IDictionary
            Dictionary<string, object> dict = (Dictionary<string, object>)MiniJSON.Json.Deserialize(inJsonStr);

            //Iterate all fields in output class
            _Dict2Class(dict, ref outClass);
        }
    }

    /// <summary>
    /// Convert class to JSON string
    /// </summary>
    public static string ToJson(object inClass)
    {
        if (inClass == null)
        {
            // A null object gives an empty string rather than the JSON text null.
            return string.Empty;
        }

        Dictionary<string, object> dict = _Class2Dict(inClass);

        return MiniJSON.Json.Serialize(dict);
    }
}
