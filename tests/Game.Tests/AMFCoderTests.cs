/*
 * Checks AMFCoder against AMF3 bytes. The first test encodes an ASObject that holds every
 * supported kind of value and decodes it back. The second decodes a handwritten byte stream built
 * from references, typed objects, a date, a byte array and mixed arrays. It then shows that a
 * stream cut short throws.
 */
using System.Text;
using Xunit;

public class AMFCoderTests
{
    [Fact]
    public void RoundTripsEveryEncodedType()
    {
        ASObject sent = new ASObject
        {
            { "int", 7 }, { "negative", -5 }, { "wide", 300000000 }, { "long", 5L }, { "hugeLong", 10000000000L },
            { "double", 1.25 }, { "float", 0.5f }, { "whole", 4.0 }, { "text", "héros" }, { "again", "héros" },
            { "empty", "" }, { "yes", true }, { "no", false }, { "none", null },
            { "list", new object[] { 1, "héros", new ASObject { { "x", 2 } }, new object[0] } },
            { "nested", new ASObject { { "inner", new ASObject { { "name", "héros" } } } } },
        };

        byte[] bytes = AMFCoder.Encode(sent);
        ASObject back = Assert.IsType<ASObject>(AMFCoder.Decode(bytes));

        // An empty ASObject encodes as the object marker 0x0A, then 0x0B (inline, dynamic traits,
        // zero sealed members), then 0x01 (empty class name), then 0x01 (end of dynamic members).
        Assert.Equal(new byte[] { 0x0A, 0x0B, 0x01, 0x01 }, AMFCoder.Encode(new ASObject()));
        byte[] text = Encoding.UTF8.GetBytes("héros");
        // "héros" is sent four times but its UTF-8 bytes must occur exactly once, so every later
        // use has to be written as a string reference.
        Assert.Single(Enumerable.Range(0, bytes.Length - text.Length), k => bytes.AsSpan(k, text.Length).SequenceEqual(text));
        // Key order is compared as well as the keys themselves.
        Assert.Equal(sent.Keys, back.Keys);
        // The expected values show that whole values fitting an int come back as int (5L, 4.0,
        // 300000000). 10000000000L comes back as the double 1e10, and 0.5f as the double 0.5.
        Assert.Equal(new object[] { 7, -5, 300000000, 5, 10000000000.0, 1.25, 0.5, 4, "héros", "héros", "", true, false, null },
            sent.Keys.Take(14).Select(k => back[k]));
        object[] list = Assert.IsType<object[]>(back["list"]);
        Assert.Equal(new object[] { 1, "héros" }, list.Take(2));
        Assert.Equal(2, ((ASObject)list[2])["x"]);
        // An empty nested array decodes to an empty object[], not null.
        Assert.Empty(Assert.IsType<object[]>(list[3]));
        Assert.Equal("héros", ((ASObject)((ASObject)back["nested"])["inner"])["name"]);
    }

    [Fact]
    public void DecodesReferencesTypedObjectsDatesByteArraysAndAssociativeArrays()
    {
        byte[] bytes =
        {
            0x09, 0x11, 0x01,                                   // dense array of 8
            0x0A, 0x23, 0x09, (byte)'H', (byte)'e', (byte)'r', (byte)'o',  // typed object Hero, sealed id, name
            0x05, (byte)'i', (byte)'d', 0x09, (byte)'n', (byte)'a', (byte)'m', (byte)'e',
            0x04, 0x01, 0x06, 0x03, (byte)'a',
            0x0A, 0x01, 0x04, 0x02, 0x06, 0x03, (byte)'b',      // same traits by reference
            0x0A, 0x02,                                         // object reference to the first Hero
            0x08, 0x01, 0, 0, 0, 0, 0, 0, 0, 0,                 // date 0 ms
            0x0C, 0x07, 1, 2, 3,                                // byte array
            0x09, 0x01, 0x03, (byte)'k', 0x04, 0x01, 0x01,      // associative only
            0x06, 0x04,                                         // string reference to "name"
            0x09, 0x03, 0x03, (byte)'k', 0x04, 0x05, 0x01, 0x04, 0x09,  // dense 1 with an associative part
        };

        object[] items = Assert.IsType<object[]>(AMFCoder.Decode(bytes));

        ASObject first = Assert.IsType<ASObject>(items[0]);
        // 0x23 marks inline traits that are not dynamic, with 0x23 >> 4 = 2 sealed members. Their
        // values follow in the order id, name.
        Assert.Equal((1, "a"), (first["id"], first["name"]));
        ASObject second = Assert.IsType<ASObject>(items[1]);
        // 0x0A 0x01 is an inline object whose traits are reference 0 (1 >> 2), so it reuses Hero's
        // member list.
        Assert.Equal((2, "b"), (second["id"], second["name"]));
        // 0x0A 0x02 is object reference 1 (2 >> 1). Index 0 is the outer array, which enters the
        // object table before its items, so index 1 is the first Hero.
        Assert.Same(first, items[2]);
        Assert.Equal(DateTime.UnixEpoch, items[3]);
        Assert.Equal(new byte[] { 1, 2, 3 }, items[4]);
        Assert.Equal(1, Assert.IsType<ASObject>(items[5])["k"]);
        // 0x06 0x04 is string reference 2 (4 >> 1) in the table Hero, id, name, a. The class name
        // counts as an entry.
        Assert.Equal("name", items[6]);
        // With a dense part (0x03, count 1), the k=5 entry is dropped and an object[] comes back.
        // With only an associative part (0x01), the array became an ASObject in items[5].
        Assert.Equal(new object[] { 9 }, items[7]);
        // The first 20 bytes end right after the first Hero's id value, so reading its name runs
        // past the end.
        Assert.Throws<EndOfStreamException>(() => AMFCoder.Decode(bytes[..20]));
    }
}
