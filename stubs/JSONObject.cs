// Stand-in for the asset-store JSONObject: the constructor, list, str and the string indexer that
// the game reads, handing the parsing on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public class JSONObject
{
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;

    /// <summary>
    /// The maxDepth, storeExcessLevels and strict arguments are ignored, and numbers and booleans
    /// keep no value here, while the asset-store class stores them.
    /// </summary>
    public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        using (JsonDocument doc = JsonDocument.Parse(str))
        {
            Fill(doc.RootElement);
        }
    }

    JSONObject(JsonElement element) => Fill(element);

    void Fill(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Array:
                list = element.EnumerateArray().Select(e => new JSONObject(e)).ToList();
                break;
            case JsonValueKind.Object:
                foreach (JsonProperty p in element.EnumerateObject())
                {
                    keys.Add(p.Name);
                    list.Add(new JSONObject(p.Value));
                }
                break;
            case JsonValueKind.String:
                str = element.GetString();
                break;
        }
    }

    public JSONObject this[string key]
    {
        get
        {
            int i = keys.IndexOf(key);
            return i < 0 ? null : list[i];
        }
    }
}
