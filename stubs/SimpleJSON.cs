// Stand-in for the SimpleJSON parser: the members that ConsentDialog uses, parsing through System.Text.Json.
using System.Text.Json;

namespace SimpleJSON;

public static class JSON
{
    public static JSONNode Parse(string json)
    {
        using var document = JsonDocument.Parse(json);
        return new JSONNode(document.RootElement.Clone());
    }
}

public class JSONNode(JsonElement element)
{
    protected readonly JsonElement element = element;

    public JSONNode this[int index] => new(index < AsArray.Count ? element[index] : default);

    public JSONNode this[string key] =>
        new(element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out var value) ? value : default);

    /// <summary>A node that is no array has no items.</summary>
    public JSONArray AsArray => new(element);

    public static implicit operator string(JSONNode node) => node.element.ValueKind switch
    {
        JsonValueKind.Undefined => null,
        JsonValueKind.String => node.element.GetString(),
        _ => node.element.GetRawText(),
    };
}

public class JSONArray(JsonElement element) : JSONNode(element)
{
    /// <summary>
    /// Any node that is not an array counts as having zero items here, while the SimpleJSON library
    /// gives null from AsArray on such a node.
    /// </summary>
    public int Count => element.ValueKind == JsonValueKind.Array ? element.GetArrayLength() : 0;
}
