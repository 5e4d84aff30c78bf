// Stand-in for the native rate dialog: it prints the dialog that it would show, with the store link.
using UnityEngine;

public class NativeRateUS(string title, string message)
{
    string appLink, appleId;

    public void SetAppLink(string link) => appLink = link;
    public void SetAppleId(string id) => appleId = id;
    public void InitRateUS() => Debug.Log("Rate dialog: " + title + " | " + message + " | " + appLink + " | " + appleId);
}
