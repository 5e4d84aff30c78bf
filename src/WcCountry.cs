/*
 * Pairs a country name with a flag sprite loaded from Resources at Country/ plus the URL-escaped
 * name.
 */
using UnityEngine;
using System;

public class WcCountry
{
    public string name;
    public Sprite flag;

    public WcCountry(string countryName)
    {
        name = countryName;
        string path = "Country/" + Uri.EscapeDataString(countryName);
        flag = Resources.Load<Sprite>(path);
    }
}
