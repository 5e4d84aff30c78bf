// Stand-in for Firebase Remote Config: the values are read from the JSON object file named by the
// environment variable REMOTE_CONFIG; with no file or no key, an empty value (false, "").
using System;
using System.IO;
using System.Text.Json;

namespace Firebase.RemoteConfig;

public static class FirebaseRemoteConfig
{
    public static ConfigValue GetValue(string key)
    {
        string path = Environment.GetEnvironmentVariable("REMOTE_CONFIG");
        if (path == null || !File.Exists(path)) return new ConfigValue("");
        using var config = JsonDocument.Parse(File.ReadAllText(path));
        return new ConfigValue(!config.RootElement.TryGetProperty(key, out var value) ? ""
            : value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText());
    }
}

public record struct ConfigValue(string StringValue)
{
    public bool BooleanValue => StringValue == "true";
}
