/*
 * Static helpers that keep no state and do not call one another: finding a named child in a
 * hierarchy, splitting a string on a one-character separator, clearing children, shuffling a list
 * in place, formatting seconds as clock text, instantiating prefabs with a set transform, picking
 * a random element, and cutting a string down to a numeric prefix. Randomness comes from
 * UnityEngine.Random, so shuffles and picks follow its seed.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class VLab
{
    public static GameObject findChildObj(Transform trans, string name)
    {
        // Searches the whole subtree, the root included, and inactive objects too (the true
        // argument), returning the first exact name match in the order GetComponentsInChildren
        // yields; null when nothing matches.
        var findObj = trans.GetComponentsInChildren<Transform>(true).FirstOrDefault(x => x.name == name);
        return findObj ? findObj.gameObject : null;
    }

    public static List<string> parseString(string sourceText, string separator = "|")
    {
        var result = new List<string>();
        var word = string.Empty;

        if (sourceText == string.Empty)
        {
            Debug.LogError("Источник, пустая строка");
            return result;
        }

        // Separator is compared as a one-character string, so a longer separator never matches.
        // Leading spaces of a piece are skipped and trailing ones kept. The last piece is added
        // only when the final character is not the separator: "a| b|c" gives [a, b, c], "a|b|"
        // gives [a, b], "|a" gives ["", a].
        for (var i = 0; i < sourceText.Length; i++)
        {
            var letter = sourceText[i].ToString();
            if (letter == separator)
            {
                result.Add(word);
                word = string.Empty;
            }
            else
            {
                if (word == string.Empty && letter == " ") continue;
                word += letter;

                if (i == sourceText.Length - 1) result.Add(word);
            }
        }

        return result;
    }

    public static void destroyAllChild(Transform trans, GameObject exceptObj = null)
    {
        // Children are gathered first and destroyed in a second pass; exceptObj, when it is a
        // direct child, survives.
        var destroyList = new List<GameObject>();

        for (var i = 0; i < trans.childCount; i++)
            if (exceptObj == null || exceptObj != trans.GetChild(i).gameObject)
                destroyList.Add(trans.GetChild(i).gameObject);

        for (var i = 0; i < destroyList.Count; i++) Object.Destroy(destroyList[i]);
    }

    public static void mixList(System.Collections.IList list)
    {
        // Each index is swapped with a random index anywhere in the list; integer Random.Range
        // excludes its upper bound, so id stays within 0..Count-1.
        for (var i = 0; i < list.Count; i++)
        {
            var id = Random.Range(0, list.Count);
            var tmp = list[i];
            list[i] = list[id];
            list[id] = tmp;
        }
    }

    public static string timeString(float time, int kol = 1)
    {
        // kol picks the format: 0 whole seconds, 1 minutes:seconds, 2 adds hundredths, anything
        // else the default float text. E.g. 125.5 with kol 2 gives "02:05:50".
        switch (kol)
        {
            case 0:
                return time.ToString("0");
            case 1:
                return Mathf.Floor(time / 60).ToString("00") + ":" + ((int) time % 60).ToString("00");
            case 2:
                return Mathf.Floor(time / 60).ToString("00") + ":" + ((int) time % 60).ToString("00") + ":" +
                       Mathf.Floor(time % 1 * 100).ToString("00");
        }

        return time.ToString();
    }

    public static GameObject spawnObj(GameObject obj, Transform parent, Vector3 pos, Vector3 scale, bool isLocal)
    {
        GameObject newObj = Object.Instantiate(obj, parent);
        newObj.transform.localScale = scale;
        // Position is set in parent space when isLocal, otherwise in world space; rotation stays
        // as Instantiate leaves it.
        if (isLocal) newObj.transform.localPosition = pos;
        else newObj.transform.position = pos;

        return newObj;
    }

    // spawn with all tranform = 0
    public static GameObject spawnObj(GameObject obj, Transform parent)
    {
        GameObject newObj = Object.Instantiate(obj, parent);
        newObj.transform.localScale = Vector3.one;
        newObj.transform.localPosition = Vector3.zero;
        newObj.transform.localRotation = Quaternion.identity;
        return newObj;
    }

    public static T randomElement<T>(IList<T> list)
    {
        // An empty list yields default(T), null for reference types, instead of throwing.
        return list.Count < 1 ? default(T) : list.ElementAt(Random.Range(0, list.Count));
    }

    public static string StringFloat(string source)
    {
        // First every character other than digits and dots is removed, then only the leading
        // digits, optional dot, digits run is kept: "v1.2.3" becomes "1.2.3" and then "1.2".
        source = System.Text.RegularExpressions.Regex.Replace(source, @"[^0-9\.]", string.Empty);
        source = new System.Text.RegularExpressions.Regex(@"[0-9]*\.?[0-9]*").Match(source).Value;
        return source;
    }
}
