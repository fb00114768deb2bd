/*
 * Stores objects in PlayerPrefs as Base64 text of their binary serialization and reads them back.
 * Every read goes through the shared formatter, whose binder accepts only primitives, strings,
 * types from this assembly and List<> of these, and throws a SerializationException for anything
 * else.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;

public class PlayerPrefsSerializer
{
    /// <summary>
    /// Shared by Save and both Load methods, so the binder applies to every read.
    /// </summary>
    public static BinaryFormatter bf = new BinaryFormatter { Binder = new SaveBinder() };

    // Reads back only the game's own types and lists of them or of primitives and strings.
    private class SaveBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsSaveType(type))
                throw new SerializationException("Type not allowed in saved data: " + typeName);
            return type;
        }

        private static bool IsSaveType(System.Type type)
        {
            // A list is judged by its element type, so List<int> passes but a list of lists does
            // not.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                type = type.GetGenericArguments()[0];
            return type.IsPrimitive || type == typeof(string) || type.Assembly == typeof(PlayerPrefsSerializer).Assembly;
        }
    }

    public static void Save(string prefKey, object serializableObject)
    {
        MemoryStream memoryStream = new MemoryStream();
        bf.Serialize(memoryStream, serializableObject);

        string saveString = System.Convert.ToBase64String(memoryStream.ToArray());
        PlayerPrefs.SetString(prefKey, saveString);
    }

    public static object Load(string prefKey)
    {
        string saveString = PlayerPrefs.GetString(prefKey, string.Empty);

        // An absent key and a stored empty string both yield null.
        if (saveString == string.Empty)
            return null;

        MemoryStream memoryStream = new MemoryStream(System.Convert.FromBase64String(saveString));

        return bf.Deserialize(memoryStream);
    }

    public static object Load<T>(string prefKey)
    {
        // A missing key returns default(T), boxed, so value types come back as zero or false
        // rather than null.
        if (!PlayerPrefs.HasKey(prefKey))
        {
            return default(T);
        }
        string saveString = PlayerPrefs.GetString(prefKey);
        MemoryStream memoryStream = new MemoryStream(System.Convert.FromBase64String(saveString));
        // Throws InvalidCastException if the stored object is not a T; a malformed stored string
        // already throws FormatException in FromBase64String.
        T result = (T)bf.Deserialize(memoryStream);

        return result;
    }
}
