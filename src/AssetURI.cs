/*
 * Builds relative resource paths and remote URLs as strings from fixed folder prefixes, so callers
 * never write the folder layout themselves. The category helpers pass a fixed folder name to
 * GetSpritePath or GetAnimationPath, which join it with a root folder and the asset name. The two
 * channel methods pick a server-list URL from the static Config.Target and Config.Version, one for
 * a primary host and one for a backup host. The class holds no state of its own, so its methods
 * can be called in any order, and the URL results change only when Config changes.
 */
using System;

public static class AssetURI
{
	/// <summary>
	/// Joins the root, the category and the name with slashes and no extension, so ("Hero",
	/// "Knight") gives "Sprite/Hero/Knight". String concatenation turns a null argument into an
	/// empty segment, so a null type gives "Sprite//Knight" and no exception is thrown.
	/// </summary>
	public static string GetSpritePath (string type, string name)
	{
		return "Sprite/" + type + "/" + name;
	}

	/// <summary>
	/// Each category helper below fixes only the middle folder. The folder name need not match the
	/// method name: battle scenes come from "Battleground" and treasure bodies from "Treasure".
	/// </summary>
	public static string GetBattleScenePath (string name)
	{
		return GetSpritePath ("Battleground", name);
	}

	public static string GetCardFramePath (string name)
	{
		return GetSpritePath ("CardFrame", name);
	}

	public static string GetEquipPath (string name)
	{
		return GetSpritePath ("Equip", name);
	}

	public static string GetTreasureBodyPath (string name)
	{
		return GetSpritePath ("Treasure", name);
	}

	public static string GetHeroPath (string name)
	{
		return GetSpritePath ("Hero", name);
	}

    public static string GetTacticsPath(string name)
    {
        return GetSpritePath("Tactics", name);
    }

	public static string GetDungeonMapPath (string name)
	{
		return GetSpritePath ("DungeonMap", name);
	}

	public static string GetTowerPath (string name)
	{
		return GetSpritePath ("Tower", name);
	}

	/// <summary>
	/// Uses the same three-part layout as sprites but under the "Audio" root. Callers choose the
	/// type folder themselves because no category helpers are defined for audio.
	/// </summary>
	public static string GetAudioPath (string type, string name)
	{
		return "Audio/" + type + "/" + name;
	}
	
	/// <summary>
	/// Animation root shared by the action, effect and UI helpers below. For example,
	/// GetEffectPath("Fire") gives "Animations/Effect/Fire".
	/// </summary>
	public static string GetAnimationPath (string type, string name)
	{
		return "Animations/" + type + "/" + name;
	}

    public static string GetActionPath(string name)
    {
        return GetAnimationPath("Action", name);
    }

	public static string GetEffectPath (string name)
	{
		return GetAnimationPath ("Effect", name);
	}

	public static string GetUIEffectsPath (string name)
	{
		return GetAnimationPath ("UI", name);
	}

	/// <summary>
	/// Repeats the module name as the folder and as the file prefix, so "Shop" gives
	/// "Modules/Shop/ShopModule". Changing this pattern moves every module looked up by this
	/// overload.
	/// </summary>
	public static string GetModulePath (string name)
	{
		return "Modules/" + name + "/" + name + "Module";
	}
	
	/// <summary>
	/// Takes the file name as given and adds no "Module" suffix, so ("Shop", "ShopItem") gives
	/// "Modules/Shop/ShopItem".
	/// </summary>
	public static string GetModulePath (string module, string name)
	{
		return "Modules/" + module + "/" + name;
	}

