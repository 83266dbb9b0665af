/*
 * Persistent singleton that posts forms to `url`. The first instance survives scene loads and
 * later duplicates destroy themselves. Each `SendForm` coroutine waits a frame at a time until the
 * request finishes, then parses the JSON body into a `Response`. The callback always receives a
 * response. On a connection error it gets status false and the error text. On an empty body it
 * gets a default response with no data. The second overload also sends a cookie header built as
 * key=id.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;

public class ExternalController : MonoBehaviour {
	protected static ExternalController instance = null;
	public static bool exist{ get{ return instance != null; } }
	
	void Awake() {
		if(instance != null && instance != this) {
			Destroy(gameObject);
			// Disabled at once because `Destroy` only takes effect at the end of the frame.
			enabled = false;
		} else {
			instance = this;
			// Keeps this object alive across scene loads so the singleton persists.
			DontDestroyOnLoad(instance);
			instance.Init();
		}
	}
	
	protected virtual void Init() {
	}
	
	public string url = "http://api.service.example/api";

	public class Response<TData> {
		public bool status;
		public string message = string.Empty;
		public TData[] data = new TData[0];

	}
	
	protected IEnumerator SendForm <TData>(WWWForm form, ResponseCallback<TData> callback) {
		WWW www = new WWW(url, form);
		
		// Yielding 0 resumes the coroutine on the next frame.
		while(www != null && !www.isDone)
		{
			yield return 0;
		}
		
		Response<TData> response;
		
		if(www.error == null)
		{
			if(!string.IsNullOrEmpty(www.text))
			{
				// The body must match `Response` shape: status, message and a data array of
				// `TData`.
				response = JsonReader.Deserialize<Response<TData>>(www.text);
				Debug.Log(string.Format("Status: {0}, Message: {1}", response.status, response.message));
			}
			else
			{
				Debug.LogError(string.Format("WWW text was empty"));
				response = new Response<TData>();
			}
		} else {
			Debug.LogWarning("ConnectionError: " + www.error);
			response = new Response<TData>();
			response.status = false;
			response.message = www.error;
		}
		// Disposed before the callback, so the callback must not use the request object.
		www.Dispose();
		
		callback(response);
	}


	protected IEnumerator SendForm <TData>(string key, string id, WWWForm form, ResponseCallback<TData> callback) {

		Hashtable headers = form.headers;
		// Adds the cookie to the form's own headers, which keeps its content type.
		headers.Add( "Cookie", key + "=" + id );
		byte[] rawData = form.data;
		
		WWW www = new WWW(url, rawData, headers);
		
		while(www != null && !www.isDone) {
			yield return 0;
		}
		
		Response<TData> response;
		
		if(www.error == null)
		{
			if(!string.IsNullOrEmpty(www.text))
			{
				response = JsonReader.Deserialize<Response<TData>>(www.text);
				Debug.Log(string.Format("Status: {0}, Message: {1}", response.status, response.message));
			}
			else
			{
				Debug.LogError(string.Format("WWW text was empty"));
				response = new Response<TData>();
			}
		} else {
			Debug.LogWarning("ConnectionError: " + www.error);
			response = new Response<TData>();
			response.status = false;
			response.message = www.error;
		}
		www.Dispose();
		
		callback(response);
	} 
}
