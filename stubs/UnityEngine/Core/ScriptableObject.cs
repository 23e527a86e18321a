// Stand-in for UnityEngine.ScriptableObject, Resources and JsonUtility.
using System;
using System.IO;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            EngineLoop.Send(so, "Awake");
            EngineLoop.Send(so, "OnEnable");
            return so;
        }
    }

    public static class Resources
    {
        /// <summary>The folder that data shipped under src/Resources/ is read from.</summary>
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>An entry names its class in "$type" (as an asset reference names its script), and "$ref" points at the
        /// entry with that "$id", in the same file or in one loaded before (as an asset reference names its asset).</summary>
        static readonly Newtonsoft.Json.JsonSerializerSettings s_Settings = new Newtonsoft.Json.JsonSerializerSettings
        {
            TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto,
            SerializationBinder = new ScriptBinder(),
            ReferenceResolverProvider = () => s_Assets
        };

        static readonly AssetReferences s_Assets = new AssetReferences();

        class AssetReferences : Newtonsoft.Json.Serialization.IReferenceResolver
        {
            readonly System.Collections.Generic.Dictionary<string, object> m_ById = new System.Collections.Generic.Dictionary<string, object>();
            public object ResolveReference(object context, string reference) => m_ById.TryGetValue(reference, out var value) ? value : null;
            public string GetReference(object context, object value) => null;
            public bool IsReferenced(object context, object value) => false;
            public void AddReference(object context, string reference, object value) => m_ById[reference] = value;
        }

        class ScriptBinder : Newtonsoft.Json.Serialization.DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (assemblyName != null) return base.BindToType(assemblyName, typeName);
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var type = assembly.GetType(typeName);
                    if (type != null) return type;
                }
                throw new Newtonsoft.Json.JsonSerializationException("No class " + typeName);
            }
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            var file = Directory.Exists(Root) ? Directory.GetFiles(Root, path.Replace('/', Path.DirectorySeparatorChar) + ".*", SearchOption.TopDirectoryOnly) : new string[0];
            if (file.Length == 0) return null;
            var text = File.ReadAllText(file[0]);
            if (type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(text) { name = Path.GetFileNameWithoutExtension(file[0]) };
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var so = ScriptableObject.CreateInstance(type);
                Newtonsoft.Json.JsonConvert.PopulateObject(text, so, s_Settings);
                so.name = Path.GetFileNameWithoutExtension(file[0]);
                return so;
            }
            // Types other than TextAsset and ScriptableObject give null here, while Unity also
            // loads textures, prefabs, audio and other assets.
            return null;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// With IgnoreSerializableAttribute off, Newtonsoft writes every field of a [Serializable]
        /// type, private ones included, and public properties of other types; Unity's JsonUtility
        /// takes only public fields and [SerializeField] fields.
        /// </summary>
        static readonly Newtonsoft.Json.JsonSerializerSettings s_Settings = new Newtonsoft.Json.JsonSerializerSettings
        {
            ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore,
            ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver { IgnoreSerializableAttribute = false }
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint) =>
            Newtonsoft.Json.JsonConvert.SerializeObject(obj, prettyPrint ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None, s_Settings);

        public static T FromJson<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, s_Settings);

        public static object FromJson(string json, System.Type type) => Newtonsoft.Json.JsonConvert.DeserializeObject(json, type, s_Settings);

        public static void FromJsonOverwrite(string json, object objectToOverwrite) =>
            Newtonsoft.Json.JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
    }
}
