/*
 * Sends a JSON body as a POST through UnityWebRequest and reports the outcome through a callback.
 * The public method starts a coroutine, which waits frame by frame until the request is done. It
 * then either parses the body into ServerResponse or reports a failure. The connectivity flag is
 * set from outside and only read back; the request never consults it.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Posts JSON to the game's backend and hands back its parsed answer.
/// </summary>
public class ClientManager : MonoBehaviour
{
    /// <summary>
    /// JsonUtility maps fields to JSON keys by name, so renaming a field changes the payload.
    /// </summary>
    [Serializable]
    public class FetchAdCampaigns
    {
        public string user_id;
        public string platform;
    }

    [Serializable]
    public class ServerResponse
    {
        public string response_code;
        public string message;
        public string result;
    }

    /// <summary>
    /// Starts as connected until SetInternetStatus says otherwise.
    /// </summary>
    private bool _isInternetConnected = true;

    public void SetInternetStatus(bool connected)
    {
        _isInternetConnected = connected;
    }

    public bool IsInternetConnected()
    {
        return _isInternetConnected;
    }

    /// <summary>
    /// Calls back with the parsed response and false, or with null and true when the request fails.
    /// </summary>
    public void PostFetchAdCampaignsData(string json, string url, Action<ServerResponse, bool> callback)
    {
        // The coroutine runs on this component, so deactivating or destroying its GameObject stops
        // it and the callback never comes.
        StartCoroutine(Post(json, url, callback));
    }

    IEnumerator Post(string json, string url, Action<ServerResponse, bool> callback)
    {
        UnityWebRequest request = new UnityWebRequest(url, "POST");
        request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(json));
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");

        UnityWebRequestAsyncOperation operation = request.SendWebRequest();
        while (!operation.isDone)
        {
            // Yielding null resumes once per frame until the request completes.
            yield return null;
        }

        // Any result other than Success, such as a connection or protocol error, calls back with
        // null and true.
        if (request.result != UnityWebRequest.Result.Success)
        {
            Debug.Log("request failed: " + request.error);
            callback(null, true);
        }
        else
        {
            // Only a successful request parses the body.
            callback(JsonUtility.FromJson<ServerResponse>(request.downloadHandler.text), false);
        }
    }
}
