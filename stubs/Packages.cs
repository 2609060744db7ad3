// Stand-ins for small outside packages that src/ uses: DebugConsole, Lang (strings of one language
// from an XML file), PrefabLightmapData (a marker component), the ambient-occlusion image effect, and
// the namespaces SimpleJSON and uLHPPlugin, which src/ names in a using only.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public static class DebugConsole
{
    public static bool IsOpen;
    public static readonly List<string> Lines = new List<string>();

    public static void Log(string message) { Lines.Add(message); }
}

/// <summary>
/// The strings of one language from an XML file:
/// &lt;languages&gt;&lt;en&gt;&lt;string name="key"&gt;text&lt;/string&gt;&lt;/en&gt;&lt;/languages&gt;.
/// </summary>
public class Lang
{
    Dictionary<string, string> strings;

    /// <summary>path is a file path or file URL, or with web the XML text itself.</summary>
    public Lang(string path, string language, bool web)
    {
        string xml = web ? path : File.ReadAllText(path.StartsWith("file://") ? path.Substring("file://".Length) : path);
        XElement set = XDocument.Parse(xml).Root.Element(language);
        strings = set == null ? new Dictionary<string, string>()
            : set.Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
    }

    /// <summary>The string under key, or null where the language has none.</summary>
    public string getString(string key)
    {
        string value;
        return strings.TryGetValue(key, out value) ? value : null;
    }
}

public class PrefabLightmapData : MonoBehaviour { }

namespace UnityStandardAssets.ImageEffects
{
    public class ScreenSpaceAmbientOcclusion : MonoBehaviour { }
}

namespace SimpleJSON
{
    class JSONNode { }
}

namespace uLHPPlugin
{
    class Plugin { }
}
