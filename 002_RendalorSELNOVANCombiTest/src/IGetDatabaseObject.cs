using System;
using System.Collections;
using System.Collections.Generic;

namespace Rendalor.SELNOVAN.CombiTest
{
    /// <summary>
    /// Reads and writes single named objects of a catalog.
    /// </summary>
    public interface IGetDatabaseObject
    {
        object GetObject(string name);
        void StoreObject(string name, object item);
        void DeleteObject(string name);
    }

    /// <summary>
    /// Stores objects that hold other catalog objects (such as plans) in a catalog. The held
    /// objects of a type on the do-not-delete list are also stored under their own names, and
    /// are kept when the holder is deleted.
    /// </summary>
    public class CatalogObjectExtension<T> where T : class, IEnumerable
    {
        private readonly IGetDatabaseObject catalog;
        private readonly List<Type> doNotDelete = new List<Type>();

        public CatalogObjectExtension(IGetDatabaseObject catalog)
        {
            this.catalog = catalog;
        }

        protected void AddObjectToDoNotDeleteList(Type type)
        {
            doNotDelete.Add(type);
        }

        public void Store(string name, T item)
        {
            foreach (object held in item)
            {
                var catalogItem = held as Database.ICatalogItem<TestPlan.Properties>;
                if (catalogItem != null && KeepsHeld(held))
                {
                    catalog.StoreObject(catalogItem.Name, held);
                }
            }
            catalog.StoreObject(Key(name), item);
        }

        public T Item(string name)
        {
            return catalog.GetObject(Key(name)) as T;
        }

        public void Delete(string name)
        {
            T item = Item(name);
            if (item != null)
            {
                foreach (object held in item)
                {
                    var catalogItem = held as Database.ICatalogItem<TestPlan.Properties>;
                    if (catalogItem != null && !KeepsHeld(held))
                    {
                        catalog.DeleteObject(catalogItem.Name);
                    }
                }
            }
            catalog.DeleteObject(Key(name));
        }

        private bool KeepsHeld(object held)
        {
            return doNotDelete.Exists(type => type.IsInstanceOfType(held));
        }

        private static string Key(string name)
        {
            return typeof(T).Name + ":" + name;
        }
    }
}
