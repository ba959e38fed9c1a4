// Stand-in for the Unity engine: blank materials and textures; a material only holds the values set on it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Materials store set values by name, and the copy constructor copies them; a name never set
    /// reads back as its type's default.
    /// </summary>
    public class Texture : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            values = new Dictionary<string, object>(source.values);
        }

        public void SetFloat(string name, float value)
        {
            values[name] = value;
        }

        public void SetInt(string name, int value)
        {
            values[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            values[name] = value;
        }

        /// <summary>
        /// Unity's SetVector takes a Vector4, while this stub takes and stores a Vector3.
        /// </summary>
        public void SetVector(string name, Vector3 value)
        {
            values[name] = value;
        }

        public float GetFloat(string name)
        {
            return Get<float>(name);
        }

        public int GetInt(string name)
        {
            return Get<int>(name);
        }

        public Texture GetTexture(string name)
        {
            return Get<Texture>(name);
        }

        public Vector3 GetVector(string name)
        {
            return Get<Vector3>(name);
        }

        private T Get<T>(string name)
        {
            object value;
            return values.TryGetValue(name, out value) ? (T)value : default(T);
        }

        // The name and each value set, in the order first set, for the host's printout.
        public override string ToString()
        {
            return name + string.Concat(values.Select(v => " " + v.Key + "=" + v.Value));
        }
    }
}
