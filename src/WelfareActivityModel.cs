/*
 * Fetches and caches welfare activity text by activity id over socket message 24/17. DoInitialize
 * notifies INIT_SUCCEED at once with the cached value when the id is known, and otherwise sends a
 * request carrying active_id. The callback builds a WelfareActivityValue from time_str, aname and
 * desc, caches it under the requested id and notifies the same event. GetActivityData only reads
 * the cache and returns null for unknown ids.
 */
using System.Collections.Generic;
using GameFramework;

public class WelfareActivityModel : Model
{
    private Dictionary<int, WelfareActivityValue> mMap;

    private SocketManager mSocketManager;

    public WelfareActivityModel()
    {
        mMap = new Dictionary<int, WelfareActivityValue>();
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(24, 17, InitCallback, true);
    }

    void InitCallback(ASObject response, ASObject request)
    {
        // A failed result neither caches nor notifies, so a later DoInitialize for the same id
        // sends another request.
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // The id comes from the request sent with this message, so the cache key matches what
            // DoInitialize sent.
            int id = (int)request["active_id"];
            WelfareActivityValue value = new WelfareActivityValue();
            value.time = (string)response["time_str"];
            value.title = (string)response["aname"];
            value.description = (string)response["desc"];
            // A second reply for an id already cached (two requests sent before the first reply)
            // replaces the cached text.
            mMap[id] = value;
            NotifyAnObserver(WelfareActivityEventType.INIT_SUCCEED, value);
        }
    }

    public WelfareActivityValue GetActivityData(int id)
    {
        if (mMap.ContainsKey(id))
        {
            return mMap[id];
        }
        return null;
    }

    public void DoInitialize(int id)
    {
        if (mMap.ContainsKey(id))
        {
            NotifyAnObserver(WelfareActivityEventType.INIT_SUCCEED, mMap[id]);
        }
        else
        {
            ASObject request = new ASObject();
            request["active_id"] = id;
            mSocketManager.PushMessage(24, 17, request);
        }
    }
}
