/*
 * Returns an ID kept in a file named uiid under the private path. When the read leaves no text, a
 * new GUID is made and saved there. Get and GetMyUIID give the same value.
 */
using System;
using System.IO;
using Network;

/// <summary>
/// 端末を識別する ID。初回に作り、端末内のファイルに残す
/// </summary>
public static class UiidUtility
{
    private const string FILE_NAME = "uiid";

    /// <summary>サーバへ送る端末 ID</summary>
    public static string Get()
    {
        return GetMyUIID();
    }

    /// <summary>この端末の ID。無ければ作って保存する</summary>
    public static string GetMyUIID()
    {
        string uiid = null;
        Utility.EasyLoad(Utility.GetPrivatePath(), FILE_NAME, true, delegate(Stream stream)
        {
            uiid = new StreamReader(stream).ReadToEnd().Trim();
            return uiid.Length > 0;
        });
        // This covers a file that was never read, where uiid stays null, and one holding only
        // whitespace, which trims to "".
        if (string.IsNullOrEmpty(uiid))
        {
            uiid = Guid.NewGuid().ToString();
            Utility.EasySave(Utility.GetPrivatePath(), FILE_NAME, true, delegate(Stream stream)
            {
                var writer = new StreamWriter(stream);
                writer.Write(uiid);
                writer.Flush();
                return true;
            });
        }
        return uiid;
    }
}
