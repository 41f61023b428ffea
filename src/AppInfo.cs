/*
 * Reads app settings out of an untyped object and exposes them as read-only properties. The object
 * is only used if it is an IDictionary; otherwise every property keeps its default (null strings,
 * false bools). Required keys are read and cast with no presence check, and two optional keys fall
 * back to defaults.
 */
using System;
using System.Collections;

public class AppInfo
{
    public string RevisionNumber { get; private set; }
    public string UrlApiServer { get; private set; }
    public string UrlAssetBundleServer { get; private set; }
    public string UrlWebServer { get; private set; }
    public string UrlMispServer { get; private set; }
    public string UrlStore { get; private set; }
    public string UrlFox { get; private set; }
    public bool FullFunctionEnabled { get; private set; }
    public bool CheckRoot { get; private set; }
    public bool CheckCheatCSV { get; private set; }
    public bool EnableTOSPopup { get; private set; }

    public AppInfo(object obj)
    {
        var dictionary = obj as IDictionary;
        if (dictionary != null)
        {
            RevisionNumber = (string)dictionary["REVISION_NUMBER"];
            UrlApiServer = (string)dictionary["API_SERVER_URL"];
            UrlAssetBundleServer = (string)dictionary["ASSET_BUNDLE_SERVER_URL"];
            UrlWebServer = (string)dictionary["WEB_SERVER_URL"];
            UrlMispServer = (string)dictionary["MISP_SERVER_URL"];
            UrlStore = (string)dictionary["STORE_URL"];
            UrlFox = (string)dictionary["FOX_URL"];
            // These casts assume the value is already a boxed bool; no string or number conversion
            // is attempted.
            FullFunctionEnabled = (bool)dictionary["FULL_FUNCTION_ENABLED"];
            CheckRoot = (bool)dictionary["CHECK_ROOT"];
            // 新キーだけ判定
            CheckCheatCSV = dictionary.Contains("CHECK_CHEAT_CSV") ? (bool)dictionary["CHECK_CHEAT_CSV"] : true;
            // When the key is absent the TOS popup stays off, while CheckCheatCSV above defaults
            // to on.
            EnableTOSPopup = dictionary.Contains("ENABLE_TOS_POPUP") ? (bool)dictionary["ENABLE_TOS_POPUP"] : false;
        }
    }
}
