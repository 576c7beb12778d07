// Stand-in for the host program's archive library (GH_IO): a key/value archive that components
// write to and read from; written from the plug-in's calls.
using System;
using System.Collections.Generic;

namespace GH_IO
{
    public interface GH_ISerializable
    {
        bool Write(Serialization.GH_IWriter writer);
        bool Read(Serialization.GH_IReader reader);
    }
}

namespace GH_IO.Serialization
{
    public interface GH_IWriter
    {
        void SetString(string name, string value);
        void SetString(string name, int index, string value);
        void SetInt32(string name, int value);
        void SetDouble(string name, double value);
        void SetBoolean(string name, bool value);
        void SetByteArray(string name, byte[] value);
        void SetGuid(string name, Guid value);
        GH_IWriter CreateChunk(string name, int index);
    }

    public interface GH_IReader
    {
        bool ItemExists(string name);
        string GetString(string name);
        string GetString(string name, int index);
        int GetInt32(string name);
        double GetDouble(string name);
        bool GetBoolean(string name);
        byte[] GetByteArray(string name);
        Guid GetGuid(string name);
        GH_IReader FindChunk(string name, int index);
    }

    /// <summary>An archive chunk: named items and named sub-chunks. Reading a missing item throws, as in the host.</summary>
    public class GH_LooseChunk : GH_IWriter, GH_IReader
    {
        private readonly Dictionary<string, object> m_items = new Dictionary<string, object>();
        private readonly Dictionary<string, GH_LooseChunk> m_chunks = new Dictionary<string, GH_LooseChunk>();

        public GH_LooseChunk(string name) { Name = name; }
        public string Name { get; }
        public int ItemCount => m_items.Count;

        private void set(string name, object value) => m_items[name] = value;
        private T get<T>(string name)
        {
            if (!m_items.TryGetValue(name, out object value)) throw new KeyNotFoundException($"Item {name} does not exist in chunk {Name}.");
            return (T)value;
        }

        public void SetString(string name, string value) => set(name, value);
        /// <summary>
        /// An indexed item is kept under the single key name(index), so it shares that key with a
        /// plain item of that literal name; Grasshopper's archive items keep the name and the index
        /// apart.
        /// </summary>
        public void SetString(string name, int index, string value) => set(name + "(" + index + ")", value);
        public void SetInt32(string name, int value) => set(name, value);
        public void SetDouble(string name, double value) => set(name, value);
        public void SetBoolean(string name, bool value) => set(name, value);
        public void SetByteArray(string name, byte[] value) => set(name, (byte[])value.Clone());
        public void SetGuid(string name, Guid value) => set(name, value);
        public GH_IWriter CreateChunk(string name, int index) => m_chunks[name + "(" + index + ")"] = new GH_LooseChunk(name);

        public bool ItemExists(string name) => m_items.ContainsKey(name);
        public string GetString(string name) => get<string>(name);
        public string GetString(string name, int index) => get<string>(name + "(" + index + ")");
        public int GetInt32(string name) => get<int>(name);
        public double GetDouble(string name) => get<double>(name);
        public bool GetBoolean(string name) => get<bool>(name);
        public byte[] GetByteArray(string name) => get<byte[]>(name);
        public Guid GetGuid(string name) => get<Guid>(name);
        public GH_IReader FindChunk(string name, int index) => m_chunks.TryGetValue(name + "(" + index + ")", out var chunk) ? chunk : null;
    }
}
