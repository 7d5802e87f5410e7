using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace PersistentData
{
    /// <summary>
    /// This is a class meant to represent a data item in a de/serialized form. the order of the data items do matter.
    /// A DataItemObject will either have 1 (one) item in it or have an array of items.
    /// </summary>
    internal class DataItemObject
    {

        public string Name;
        public object Value;
        /// <summary>
        /// Flattens the chain starting at item. One node gives a plain value, several give an
        /// object array.
        /// </summary>
        public DataItemObject(string name, DataItem<object> item)
        {
            Name = name;

            // using our helper function to create the value of us
            Value = getValue(item);
        }
        /// <summary>
        /// This will correctly set the value of us depending on how many items are in the given dataItem
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private object getValue(DataItem<object> item)
        {
            // list of items for 1-many data items
            List<object> items = new List<object>();

            object value = item.Item;
            items.Add(value);
            // Follows Next until null. This reassigns the parameter only, so the caller's head is
            // untouched.
            while((item = item.Next) != null)
            {
                items.Add(item.Item);
            }

            // if we have more then one items it is an array
            if(items.Count > 1)
                return items.ToArray();

            // if we have one item it is just the item
            return value;
        }
    }



    /// <summary>
    /// This class is our serialization class for our DataSet
    /// </summary>
    internal class DataSetSaveObject
    {
        public string Name;
        public DataItemObject[] Data;
    }

    /// <summary>
    /// This class is the deserielization class for a DataSet
    /// </summary>
    internal class DataSetLoadObject
    {
        public string Name;
        public JArray Data;
    }
}
