/*
 * Loads the prospect and business card messages, one per line of two text resources, into static
 * lists on Awake; a missing resource is only logged and leaves its list empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProspectBusinessCard : MonoBehaviour {

    public static List<string> prospectcardmessage;
    public static List<string> businesscardmessage;
    private void Awake()
    {
        prospectcardmessage = new List<string>();
        businesscardmessage = new  List<string>();
        LoadTextAsset();
    }

    void LoadTextAsset()
    {
        // Resources.Load takes a path under a Resources folder without the file extension.
        TextAsset prospectcard = (TextAsset)Resources.Load("TextFile/ProspectCard");
        if (prospectcard != null)
        {
            ReadTextProspectAsset(prospectcard);
        }
        else
        {
            Debug.Log("File not Found");
        }

        TextAsset businesscard = (TextAsset)Resources.Load("TextFile/BusinessCard");
        if (businesscard != null)
        {
            ReadTextBusinessAsset(businesscard);
        }
        else
        {
            Debug.Log("File not Found");
        }

    }

    void ReadTextProspectAsset(TextAsset prospectcardtxt)
    {
        // The final line break is trimmed so it adds no message, but an empty file still yields
        // one empty message, because splitting an empty string returns one element.
        string[] lines = prospectcardtxt.text.Replace("\r", "").TrimEnd('\n').Split('\n');
        foreach (string line in lines)
        {
            if (line == null)
                return;

            // Split never yields null, so the null check never ends the loop. Carriage returns
            // and trailing newlines are dropped first, so no entry is empty or ends in '\r'.
            prospectcardmessage.Add(line);
        }
        return;
    }

    void ReadTextBusinessAsset(TextAsset businesscardtxt)
    {
        // Read the same way as the prospect file, one business message per line.
        string[] lines = businesscardtxt.text.Replace("\r", "").TrimEnd('\n').Split('\n');
        foreach (string line in lines)
        {
            if (line == null)
                return;

            businesscardmessage.Add(line);
        }
        return;
    }
}