    /// <summary>
    /// Compares Config.Target with one platform value after another and returns the first match, so
    /// the order of the checks matters only if two branches test the same value. Each URL puts
    /// Config.Version between the platform folder and "channel.xml", so a version of "1.2" gives
    /// ".../1.2/channel.xml". A new platform target needs a branch here and a matching one in
    /// GetBackupChannelPath, or it will fall through to the default URL.
    /// </summary>
    public static string GetChannelXmlPath(string name)
    {
        if (Config.Target == PlatformTarget.AppStore)
        {
            return "http://serverlist.example/iosappstore/dev/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVel)
        {
            return "http://serverlist.example/android/belravel/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.Tencent)
        {
            return "http://serverlist.example/android/tencent/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelMi)
        {
            return "http://serverlist.example/android/mi/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelQihoo360)
        {
            return "http://serverlist.example/android/360/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelUC)
        {
            return "http://serverlist.example/android/uc/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelBaidu)
        {
            return "http://serverlist.example/android/baidu/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelOppo)
        {
            return "http://serverlist.example/android/oppo/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelWanDouJia)
        {
            return "http://serverlist.example/android/wdj/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelLenovo)
        {
            return "http://serverlist.example/android/lenovo/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelAnzhi)
        {
            return "http://serverlist.example/android/anzhi/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelMuZhiWan)
        {
            return "http://serverlist.example/android/muzhiwan/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelDownjoy)
        {
            return "http://serverlist.example/android/downjoy/" + Config.Version + "/channel.xml";
        }

        // The branches from here to the default use the "iosyue" folder, while the earlier
        // branches use "android", apart from the first, which uses "iosappstore".
        if (Config.Target == PlatformTarget.ITools)
        {
            return "http://serverlist.example/iosyue/itools/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.PP)
        {
            return "http://serverlist.example/iosyue/pp/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.XY)
        {
            return "http://serverlist.example/iosyue/xy/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.KY)
        {
            return "http://serverlist.example/iosyue/ky/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.I4)
        {
            return "http://serverlist.example/iosyue/i4/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.DownjoyIos)
        {
            return "http://serverlist.example/iosyue/downjoyIos/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.Baidu91)
        {
            return "http://serverlist.example/iosyue/baidu91/" + Config.Version + "/channel.xml";
        }

        // Fallback for any target without a branch above. It reads the "pc/temp" folder on the
        // primary host.
        return "http://serverlist.example/pc/temp/" + Config.Version + "/channel.xml";
    }

    /// <summary>
    /// Has the same branches and path segments as GetChannelXmlPath, but on the backup host. If the
    /// two lists drift apart, a target can resolve to a channel file on one host and fall back to
    /// "pc/temp" on the other.
    /// </summary>
    public static string GetBackupChannelPath(string name)
    {
        if (Config.Target == PlatformTarget.AppStore)
        {
            return "http://serverlist-backup.example/iosappstore/dev/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVel)
        {
            return "http://serverlist-backup.example/android/belravel/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.Tencent)
        {
            return "http://serverlist-backup.example/android/tencent/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelMi)
        {
            return "http://serverlist-backup.example/android/mi/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelQihoo360)
        {
            return "http://serverlist-backup.example/android/360/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelUC)
        {
            return "http://serverlist-backup.example/android/uc/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelBaidu)
        {
            return "http://serverlist-backup.example/android/baidu/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelOppo)
        {
            return "http://serverlist-backup.example/android/oppo/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelWanDouJia)
        {
            return "http://serverlist-backup.example/android/wdj/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelLenovo)
        {
            return "http://serverlist-backup.example/android/lenovo/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelAnzhi)
        {
            return "http://serverlist-backup.example/android/anzhi/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelMuZhiWan)
        {
            return "http://serverlist-backup.example/android/muzhiwan/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.BelraVelDownjoy)
        {
            return "http://serverlist-backup.example/android/downjoy/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.ITools)
        {
            return "http://serverlist-backup.example/iosyue/itools/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.PP)
        {
            return "http://serverlist-backup.example/iosyue/pp/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.XY)
        {
            return "http://serverlist-backup.example/iosyue/xy/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.KY)
        {
            return "http://serverlist-backup.example/iosyue/ky/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.I4)
        {
            return "http://serverlist-backup.example/iosyue/i4/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.DownjoyIos)
        {
            return "http://serverlist-backup.example/iosyue/downjoyIos/" + Config.Version + "/channel.xml";
        }

        if (Config.Target == PlatformTarget.Baidu91)
        {
            return "http://serverlist-backup.example/iosyue/baidu91/" + Config.Version + "/channel.xml";
        }

        // Backup-host fallback for targets without a branch, matching the primary fallback.
        return "http://serverlist-backup.example/pc/temp/" + Config.Version + "/channel.xml";
    }

	public static string GetXmlBundlePath(string prefix, int version)
	{
		return prefix + "/android/zip.ab?version=" + version;	
	}

	/// <summary>
	/// Same layout as GetXmlBundlePath, but for the "script.ab" bundle. Both bundles take the
	/// version as a separate argument, so one can be fetched at a different version from the other.
	/// </summary>
	public static string GetScriptBundlePath(string prefix, int version)
	{
		return prefix + "/android/script.ab?version=" + version;
	}
}
