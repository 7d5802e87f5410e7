/*
 * Generic base for the per-type asset loaders. The constructor calls the subclass's LoadAll, which
 * fills LoadedData. After that, assets are found by their Id with a linear scan. GetData returns
 * the shared loaded asset, while InstantiateByScriptableId returns a new copy of it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VelmeLio.DataObjects
{

    public abstract class DataObjectLoader <T>
        where T : ClayScriptableObject
    {
        private List<T> m_loadedData;
        protected abstract void LoadAll();
        public DataObjectLoader()
        {
            // LoadAll runs inside the base constructor, before any derived constructor body, so
            // overrides must not depend on state set there.
            LoadAll();
        }

        public List<T> LoadedData
        {
            get
            {
                return m_loadedData;
            }
            protected set
            {
                m_loadedData = value;
            }
        }

        /// <summary>
        /// Please remember to destroy instantiated object asap
        /// </summary>
        public T InstantiateByScriptableId(string id)
        {
            T data = GetData(id);
            if (data != null)
            {
                // Instantiate makes a separate copy, so changes to it do not touch the shared
                // asset in LoadedData.
                return GameObject.Instantiate(data);
            }
            return null;
        }

        public T GetData(string id)
        {
            // First match wins, so with duplicate Ids the asset loaded earlier is returned. No
            // match logs an error tagged with the type name and returns null.
            foreach (T data in LoadedData)
            {
                if (data.Id.Equals(id))
                {
                    return data;
                }
            }
            CalviLix.Util.ULog.Log("Unknown Id: " + id, CalviLix.Util.ULog.Verbose.Error, "DataObjectLoader: " + typeof(T).Name);
            return null;
        }

        public string[] GetDataIdList()
        {
            // Ids come back in load order.
            string[] result = new string[LoadedData.Count];
            for (int i = 0; i < LoadedData.Count; i++)
            {
                result[i] = LoadedData[i].Id;
            }
            return result;
        }
    }

}
