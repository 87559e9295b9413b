/*
 * Runs HTTP GET and POST requests as coroutines and hands the outcome to callbacks. Each public
 * Begin method only starts a coroutine. The coroutine drops an empty URL without calling either
 * callback, passes the URL to GMUtil.CheckUrlIsHttps and sends with a timeout in seconds. It calls
 * failFunc unless the response code is 200 with no error; otherwise it calls successFunc with the
 * download handler. Lua callers pass tables of {key, value} pairs that become form fields through
 * LuaTableToForm, or request headers. SetNextWebUrls rotates the configured service URL.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;
using UnityEngine.Networking;

public class WebDataManager : Manager
{
	public override void StartUp(Action cb)    {
        base.StartUp(cb);
	}
    public override void ShutDown(Action cb)
    {
        base.ShutDown(cb);
	}

    #region Get 请求
    public void BeginRequestByGet(string webUrl, Action<DownloadHandler> successFunc, Action failFunc, int timeout = 10)
    {
        StartCoroutine(ReqWebDataByGet(webUrl, successFunc, failFunc, timeout));
    }

    IEnumerator ReqWebDataByGet(string webUrl, Action<DownloadHandler> successFunc, Action failFunc, int timeout)
    {
        if (string.IsNullOrEmpty(webUrl))
        {
            Debuger.LogError("ReqWebDataByGet failed: " + webUrl);
            yield break;
        }
        Debuger.Log("webUrl：" + webUrl);
       

       GMUtil.CheckUrlIsHttps(webUrl);

        // The using block disposes the request, along with its download handler, right after the
        // callback returns, so successFunc must read the body inside the call rather than keep the
        // handler.
        using (UnityWebRequest request = UnityWebRequest.Get(webUrl))
        {
            request.timeout = timeout;
            //开始发送
            yield return request.SendWebRequest();

            // Any code other than 200 counts as failure, even another 2xx such as 204, and so does
            // any error text.
            if (request.responseCode != 200 || !string.IsNullOrEmpty(request.error ) )
            {
                Debuger.LogError("ReqWebDataByGet failed: " + request.error + "  responseCode = " + request.responseCode);
                failFunc?.Invoke();
                yield break;
            }

            successFunc?.Invoke(request.downloadHandler);
        }
    }
    #endregion Get 请求 


    #region Post 请求
    public void BeginRequestByPost(string webUrl, WWWForm wwwForm, Action<DownloadHandler> successFunc, Action failFunc, int timeout = 10)
    {
        StartCoroutine(ReqWebDataByPost(webUrl, wwwForm, successFunc, failFunc, timeout));
    }

    /// <summary>
    /// dataTable is a 1-based Lua array of pairs, e.g. {{"uid", 42}} posts the field uid=42.
    /// </summary>
    public void BeginLuaRequestByPost(string webUrl, LuaTable dataTable, Action<DownloadHandler> successFunc, Action failFunc, int timeout = 10)
    {
        WWWForm wwwForm = LuaTableToForm(dataTable);

        StartCoroutine(ReqWebDataByPost(webUrl, wwwForm, successFunc, failFunc, timeout));
    }

    IEnumerator ReqWebDataByPost(string webUrl, WWWForm wwwForm, Action<DownloadHandler> successFunc, Action failFunc, int timeout)
    {
        if (string.IsNullOrEmpty(webUrl))
        {
            Debuger.LogError("ReqWebDataByPost failed: " + webUrl);
            yield break;
        }
        Debuger.Log("webUrl：" + webUrl);

        GMUtil.CheckUrlIsHttps(webUrl);

        using (UnityWebRequest request = UnityWebRequest.Post(webUrl, wwwForm))
        {
            request.timeout = timeout;
            //开始发送
            yield return request.SendWebRequest();

            if (request.responseCode != 200 || !string.IsNullOrEmpty(request.error))
            {
                Debuger.LogError("ReqWebDataByPost failed: " + request.error + "  responseCode = " + request.responseCode);
                failFunc?.Invoke();
                yield break;
            }

            successFunc?.Invoke(request.downloadHandler);
        }
    }

    public void BeginLuaRequestByPostWithHeader(string webUrl,LuaTable headerTable, LuaTable dataTable, Action<DownloadHandler> successFunc, Action failFunc, int timeout = 10)
    {
        WWWForm wwwForm = LuaTableToForm(dataTable);
        StartCoroutine(ReqWebDataByPostWithHeader(webUrl,headerTable, wwwForm, successFunc, failFunc, timeout));
    }
    IEnumerator ReqWebDataByPostWithHeader(string webUrl, LuaTable headerTable,WWWForm wwwForm, Action<DownloadHandler> successFunc, Action failFunc, int timeout)
    {
        if (string.IsNullOrEmpty(webUrl))
        {
            Debuger.LogError("ReqWebDataByPostWithHeader failed: " + webUrl);
            yield break;
        }
        Debuger.Log("webUrl：" + webUrl);

        GMUtil.CheckUrlIsHttps(webUrl);

        using (UnityWebRequest request = UnityWebRequest.Post(webUrl, wwwForm))
        {
            //SetRequestHeader
            if (headerTable != null)
            {
                // Headers come in the same pair format as form data and must be set before
                // SendWebRequest; each entry must be a table whose [1] and [2] are non-null, as
                // both are converted with ToString.
                for (int i = 1; i <= headerTable.Length; i++)
                {
                    LuaTable dataT = headerTable[i] as LuaTable;
                    string key = dataT[1].ToString();
                    string value = dataT[2].ToString();
                    request.SetRequestHeader(key, value);
                }
            }

            request.timeout = timeout;
            //开始发送
            yield return request.SendWebRequest();

            if (request.responseCode != 200 || !string.IsNullOrEmpty(request.error))
            {
                Debuger.LogError("ReqWebDataByPostWithHeader failed: " + request.error + "  responseCode = " + request.responseCode);
                failFunc?.Invoke();
                yield break;
            }

            successFunc?.Invoke(request.downloadHandler);
        }
    }



    /// <summary>
    /// Walks indices 1 to Length because Lua arrays are 1-based; each element is read as a {key,
    /// value} table and both sides are converted to strings, so numbers become their text. A null
    /// table is logged and gives a null form.
    /// </summary>
    WWWForm LuaTableToForm(LuaTable dataTable)
    {
        if (dataTable == null)
        {
            Debuger.LogError("dataTable null");
            return null;
        }
        WWWForm wwwForm = new WWWForm();
        for (int i = 1; i <= dataTable.Length; i++)
        {
            LuaTable dataT = dataTable[i] as LuaTable;

            string key = dataT[1].ToString();
            string value = dataT[2].ToString();

            wwwForm.AddField(key, value);
        }
        return wwwForm;
    }




    #endregion Post 请求


    /// <summary>
    /// Advances to the next URL in WebRequestList, wrapping to the start, and stores the index in
    /// PlayerPrefs so the choice survives restarts. With three URLs and a stored index of 2, the
    /// index becomes 3, wraps to 0, and WebRequestList[0] becomes WEB_SERVICE_URL; with no stored
    /// key it starts from 0 and picks entry 1.
    /// </summary>
    public void SetNextWebUrls()
    {
        int tCurrentIndex = PlayerPrefs.GetInt("Key_CurrentIndex_WEB_SERVICE_URL", 0);
        tCurrentIndex += 1;
        tCurrentIndex = tCurrentIndex >= LuaHelperUtil.GetConfigInfoManager().WebRequestList.Count ? 0 : tCurrentIndex;
        LuaHelperUtil.GetConfigInfoManager().WEB_SERVICE_URL = LuaHelperUtil.GetConfigInfoManager().WebRequestList[tCurrentIndex];
        PlayerPrefs.SetInt("Key_CurrentIndex_WEB_SERVICE_URL", tCurrentIndex);
    }




    #region Texture获取

    public void BeginRequestTexture(string webUrl,Action<DownloadHandlerTexture> successFunc, Action failFunc,  int timeout = 10)
    {
        StartCoroutine(ReqTextureByGet(webUrl, successFunc, failFunc, timeout));
    }
    IEnumerator ReqTextureByGet(string webUrl, Action<DownloadHandlerTexture> successFunc, Action failFunc, int timeout)
    {
        if (string.IsNullOrEmpty(webUrl))
        {
            Debuger.LogError("ReqTextureByGet failed: " + webUrl);
            yield break;
        }
        Debuger.Log("webUrl：" + webUrl);


        GMUtil.CheckUrlIsHttps(webUrl);

        using (UnityWebRequest request = UnityWebRequest.Get(webUrl))
        {

            // Replacing the default handler makes Unity decode the response body into a texture.
            DownloadHandlerTexture texDL = new DownloadHandlerTexture();
            request.downloadHandler = texDL;

            request.timeout = timeout;
            //开始发送
            yield return request.SendWebRequest();

            if (request.responseCode != 200 || !string.IsNullOrEmpty(request.error))
            {
                Debuger.LogError("ReqTextureByGet failed: " + request.error + "  responseCode = " + request.responseCode);
                failFunc?.Invoke();
                yield break;
            }

            // A texture that comes back null is reported through failFunc even after a 200
            // response.
            if (texDL.texture != null)
            {
                successFunc?.Invoke(texDL);
            }
            else
            {
                Debuger.LogError("ReqTextureByGet failed:  texture == null");
                failFunc?.Invoke();
            }
           
        }
            
    }

    /// <summary>
    /// Sends the texture as PNG in a multipart field named "file" beside the Lua pair fields,
    /// through the same POST coroutine; dataTable must be non-null because the form it produces is
    /// used directly.
    /// </summary>
    public void BeginUploadTexture(string webUrl, Texture2D tex,LuaTable dataTable, Action<DownloadHandler> successFunc, Action failFunc, int timeout = 10)
    {
        WWWForm wwwForm = LuaTableToForm(dataTable);

        byte[] pngBytes =  tex.EncodeToPNG();
        wwwForm.AddBinaryData("file", pngBytes);

        StartCoroutine(ReqWebDataByPost(webUrl, wwwForm, successFunc, failFunc, timeout));

    }
    #endregion Texture获取

}
