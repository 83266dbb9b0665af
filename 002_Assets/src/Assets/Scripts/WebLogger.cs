/*
 * Sends named log entries tagged with a session ID to a web endpoint as form posts, or prints them
 * to the console in the editor. The static Log overloads funnel into the four-argument one,
 * filling in appendData as false and a SessionID kept in InfoController. The SessionID is created
 * the first time it is needed. On web player platforms, a lazily created instance that persists
 * across scene loads runs the Store coroutine; on other platforms, nothing is sent.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class WebLogger : MonoBehaviour
{
    public string url = "http://www.gamelogs.example/utils/store.php";
	
 	static WebLogger instance = null;
	static public WebLogger get
	{
 		get
 		{
 			if(instance == null)
 			{
 				// Made from a Resources prefab on first use and kept across scene loads.
 				instance = Instantiate(Resources.Load("Standard/Instantiated/WebLogger",typeof(WebLogger))) as WebLogger;
 				instance.Init();
                DontDestroyOnLoad(instance);
 			}
 			return instance;
 		}
 	}
	
	void Init ()
	{	
	}
	
	static public void Log (string name, object data)
	{
		Log(name,data,false);
	}
	
	static public void Log (string name, object data, string sessionID)
	{
		Log(name,data,sessionID,false);
	}
	
	static public void Log (string name, object data, bool appendData)
	{
		if(!InfoController.get.HasVariable("SessionID"))
		{
			// A random short string becomes the session ID and is reused by every later call.
			InfoController.get.SetVariable("SessionID", Path.GetRandomFileName());
		}
		
		string sessionID = InfoController.get.GetVariable<string>("SessionID");
		
		Log(name,data,sessionID,appendData);
	}
	
	// WebLogger isn't moved between scenes anymore... static prevent race condition
	static public void Log (string name, object data, string sessionID, bool appendData)
	{
		// Web players post the entry; editors only print it; any other platform drops it.
		if(Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
		{
			get.StartCoroutine(get.Store(name, data, sessionID, appendData));
        }
		else if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
			Debug.Log(string.Format("Name: [{0}]\tSessionID: [{2}]\tAppendDate: [{3}]\ndata: {1}\n",name,data == null ? string.Empty : data.ToString(),sessionID,appendData));
	}
    
	IEnumerator Store (string name, object data, string sessionID, bool appendData)
	{
		string type = GetDataType(data);
		WWWForm form = new WWWForm();
		form.AddField("sessionid",sessionID);
		form.AddField("name",name);
		form.AddField("type",type);
		form.AddField("data",data == null ? string.Empty : data.ToString());
		// The append field is sent only when appendData is true.
		if(appendData) form.AddField("append","true");

		WWW www = new WWW(url, form);
		
		if(www != null)
        {
            // Waits until the request finishes, so the error check below sees its result.
            yield return www;
		}
        else
        {
			Debug.LogWarning(string.Format("WWW was null"));
        }
			
		if(www != null && www.error != null)
        {
			Debug.LogWarning(string.Format("WWW returned an error: {0}",www.error));
        }
	}
    
	string GetDataType (object data)
	{
		if(data != null)
		{
			// Ints and floats are both sent as "float"; null and unsupported types are sent as
			// "string", and unsupported types are also logged.
			switch(data.GetType().ToString())
			{
				case "System.String": return "string";
				case "System.Single":
				case "System.Int32":
					return "float";
				case "System.Boolean":
					return "bool";
				default:
					Debug.Log(string.Format("Data type ({0}) not supported",data.GetType().ToString()));
					return "string";
			}
		}
		return "string";
	}
}
