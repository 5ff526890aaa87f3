/*
 * Loads a Resources text asset and splits it into lines, trimming '\r' so CRLF files match LF
 * ones, and can turn '#' into newlines. A missing asset logs an error and returns an empty array.
 */
using System;
using UnityEngine;

public class H_LoadText : MonoBehaviour
{



    public static string[] LoadTextToArray(string Filename, bool replaceNewLines = false)
    {
        TextAsset myAsset = (Resources.Load(Filename) as TextAsset);
        if (myAsset == null)
        {
            Debug.LogError("no such file: " + Filename);
            return new string[0];
        }

        string[] BufferArray = myAsset.text.Split(new[] { '\n' });
        for(int i = 0; i < BufferArray.Length; i++)
        {
            BufferArray[i] = BufferArray[i].Trim('\r');
            if (replaceNewLines)
                BufferArray[i] = BufferArray[i].Replace('#', '\n');
        }

        return BufferArray;
    }
}
