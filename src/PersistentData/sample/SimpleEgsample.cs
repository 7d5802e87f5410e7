/*
 * Shows saving and loading one object as simpleStuff in the cached simple_sample data set.
 */
namespace PersistentData.sample
{
    public class SimpleStuff
    {
        public string TotallyValidData;
        public int StillImportant;
    }

    public class SimpleSample
    {        
        public SimpleStuff HiIWantToLoadStuff()
        {
            DataSet itemData = DataSet.Load("simple_sample");
            DataItem<SimpleStuff> stuff = itemData.FindItem<SimpleStuff>("simpleStuff");
            return stuff.Item;
        }

        public void HiIWantoToSaveStuff(SimpleStuff stuff)
        {
            DataSet itemData = DataSet.Load("simple_sample");
            itemData.Put("simpleStuff", stuff);
            // Put starts a fresh one-node chain and Add appends the same object, so Save writes an
            // array of two.
            itemData.Add("simpleStuff", stuff);
            itemData.Save();
        }
    }
}
