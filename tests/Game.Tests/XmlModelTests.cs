/*
 * Checks that XmlModel loads a zip bundle of XML tables, built in memory by Bundle. Attributes
 * become fields by name, and numbered attributes gather into arrays. Rows are found by int or
 * string id, and all rows come in file order. Missing ids, a null id and a table absent from a
 * later bundle give null or an empty list.
 */
using System.IO.Compression;
using System.Text;
using Xunit;

/// <summary>
/// Fields take the attributes of the same name. The array fields gather numbered attributes: lv
/// from lv1, lv2, and so on, and hell_difficulty_ from hell_difficulty_1, hell_difficulty_2, and so
/// on.
/// </summary>
public class XmlTestHero
{
    public int id;
    public string name;
    public int quality;
    public int[] lv;
    public string[] hell_difficulty_;
}

public class XmlTestOpen
{
    public int open_point;
    public string point_out;
}

public class XmlModelTests
{
    /// <summary>
    /// Takes pairs of entry name and XML text.
    /// </summary>
    private static byte[] Bundle(params string[] files)
    {
        MemoryStream stream = new MemoryStream();
        // leaveOpen keeps the stream usable; the archive has to be disposed first so that it
        // writes its central directory before ToArray.
        using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
        {
            for (int k = 0; k < files.Length; k += 2)
            {
                using (Stream entry = archive.CreateEntry(files[k]).Open())
                {
                    byte[] text = Encoding.UTF8.GetBytes(files[k + 1]);
                    entry.Write(text, 0, text.Length);
                }
            }
        }
        return stream.ToArray();
    }

    private static void LoadSample()
    {
        // The bundle holds two tables; row 1002 has none of the numbered attributes.
        XmlModel.Load(Bundle(
            "XmlTestHero.xml",
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<XmlTestHero>\n" +
            "  <item id=\"1001\" name=\"关羽\" quality=\"4\" lv1=\"10\" lv2=\"25\" hell_difficulty_1=\"普通,1\" hell_difficulty_2=\"困难,3\"/>\n" +
            "  <item id=\"1002\" name=\"张飞\" quality=\"3\"/>\n" +
            "</XmlTestHero>",
            "XmlTestOpen.xml",
            "<XmlTestOpen><item id=\"Tactics\" open_point=\"12\" point_out=\"12级开放\"/></XmlTestOpen>"));
    }

    [Fact]
    public void LoadReadsEachTableOfTheBundleIntoRowsByIdAndFieldName()
    {
        LoadSample();

        XmlTestHero hero = XmlModel.Get<XmlTestHero>(1001);
        Assert.Equal(1001, hero.id);
        Assert.Equal("关羽", hero.name);
        Assert.Equal(4, hero.quality);
        Assert.Equal(new[] { 10, 25 }, hero.lv);
        Assert.Equal(new[] { "普通,1", "困难,3" }, hero.hell_difficulty_);
        // String and int ids reach the same cached object, since the rows are keyed by string
        // ("1001" in GetXml's keys).
        Assert.Same(hero, XmlModel.Get<XmlTestHero>("1001"));
        Assert.Same(hero, new XmlModel().GetXmlItem<XmlTestHero>((object)1001));
        // Missing numbered attributes give an empty array, not null.
        Assert.Empty(XmlModel.Get<XmlTestHero>(1002).lv);
        Assert.Equal(new[] { 1001, 1002 }, XmlModel.GetAll<XmlTestHero>().Select(h => h.id));
        // An id does not have to be a number; this row's id is "Tactics".
        Assert.Equal(12, XmlModel.Get<XmlTestOpen>("Tactics").open_point);
        Assert.Equal(new[] { "1001", "1002" }, new XmlModel().GetXml("XmlTestHero").Keys);
    }

    [Fact]
    public void AMissingRowOrTableGivesNullAndAnEmptyList()
    {
        LoadSample();

        Assert.Null(XmlModel.Get<XmlTestHero>(9999));
        Assert.Null(XmlModel.Get<XmlTestHero>(null));
        // A later Load without XmlTestHero leaves that table gone: Get gives null and GetAll an
        // empty list, so Load replaces the tables instead of merging them.
        XmlModel.Load(Bundle("XmlTestOpen.xml", "<XmlTestOpen/>"));
        Assert.Null(XmlModel.Get<XmlTestHero>(1001));
        Assert.Empty(XmlModel.GetAll<XmlTestHero>());
    }
}
