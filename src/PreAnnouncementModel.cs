/*
 * Fetches login notices over HTTP and turns each reply into a keyed ASObject for the popup
 * controller. OnPreAnnouncement and OnFront POST the same app, version, platform and channel
 * parameters to two different endpoints. Their callbacks split the '*'-separated reply into 14
 * named string fields, pad missing ones with empty strings, and notify "Open_pre_announcement" or
 * "Open_frontt". Only the regular-notice callback also starts channel self-update when an update
 * is flagged. The public type field tells the controller which request to start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PreAnnouncementModel : Model
{
    /// <summary>
    /// Read by the controller in Start; its OnFront sets it to 1 when the server is not stopped.
    /// </summary>
    public int type = 0; //0弹前置公告，1弹常规公告

    private void RequestCallback(object arg)
    {
        string result = arg.ToString();
        // A reply of exactly "error" is dropped with no notification, so the popup stays hidden.
        if (result != "error")
        {
            Logger.Log("检查更新返回:" + result);
            // Fields are positional. The reply "1*0*x" gives stop_server "1", is_update_flag "0",
            // is_update_url "x", and the other 11 keys get empty strings. Values past the 14th are
            // ignored.
            string[] values = result.Split('*');
            string[] keys = new string[14]{
				"stop_server",
				"is_update_flag",
				"is_update_url",
				"is_force_update_flag",
				"cur_version_id",
				"abstract",
				"area",
				"time_str",
				"content",
				"reward_str",
				"channel_id",
				"is_update_sdk",
				"real_download_url",
                "is_show_close"                
		    };
            ASObject data = new ASObject();
            for (int i = 0; i < keys.Length; i++)
            {
                if (values.Length > i)
                {
                    data[keys[i]] = values[i];
                }
                else
                {
                    data[keys[i]] = string.Empty;
                }
            }
            // Observers are notified before the self-update call, so the popup is filled first.
            NotifyAnObserver("Open_pre_announcement", data);
            if ((string)data["is_update_flag"] == "1")
            {
                // The two fields are only checked for being non-empty; AppUpdate still needs both
                // to parse as integers.
                if ((string)data["is_force_update_flag"] != string.Empty && (string)data["is_update_sdk"] != string.Empty)
                {
                    //渠道自更新
                    AppUpdate(data);
                }
            }
        }
    }

    /// <summary>
    /// 安卓渠道自更新
    /// </summary>
    /// <param name="data"></param>
    public void AppUpdate(ASObject data)
    {
        // Parses is_force_update_flag and is_update_sdk as integers and passes them, with the
        // version and both URLs, to the platform layer.
        PlatformManager.GetInstance().AppUpdate(int.Parse((string)data["is_force_update_flag"]), (string)data["cur_version_id"], (string)data["is_update_url"], int.Parse((string)data["is_update_sdk"]), (string)data["real_download_url"]);
    }

    public void OnPreAnnouncement()
    {
        string url = "http://" + Config.Host + "/api/loginmsg/getLoginMessage.php";
        IDictionary<string, string> paramTable = new Dictionary<string, string>();
        paramTable.Add("appid", Config.AppID);
        paramTable.Add("versionid", Config.Version);
        paramTable.Add("platform_id", Config.Platform);
        paramTable.Add("channel_id", Config.Channel);
        Logger.Log("检查更新: " + url + "\n" + Config.AppID + "," + Config.Version + "," + Config.Platform + "," + Config.Channel);
        // The reply is delivered to RequestCallback, which parses it and notifies the controller.
        HttpHelper.CreatePostHttpResponse(url, paramTable, new EventHandler(RequestCallback), 10000);
    }

    private void FrontRequestCallback(object arg)
    {
        string result = arg.ToString();
        if (result != "error")
        {
            Logger.Log("检查前置公告返回:" + result);
            // Same positional parsing and key order as RequestCallback; the two lists and the
            // controller's field names must stay in sync.
            string[] values = result.Split('*');
            string[] keys = new string[14]{
				"stop_server",
				"is_update_flag",
				"is_update_url",
				"is_force_update_flag",
				"cur_version_id",
				"abstract",
				"area",
				"time_str",
				"content",
				"reward_str",
				"channel_id",
				"is_update_sdk",
				"real_download_url",
                "is_show_close"                
		    };
            ASObject data = new ASObject();
             for (int i = 0; i < keys.Length; i++)
            {
                if (values.Length > i)
                {
                    data[keys[i]] = values[i];
                }
                else
                {
                    data[keys[i]] = string.Empty;
                }
            }
            // Unlike the regular notice, this reply never starts self-update by itself.
            NotifyAnObserver("Open_frontt", data);
        }
    }

    public void OnFront()
    {
        string url = "http://" + Config.Host + "/api/loginmsg/getFrontMessage.php";
        IDictionary<string, string> paramTable = new Dictionary<string, string>();
        paramTable.Add("appid", Config.AppID);
        paramTable.Add("versionid", Config.Version);
        paramTable.Add("platform_id", Config.Platform);
        paramTable.Add("channel_id", Config.Channel);
        Logger.Log("检查更新: " + url + "\n" + Config.AppID + "," + Config.Version + "," + Config.Platform + "," + Config.Channel);
        HttpHelper.CreatePostHttpResponse(url, paramTable, new EventHandler(FrontRequestCallback), 10000);
    }
}
