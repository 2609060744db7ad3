// Stand-in for the engine's loading and serialization: WWW, AssetBundle, Resources, JsonUtility and
// UnityWebRequest. JSON work is handed on to Newtonsoft.Json.
//
// An asset file (what an asset bundle or a Resources asset holds here) is JSON:
//   {"assets": [object, ...]}            the first object is the main asset
// where an object is
//   {"name": "Machine", "tag": "Untagged", "active": true,
//    "position": {"x": 0, "y": 0, "z": 0}, "rotation": {"x": 0, "y": 90, "z": 0}, "scale": {"x": 1, "y": 1, "z": 1},
//    "components": [{"type": "Camera", "fieldOfView": 40}, ...],
//    "children": [object, ...]}
// Position, rotation (Euler angles) and scale are local. A component's "type" is its class name, in the
// engine or in the scripts; its other keys set its serialized fields as JsonUtility reads them, e.g.
//   {"type": "Animator", "runtimeAnimatorController": {"animationClips": [{"name": "Idle", "length": 1},
//       {"name": "Exterior", "length": 2, "trigger": "AnimateDemo"}]}}   (trigger: see AnimationClip)
//   {"type": "Renderer", "sharedMaterial": {"shader": {"name": "Standard"}}}
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>Reads file URLs and plain paths from disk, http(s) URLs through HttpClient.</summary>
    public class WWW : IDisposable
    {
        Task<byte[]> request;
        byte[] data;
        string failure;
        AssetBundle bundle;
        bool bundleRead;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                request = Task.Run(async () =>
                {
                    using (HttpClient client = new HttpClient())
                    {
                        HttpRequestMessage message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                        if (postData != null)
                            message.Content = new ByteArrayContent(postData);
                        foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
                            message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        HttpResponseMessage response = await client.SendAsync(message);
                        response.EnsureSuccessStatusCode();
                        return await response.Content.ReadAsByteArrayAsync();
                    }
                });
                return;
            }
            // A file is read completely in the constructor, so isDone is true at once; the
            // engine's WWW loads a file over later frames.
            try
            {
                data = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring("file://".Length) : url);
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }

        /// <summary>
        /// version is ignored and nothing is cached, whereas the engine caches bundles by URL and
        /// version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public bool isDone { get { return request == null || request.IsCompleted; } }
        /// <summary>
        /// progress jumps from 0 to 1, whereas the engine's WWW reports the fraction downloaded so
        /// far.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0; } }

        void Finish()
        {
            if (request == null || !request.IsCompleted || data != null || failure != null)
                return;
            if (request.IsFaulted)
                failure = request.Exception.GetBaseException().Message;
            else
                data = request.Result;
        }

        public string error { get { Finish(); return failure; } }
        public byte[] bytes { get { Finish(); return data ?? new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        /// <summary>A blank placeholder: nothing decodes images here.</summary>
        public Texture2D texture { get { return new Texture2D(1, 1); } }

        /// <summary>The asset file's objects, or null where the data holds none.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!bundleRead && isDone)
                {
                    bundleRead = true;
                    bundle = AssetBundle.Read(bytes);
                }
                return bundle;
            }
        }

        public void Dispose() { }
    }

    public class AssetBundle : Object
    {
        GameObject[] assets;

        public Object mainAsset { get { return assets.FirstOrDefault(); } }

        public T[] LoadAllAssets<T>() where T : Object { return assets.OfType<T>().ToArray(); }

        /// <summary>
        /// The bundle is only marked destroyed, whatever the argument; in the engine, passing true
        /// also destroys the objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }

        internal static AssetBundle Read(byte[] data)
        {
            JArray list;
            try
            {
                list = JObject.Parse(Encoding.UTF8.GetString(data))["assets"] as JArray;
            }
            catch (JsonException)
            {
                return null;
            }
            if (list == null)
                return null;
            return new AssetBundle { assets = list.Select(o => Build((JObject)o, null)).ToArray() };
        }

        static readonly JsonSerializer serializer = JsonSerializer.Create(JsonUtility.Settings);

        static GameObject Build(JObject o, Transform parent)
        {
            GameObject go = new GameObject((string)o["name"] ?? "GameObject", true);
            go.tag = (string)o["tag"] ?? go.tag;
            if (parent != null)
                go.transform.SetParent(parent, false);
            if (o["position"] != null)
                go.transform.localPosition = o["position"].ToObject<Vector3>(serializer);
            if (o["rotation"] != null)
                go.transform.localEulerAngles = o["rotation"].ToObject<Vector3>(serializer);
            if (o["scale"] != null)
                go.transform.localScale = o["scale"].ToObject<Vector3>(serializer);
            foreach (JObject c in (o["components"] ?? new JArray()).Cast<JObject>())
            {
                string typeName = (string)c["type"];
                Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
                    .FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
                if (type == null)
                    throw new JsonException("Unknown component type: " + typeName);
                Component component = go.GetComponent(type) ?? go.AddComponent(type);
                using (JsonReader reader = c.CreateReader())
                    serializer.Populate(reader, component);
            }
            foreach (JObject child in (o["children"] ?? new JArray()).Cast<JObject>())
                Build(child, go.transform);
            go.SetActive((bool?)o["active"] ?? true);
            return go;
        }

        static IEnumerable<Type> Types(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }

    public static class Resources
    {
        /// <summary>The main asset of the asset file dataPath/Resources/path.asset.</summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path + ".asset");
            AssetBundle bundle = File.Exists(file) ? AssetBundle.Read(File.ReadAllBytes(file)) : null;
            return bundle == null ? null : bundle.mainAsset;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        /// <summary>
        /// This does nothing, whereas the engine unloads assets that nothing references any more.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    /// <summary>Public and SerializeField fields, no properties, as the engine's serializer.</summary>
    public static class JsonUtility
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, Settings); }
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, Settings); }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, Settings); }

        class FieldsResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType)
            {
                if (!typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                    return base.CreateContract(objectType);
                JsonObjectContract contract = CreateObjectContract(objectType);
                contract.OnSerializingCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                contract.OnDeserializedCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                return contract;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = Host.SerializedFields(objectType).Cast<MemberInfo>().ToList();
                if (typeof(Object).IsAssignableFrom(objectType) && !typeof(Component).IsAssignableFrom(objectType))
                    members.Add(typeof(Object).GetProperty("name"));
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        string url;
        WWW loader;

        public static UnityWebRequest GetAssetBundle(string uri) { return new UnityWebRequest { url = uri }; }

        /// <summary>
        /// Send starts a WWW and returns it, whereas the engine's Send returns an AsyncOperation.
        /// </summary>
        public WWW Send() { return loader = new WWW(url); }

        public bool isError { get { return loader.error != null; } }
        public string error { get { return loader.error; } }
        public DownloadHandler downloadHandler { get { return new DownloadHandlerAssetBundle { assetBundle = loader.assetBundle }; } }
    }

    public class DownloadHandler { }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        public AssetBundle assetBundle { get; internal set; }
    }
}
