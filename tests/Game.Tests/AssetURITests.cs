/*
 * Checks AssetURI's static path builders: resource paths joined from fixed folder prefixes, bundle
 * addresses with a version query, and channel list addresses whose folders come from Config.Target
 * and Config.Version.
 */
using Xunit;

public class AssetURITests
{
    [Fact]
    public void BuildsAssetPathsAndChannelAddressesPerTarget()
    {
        Assert.Equal("Sprite/Hero/Knight", AssetURI.GetHeroPath("Knight"));
        // A null name leaves just the folder prefix with its trailing slash.
        Assert.Equal("Sprite/Equip/", AssetURI.GetEquipPath(null));
        // Without a second argument, the module file name is the module name followed by Module.
        Assert.Equal("Modules/Battle/BattleModule", AssetURI.GetModulePath("Battle"));
        Assert.Equal("Modules/Battle/Panel", AssetURI.GetModulePath("Battle", "Panel"));
        Assert.Equal("Animations/Effect/Fire", AssetURI.GetEffectPath("Fire"));
        Assert.Equal("Audio/Music/Theme", AssetURI.GetAudioPath("Music", "Theme"));
        Assert.Equal("http://cdn/android/zip.ab?version=3", AssetURI.GetXmlBundlePath("http://cdn", 3));
        Assert.Equal("http://cdn/android/script.ab?version=4", AssetURI.GetScriptBundlePath("http://cdn", 4));

        // Target and Version are shared settings, so they are saved here and restored in finally,
        // even when an assertion fails.
        PlatformTarget target = Config.Target;
        string version = Config.Version;
        try
        {
            Config.Version = "2.1.0";
            Config.Target = PlatformTarget.AppStore;
            // The channel address is host, two platform folders, version and channel.xml, and the
            // argument passed never appears in it. AppStore gives iosappstore/dev, the 360 target
            // android/360 and None pc/temp. The backup address differs only in its host.
            Assert.Equal("http://serverlist.example/iosappstore/dev/2.1.0/channel.xml", AssetURI.GetChannelXmlPath("x"));
            Assert.Equal("http://serverlist-backup.example/iosappstore/dev/2.1.0/channel.xml", AssetURI.GetBackupChannelPath("x"));
            Config.Target = PlatformTarget.BelraVelQihoo360;
            Assert.Equal("http://serverlist.example/android/360/2.1.0/channel.xml", AssetURI.GetChannelXmlPath("x"));
            Assert.Equal("http://serverlist-backup.example/android/360/2.1.0/channel.xml", AssetURI.GetBackupChannelPath("x"));
            Config.Target = PlatformTarget.None;
            Assert.Equal("http://serverlist.example/pc/temp/2.1.0/channel.xml", AssetURI.GetChannelXmlPath("x"));
            Assert.Equal("http://serverlist-backup.example/pc/temp/2.1.0/channel.xml", AssetURI.GetBackupChannelPath("x"));
        }
        finally
        {
            Config.Target = target;
            Config.Version = version;
        }
    }
}
