/*
 * Checks ObjectHelper's conversion of decoded AMF data into typed objects. The sample goes through
 * AMFCoder encode and decode first, so Get sees values as they arrive off the wire.
 */
using Xunit;

public class ObjectHelperTests
{
    public class ItemValue
    {
        public int id;
        public int count;
    }

    public class HeroValue
    {
        public int id;
        public long exp;
        public float rate;
        public string name;
        public List<ItemValue> items;
    }

    [Fact]
    public void GetFillsAValueClassFromDecodedAmf()
    {
        // Each key tests a conversion: a long beyond the int range, string "1.5" to float, int 12
        // to string, an unknown key that is ignored, and nested objects to list items, where a
        // missing count stays 0 and 2.0 becomes int 2.
        ASObject sent = new ASObject
        {
            { "id", 7 },
            { "exp", 3000000000L },
            { "rate", "1.5" },
            { "name", 12 },
            { "unknown", "skipped" },
            { "items", new object[] { new ASObject { { "id", 1 }, { "count", 2.0 } }, new ASObject { { "id", 3 } } } },
        };

        HeroValue hero = ObjectHelper.Get<HeroValue>(AMFCoder.Decode(AMFCoder.Encode(sent)));

        Assert.Equal(7, hero.id);
        Assert.Equal(3000000000L, hero.exp);
        Assert.Equal(1.5f, hero.rate);
        Assert.Equal("12", hero.name);
        Assert.Equal(2, hero.items.Count);
        Assert.Equal((1, 2), (hero.items[0].id, hero.items[0].count));
        Assert.Equal((3, 0), (hero.items[1].id, hero.items[1].count));
    }

    [Fact]
    public void SetValueDropsListElementsThatFailConversion()
    {
        List<int> list = new List<int> { 99 };
        ObjectHelper.SetValue(list, new object[] { 1, "2", "x", 3.0, new ASObject() });
        // The earlier 99 is gone, so the list is replaced rather than appended to; "2" and 3.0
        // convert, while "x" and the empty ASObject are dropped.
        Assert.Equal(new[] { 1, 2, 3 }, list);
    }
}
