/*
 * Base class for components that fetch JSON over HTTP and report the outcome through the
 * subclass's finishLoad. With no network, loadData reports failure code "2" at once; otherwise it
 * starts the request and a five-second timeout together. The request coroutine reports "0" on an
 * HTTP error, "-1" if the body cannot be parsed, and otherwise the reply's own code with the raw
 * content. The timeout reports "1" if no result has arrived by then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class NetBase : MonoBehaviour
{
    protected System.Action onLoadFinished;
    WWW request;
    protected const int SUCCESS = 1;
    protected const int FAILED = 0;
    bool hasResult;

    protected void loadData(string url)
    {
        if (NetManager.isNetWorkAvailable())
        {//有网络
            StartCoroutine(doRequest(url));
            StartCoroutine(checkTimeOut());
        }
        else
        {//无网络            
            finishLoad(FAILED, "2", string.Empty);
        }
    }

    IEnumerator doRequest(string url)
    {
        request = new WWW(url);
        yield return request;
        // This is set before the reply is handled, so the timeout coroutine does not report a
        // second outcome.
        hasResult = true;
        if (request != null)
        {
            if (request.error != null)
            {//http请求有错误
                Debug.LogWarning("get net data error:" + request.error);
                finishLoad(FAILED, "0", string.Empty);
            }
            else
            {
                try
                {
                    string content = request.text;
                    NetInfo info = JsonUtility.FromJson<NetInfo>(content);
                    finishLoad(SUCCESS, info.code, content);
                }
                catch (System.Exception)
                {
                    //解析有错误
                    finishLoad(FAILED, "-1", string.Empty);
                }
            }
            request = null;
        }        
    }

    IEnumerator checkTimeOut()
    {
        yield return new WaitForSeconds(5);
        if (request != null && !hasResult)
        {
            // Clearing request makes doRequest skip its handling if the reply arrives later, so
            // only one outcome is reported.
            request = null;
            finishLoad(FAILED, "1", string.Empty);
        }
    }

    abstract protected void finishLoad(int result, string errorCode, string content = "");
}
