using CalviLix.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PersistentData
{
    /// <summary>
    /// This class is use to contain serialized objects of the same type.
    /// The caller may save any serialize object to get stored later on.
    /// 
    /// There are two types of ways you may store an object. the first being the default _unseriliazed_ items.
    /// This type simply stores the object in a json format for later on. This allows storing of simple objects and
    /// the class will generalize the information. This however cannot store polymorphic classes correctly
    /// 
    /// The next type of object is the _serialize_ items. These type of items keep track of the data type in saved json for us later on
    /// this type of object can store polymorphed objects correctly. As well as maintaining object reference in the data set
    /// </summary>
    public class DataSet
    {
        #region Static
        // this will contain all loaded data sets
        private static Dictionary<string, DataSet> m_availableSets = new Dictionary<string, DataSet>();
        #endregion

        // the name of the DataSet
        private string m_name;

        // This is all the data items that have been serialized. these keep track of type information in the json format
        private Dictionary<string, DataItem<object>> m_seriliazedDataSet = new Dictionary<string, DataItem<object>>();
        // this is a collection of unseriliazed data
        private Dictionary<string, string> m_unseriliazedDataSet = new Dictionary<string, string>();


        /// <summary>
        /// This is the constructor for the dataset class, it is private because only Load() can instantiate an object.
        /// </summary>
        /// <param name="name"></param>
        private DataSet(string name)
        {
            m_name = name;
            
            // read previously saved data from disk if it exists
            if (File.Exists(name + ".json"))
            {
                DataSetLoadObject loadDataSet = Json.ToObject<DataSetLoadObject>(File.ReadAllText(name + ".json"));
                foreach(JToken val in loadDataSet.Data)
                {
                    // Stored as raw JSON text keyed by name. A duplicate Name in the file throws
                    // on Add.
                    m_unseriliazedDataSet.Add(val.Value<string>("Name"), val.Value<JToken>("Value").ToString(Newtonsoft.Json.Formatting.None));
                }
            }
        }

        /// <summary>
        /// This will either create a new object or load an already created dataset with the given name.
        /// Loaded data sets are cached and returned on later calls with the same name.
        /// </summary>
        /// <param name="datasetName"></param>
        /// <returns></returns>
        public static DataSet Load(string datasetName)
        {
            // if we have stored this data set, return it
            if (m_availableSets.ContainsKey(datasetName))
                return m_availableSets[datasetName];

            // otherwise create the data set, and save it, then return it
            DataSet dataSet = new DataSet(datasetName);
            m_availableSets[datasetName] = dataSet;
            return dataSet;

        }

        /// <summary>
        /// This will replace the data stored in /name/ with the serilized /data/ 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="data"></param>
        public void Put(string name, object data)
        {
            // Put replaces the whole chain for the name with a single node.
            DataItem<object> item = new DataItem<object>();
            item.Item = data;
            m_seriliazedDataSet[name] = item;
        }

        /// <summary>
        /// this will add to the end of the data items in /name/ a serialized data item. the data set will keep track of type info for later reading
        /// </summary>
        /// <param name="name"></param>
        /// <param name="data"></param>
        public void Add(string name, object data)
        {
            DataItem<object> item = new DataItem<object>();
            item.Item = data;

            if (m_seriliazedDataSet.ContainsKey(name))
            {
                // Appends to the tail. After Put then Add the name holds two values and saves as
                // an array.
                m_seriliazedDataSet[name].Last.Next = item;
            }
            else
                m_seriliazedDataSet[name] = item;
        }

        /// <summary>
        /// This is a helper function to properly seriliaze type information from json data if the json data is an array
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private DataItem<T> seriliazeData<T>(string name, string data)
        {
            // check if it is an array
            if(Json.IsArray(data))
            {

                // if it is an array we need to seriliaze
                T[] objs = Json.ToObject<T[]>(data);
                DataItem<T>[] dataItems = new DataItem<T>[objs.Length];
                dataItems[0] = new DataItem<T>();
                dataItems[0].Item = objs[0];

                for(int i = 1; i < objs.Length; i ++)
                {
                    dataItems[i] = new DataItem<T>();
                    dataItems[i].Item = objs[i];
                    dataItems[i - 1].Next = dataItems[i];
                }
                return dataItems[0];
            }

            DataItem<T> ret = new DataItem<T>();

            ret.Item = Json.ToObject<T>(data);

            return ret;
        }

        /// <summary>
        /// This will find a DataItem from the given name that is serialized. This has the ability to seriliaze if 
        /// origionally it is an unseriliaized data item.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <returns></returns>
        public DataItem<T> FindItem<T>(string name)
        {
            // is it in the serilized data
            if (m_seriliazedDataSet.ContainsKey(name))
                return (object)m_seriliazedDataSet[name] as DataItem<T> ?? relink<object, T>(m_seriliazedDataSet[name], o => (T)o);


            // is it in the unserilized data
            if (m_unseriliazedDataSet.ContainsKey(name))
            {
                // Converted on first lookup, then cached in the serialized set, so later lookups
                // skip parsing.
                DataItem<T> item = this.seriliazeData<T>(name, m_unseriliazedDataSet[name]);
                m_seriliazedDataSet[name] = (object)item as DataItem<object> ?? relink<T, object>(item, o => o);

                return item;
            }

            // otherwise the item cannot be found.
            return null;
        }

        /// <summary>
        /// Copies a chain of items into a chain of another item type.
        /// </summary>
        private static DataItem<TOut> relink<TIn, TOut>(DataItem<TIn> item, System.Func<TIn, TOut> cast)
        {
            DataItem<TOut> head = new DataItem<TOut>(), node = head;
            node.Item = cast(item.Item);
            while ((item = item.Next) != null)
            {
                node.Next = new DataItem<TOut>();
                node = node.Next;
                node.Item = cast(item.Item);
            }
            return head;
        }

        /// <summary>
        /// This function will save all the data items inside the data set to the disk as the DataSet. This will serialize information and
        /// save the known _unseriliazedDataSet_ items.
        /// </summary>
        public void Save()
        {
            // get a list of data from the serilized group
            List<DataItem<object>> items = new List<DataItem<object>>(m_seriliazedDataSet.Values);
            // Values and Keys of the same unmodified Dictionary enumerate in matching order, so
            // names[i] pairs with items[i].
            List<string> names = new List<string>(m_seriliazedDataSet.Keys);
            // keep the loaded items that were not looked up yet, as the json they were read as
            foreach (KeyValuePair<string, string> raw in m_unseriliazedDataSet)
            {
                if (m_seriliazedDataSet.ContainsKey(raw.Key))
                    continue;
                names.Add(raw.Key);
                items.Add(new DataItem<object>());
                items[items.Count - 1].Item = JToken.Parse(raw.Value);
            }

            DataSetSaveObject saveObject = new DataSetSaveObject();
            saveObject.Data = new DataItemObject[items.Count];
            saveObject.Name = m_name;
            for (int i = 0; i < items.Count; i ++)
            {
                saveObject.Data[i] = new DataItemObject(names[i],items[i]);
            }

            // finally write the object to the disk as json data
            File.WriteAllText(m_name + ".json", Json.FromObject(saveObject));
            
        }

        public bool IsLoaded {
            get 
            { return true; }
            private set 
            { }
        }
    }
}
