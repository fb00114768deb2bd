using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class PlayerPrefsSerializer
{
    public static BinaryFormatter bf = new BinaryFormatter();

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

        if (saveString == string.Empty)
            return null;

        MemoryStream memoryStream = new MemoryStream(System.Convert.FromBase64String(saveString));

        return bf.Deserialize(memoryStream);
    }

    public static object Load<T>(string prefKey)
    {
        if (!PlayerPrefs.HasKey(prefKey))
        {
            return default(T);
        }
        string saveString = PlayerPrefs.GetString(prefKey);
        MemoryStream memoryStream = new MemoryStream(System.Convert.FromBase64String(saveString));
        T result = (T)bf.Deserialize(memoryStream);

        return result;
    }
}
