using System.Net;
using System.Text.RegularExpressions;
using UnityEngine;

public static class AutoReport {
	// The bug tracker's host; the environment variable AUTOREPORT_HOST (or this field) points it elsewhere.
	public static string host = System.Environment.GetEnvironmentVariable("AUTOREPORT_HOST") ?? "203.0.113.1";
	
	public static void SubmitBug(string errorDescription) {
		SubmitBug(errorDescription, string.Empty);
	}
	
	/// <summary>
	/// Sends only outside the editor. DownloadData blocks until the server answers, discards the
	/// reply, and lets a failed request's WebException reach the caller.
	/// </summary>
	public static void SubmitBug(string errorDescription, string extraInfo) {
		if(!Application.isEditor) {
			WebClient wc=new WebClient();
			wc.QueryString.Add("Description", errorDescription);
			// Extra is added only when extraInfo is non-empty, so the one-argument overload sends
			// no Extra parameter.
			if(extraInfo!=string.Empty) {
				wc.QueryString.Add("Extra", extraInfo);
			}
			wc.QueryString.Add("ScoutUserName", "Scout");
			wc.QueryString.Add("ScoutProject", "AutoReports");
			wc.QueryString.Add("ScoutArea", "Misc");
			wc.QueryString.Add("ForceNewBug", "0");
			wc.DownloadData("http://" + host + "/fogbugz/scoutSubmit.asp");
		}
	}
	
	/// <summary>
	/// Matching ignores case, so "&lt;success&gt;ok&lt;/success&gt;" gives "ok". Without
	/// Singleline, ".*" stops at a line break, so a message spanning lines falls through to the
	/// next pattern.
	/// </summary>
	private static string ParseResult(string result) {
		Match m;
		// Try <Success>message</Success> first
		m=Regex.Match(result, "<Success>(?<message>.*)</Success>", RegexOptions.IgnoreCase);
		if(m.Success) {
			return m.Groups["message"].Value;
		}
		// Then check for an error
		m=Regex.Match(result, "<Error>(?<message>.*)</Error>", RegexOptions.IgnoreCase);
		if(m.Success) {
			return m.Groups["message"].Value;
		}
		// Otherwise something unknown has happened
		return "Unknown page format";
	}
}
