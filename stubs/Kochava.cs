// Stand-in for the Kochava tracker: the consent partners are the text of the file named by the
// environment variable KOCHAVA_PARTNERS; with no file, an empty array.
using System;
using System.IO;

namespace Kochava;

public static class Tracker
{
    public static string GetConsentPartnersJson()
    {
        string path = Environment.GetEnvironmentVariable("KOCHAVA_PARTNERS");
        return path != null && File.Exists(path) ? File.ReadAllText(path) : "[]";
    }
}
