using System.IO;
using Newtonsoft.Json.Linq;
using PersistentData;
using PersistentData.sample;
using Xunit;

public class PersistentDataTests
{
    [Fact]
    public void SampleSavesAndLoadsBackInTheSameRunAndFromTheFile()
    {
        // Deleting first stops an earlier run's file from feeding the load. File.Copy without
        // overwrite also throws when the target already exists.
        File.Delete("simple_sample.json");
        File.Delete("simple_copy.json");
        var sample = new SimpleSample();
        sample.HiIWantoToSaveStuff(new SimpleStuff { TotallyValidData = "clay", StillImportant = 7 });

        Assert.Equal("clay", sample.HiIWantToLoadStuff().TotallyValidData);

        File.Copy("simple_sample.json", "simple_copy.json");
        DataItem<SimpleStuff> fromFile = DataSet.Load("simple_copy").FindItem<SimpleStuff>("simpleStuff");
        Assert.Equal(7, fromFile.Item.StillImportant);
        // Next also reads 7, and the saved file below keeps two values under the first key.
        Assert.Equal(7, fromFile.Next.Item.StillImportant);
        // a save after the lookup keeps both values
        DataSet.Load("simple_copy").Save();
        Assert.Equal(2, ((JArray)JObject.Parse(File.ReadAllText("simple_copy.json"))["Data"][0]["Value"]).Count);
    }

    [Fact]
    public void KeyLoadedButNotReadSurvivesSave()
    {
        // Three keys, of which only "read" is looked up. Save must write the unread object and
        // string back unchanged.
        File.WriteAllText("unread_keys.json",
            "{\"Name\":\"unread_keys\",\"Data\":[{\"Name\":\"read\",\"Value\":1},{\"Name\":\"unread\",\"Value\":{\"a\":2}},{\"Name\":\"word\",\"Value\":\"clay\"}]}");
        DataSet set = DataSet.Load("unread_keys");
        Assert.Equal(1, set.FindItem<int>("read").Item);

        set.Save();

        JArray data = (JArray)JObject.Parse(File.ReadAllText("unread_keys.json"))["Data"];
        Assert.Equal(3, data.Count);
        Assert.Equal(2, (int)data[1]["Value"]["a"]);
        Assert.Equal("clay", (string)data[2]["Value"]);
        Assert.Equal("clay", set.FindItem<string>("word").Item);
    }
}
