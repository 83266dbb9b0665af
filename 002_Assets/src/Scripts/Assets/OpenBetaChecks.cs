/*
 * On Start, web-player builds match the page address against an allowed-host pattern and open
 * another page if it fails. The current UTC time is then compared with a fixed cutoff: before it,
 * the next scene loads; after it, expired is set so OnGUI shows a centred notice.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class OpenBetaChecks : MonoBehaviour
{
    protected bool expired;

    /// <summary>
    /// Accepts http or https addresses whose host ends in one of the listed names and that have a
    /// slash after the host.
    /// </summary>
    protected string domainPattern =
        "^https?://[^/]*\\.?(site-one\\.example|site-two\\.example|site-three\\.example)/.*$";

    private void Start()
    {
        if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
        {
            // web deployment
            Regex regex = new Regex(domainPattern, RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
            Match match = regex.Match(Application.absoluteURL);
            if (!match.Success)
            {
                // not an approved server
                Application.OpenURL("http://school.site-one.example");
            }
        }


        DateTime now = DateTime.Now.ToUniversalTime();
        DateTime timeLimit = new DateTime(2014, 9, 6);

        if (DateTime.Compare(now, timeLimit) > 0)
        {           
			expired = true;
        }
        else
        {
            Application.LoadLevel(Application.loadedLevel + 1);
        }
    }

    /// <summary>
    /// Draws only once expired is set; flexible spaces on both axes centre the label.
    /// </summary>
    private void OnGUI()
    {
        if (!expired)
            return;

        GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label("This build is no longer valid");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
        GUILayout.EndArea();
    }
}
