using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using UnityEngine;

/// <summary>
/// Form posts to the web hosts. The answer comes back on the player loop: the callback gets the response
/// text, or "error" when the request failed, timed out or the host answered with an error status.
/// </summary>
public static class HttpHelper
{
    private static readonly HttpClient mClient = new HttpClient();
    private static readonly ConcurrentQueue<KeyValuePair<EventHandler, string>> mAnswers = new ConcurrentQueue<KeyValuePair<EventHandler, string>>();
    private static GameObject mPump;

    /// <summary>
    /// Posts the parameters form-encoded to url; timeout is in milliseconds.
    /// </summary>
    public static void CreatePostHttpResponse(string url, IDictionary<string, string> parameters, EventHandler callback, int timeout)
    {
        if (mPump == null)
        {
            mPump = new GameObject("HttpHelper");
            UnityEngine.Object.DontDestroyOnLoad(mPump);
            mPump.AddComponent<Pump>();
        }
        Post(url.Trim(), parameters, callback, timeout);
    }

    private static async void Post(string url, IDictionary<string, string> parameters, EventHandler callback, int timeout)
    {
        string answer;
        try
        {
            using (CancellationTokenSource cancel = new CancellationTokenSource(timeout))
            using (FormUrlEncodedContent content = new FormUrlEncodedContent(parameters))
            using (HttpResponseMessage response = await mClient.PostAsync(url, content, cancel.Token))
            {
                answer = response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync(cancel.Token) : "error";
            }
        }
        catch (Exception e)
        {
            Debug.Log("HttpHelper: " + url + " failed: " + e.Message);
            answer = "error";
        }
        mAnswers.Enqueue(new KeyValuePair<EventHandler, string>(callback, answer));
    }

    /// <summary>
    /// The hidden object whose Update hands the answers to their callbacks.
    /// </summary>
    private class Pump : MonoBehaviour
    {
        private void Update()
        {
            KeyValuePair<EventHandler, string> answer;
            while (mAnswers.TryDequeue(out answer))
            {
                if (answer.Key != null)
                {
                    answer.Key(answer.Value);
                }
            }
        }
    }
}
