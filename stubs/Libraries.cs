// Stand-ins for small outside libraries the game uses: the MiniJSON reader (handing on to
// System.Text.Json), the callback wrapper EventDelegate, the in-game log viewer Reporter with its
// message receiver, and the QFramework namespace the game imports and uses nothing of.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace KyleMiniJSON
{
    public static class Json
    {
        /// <summary>Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool or null; null for bad text.</summary>
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    return Convert(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}

namespace QFramework
{
    /// <summary>The game imports this namespace and uses nothing in it.</summary>
    internal static class QFrameworkNamespace { }
}

/// <summary>A callback wrapper.</summary>
public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;

    public EventDelegate(Callback call) { callback = call; }

    /// <summary>Runs the callback; false when there is none.</summary>
    public bool Execute()
    {
        if (callback == null) return false;
        callback();
        return true;
    }
}

/// <summary>The in-game log viewer: keeps the logged lines and shows the newest in its window through GUILayout.</summary>
public class Reporter : MonoBehaviour
{
    const int WindowLines = 10;
    readonly List<string> lines = new List<string>();

    void Awake() { Debug.Logged += lines.Add; }

    void OnDestroy() { Debug.Logged -= lines.Add; }

    public void OnGUIDraw()
    {
        for (int i = System.Math.Max(0, lines.Count - WindowLines); i < lines.Count; i++) GUILayout.Label(lines[i]);
    }
}

/// <summary>The log viewer's receiver of its messages; it has nothing of its own to do here.</summary>
public class ReporterMessageReceiver : MonoBehaviour { }
