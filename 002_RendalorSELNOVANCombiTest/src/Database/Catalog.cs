using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Rendalor.SELNOVAN.CombiTest.Database
{
    /// <summary>
    /// An object a catalog stores under its name, listed by its properties.
    /// </summary>
    public interface ICatalogItem<TProperties>
    {
        string Name { get; }
        TProperties Properties { get; }
    }

    /// <summary>
    /// Keeps named objects in one file with .NET serialization. Each object is stored as its own
    /// serialized copy, so every Item call gives a fresh object. Cascade types are the types of
    /// the objects' contents that must be found again when the file is read.
    /// </summary>
    public class Catalog<TObject, TProperties> : IGetDatabaseObject
        where TObject : class, ICatalogItem<TProperties>
    {
        private readonly string fileName;
        private readonly List<Type> cascadeTypes = new List<Type>();
        private Dictionary<string, byte[]> items = new Dictionary<string, byte[]>();
        private Dictionary<string, TProperties> properties = new Dictionary<string, TProperties>();

        protected Catalog(string fileName)
        {
            this.fileName = Path.GetFullPath(fileName);
        }

        public string FileName
        {
            get { return fileName; }
        }

        public string Name
        {
            get { return Path.GetFileNameWithoutExtension(fileName); }
        }

        protected void SetCascade(Type type)
        {
            if (!cascadeTypes.Contains(type))
            {
                cascadeTypes.Add(type);
            }
        }

        /// <summary>
        /// Reads the file, or creates it when it does not exist yet.
        /// </summary>
        public void Open()
        {
            if (File.Exists(fileName) && new FileInfo(fileName).Length > 0)
            {
                using (var stream = File.OpenRead(fileName))
                {
                    var formatter = CreateFormatter();
                    items = (Dictionary<string, byte[]>)formatter.Deserialize(stream);
                    properties = (Dictionary<string, TProperties>)formatter.Deserialize(stream);
                }
            }
            else
            {
                Save();
            }
        }

        public void Close()
        {
        }

        public virtual void Store(TObject item)
        {
            Serialize(item.Name, item);
            properties[item.Name] = Item(item.Name).Properties;
            Save();
        }

        /// <summary>
        /// The stored object of that name, or null.
        /// </summary>
        public virtual TObject Item(string name)
        {
            return GetObject(name) as TObject;
        }

        public bool Contains(string name)
        {
            return name != null && properties.ContainsKey(name);
        }

        public bool Contains(TObject item)
        {
            return item != null && Contains(item.Name);
        }

        public void Delete(string name)
        {
            DeleteObject(name);
        }

        public Dictionary<string, TProperties> ListItems()
        {
            return new Dictionary<string, TProperties>(properties);
        }

        #region IGetDatabaseObject Members

        public object GetObject(string name)
        {
            byte[] data;
            if (name == null || !items.TryGetValue(name, out data))
            {
                return null;
            }
            using (var stream = new MemoryStream(data))
            {
                return CreateFormatter().Deserialize(stream);
            }
        }

        public void StoreObject(string name, object item)
        {
            Serialize(name, item);
            Save();
        }

        public void DeleteObject(string name)
        {
            items.Remove(name);
            properties.Remove(name);
            Save();
        }

        #endregion

        private void Serialize(string name, object item)
        {
            using (var stream = new MemoryStream())
            {
                CreateFormatter().Serialize(stream, item);
                items[name] = stream.ToArray();
            }
        }

        private void Save()
        {
            using (var stream = File.Create(fileName))
            {
                var formatter = CreateFormatter();
                formatter.Serialize(stream, items);
                formatter.Serialize(stream, properties);
            }
        }

        private BinaryFormatter CreateFormatter()
        {
            return new BinaryFormatter { Binder = new CascadeBinder(cascadeTypes) };
        }

        /// <summary>
        /// Finds stored types in the assemblies of the cascade types, which a plug-in loaded from
        /// its own folder needs.
        /// </summary>
        private sealed class CascadeBinder : SerializationBinder
        {
            private readonly List<Type> cascadeTypes;

            public CascadeBinder(List<Type> cascadeTypes)
            {
                this.cascadeTypes = cascadeTypes;
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (Type type in cascadeTypes)
                {
                    Assembly assembly = type.Assembly;
                    if (assembly.FullName == assemblyName)
                    {
                        Type found = assembly.GetType(typeName);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
                return null;
            }
        }
    }

    /// <summary>
    /// A store of report databases.
    /// </summary>
    public interface IReportDatabase
    {
        string FileName { get; }
        string Name { get; }
        void Store(TestPlan.Report item);
        /// <summary>
        /// The stored report of that name, or null.
        /// </summary>
        TestPlan.Report Item(string name);
        void Delete(string name);
        /// <summary>
        /// Keyed by report name.
        /// </summary>
        Dictionary<string, TestPlan.ReportProperties> ListItems();
    }

    public class ReportQuery
    {
    }
}
