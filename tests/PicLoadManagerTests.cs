/*
 * Checks that PicLoadManager.checkUpdates compares a JSON picture list with a local config file
 * and returns a flat array of url, reurl pairs for the entries that are new or whose ver differs.
 * It also checks that pictures named in a list can then be looked up by id or by reurl. Item
 * builds one list entry.
 */
using System.IO;
using Xunit;

public class PicLoadManagerTests : Scene
{
    static string Item(int id, string reurl, int ver)
    {
        // The url is built from the id, so each expected url in the assertions names the entry it
        // came from; ver is written as a JSON string.
        return "{\"id\":" + id + ",\"url\":\"http://host/" + id + "\",\"reurl\":\"" + reurl + "\",\"ver\":\"" + ver + "\"}";
    }

    [Fact]
    public void OnlyNewAndChangedPicturesAreListed()
    {
        string local = Path.GetTempFileName();
        File.WriteAllText(local, "[" + Item(1, "a.png", 1) + "," + Item(2, "b.png", 1) + "]");
        // Entry 1 has the same ver in both lists and is left out, entry 2 goes from ver 1 to 2,
        // and entry 3 has no local entry, so the result is their two pairs in list order.
        var updates = PicLoadManager.Instance().checkUpdates(local, "[" + Item(1, "a.png", 1) + "," + Item(2, "b.png", 2) + "," + Item(3, "c.png", 1) + "]");
        Assert.Equal(new[] { "http://host/2", "b.png", "http://host/3", "c.png" }, updates);
    }

    [Fact]
    public void WithNoLocalConfigEveryPictureIsListed()
    {
        // A local path that does not exist counts as a config with no pictures.
        var updates = PicLoadManager.Instance().checkUpdates("missing.json", "[" + Item(1, "a.png", 1) + "]");
        Assert.Equal(new[] { "http://host/1", "a.png" }, updates);
    }

    [Fact]
    public void PicturesAreTheLocalFilesOrNull()
    {
        string file = Path.GetTempFileName();
        File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
        PicLoadManager.Instance().checkUpdates("missing.json", "[" + Item(5, file.Replace("\\", "/"), 1) + "]");

        // The lookup is expected to return exactly the bytes written to the file.
        Assert.Equal(new byte[] { 1, 2, 3 }, PicLoadManager.Instance().getPicById(5).EncodeToPNG());
        Assert.Null(PicLoadManager.Instance().getPicById(6));
        Assert.Equal(new byte[] { 1, 2, 3 }, PicLoadManager.Instance().getPicByReurl(file).EncodeToPNG());
        Assert.Null(PicLoadManager.Instance().getPicByReurl("missing.png"));
    }
}
