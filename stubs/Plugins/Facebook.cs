// Stands in for the Facebook sign-in plug-in (FacebookAndroid, Facebook): no service; the account comes from
// the FACEBOOK_STANDIN_USER setting ("id,name,username"), answers arrive through FacebookManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FacebookAndroid
{
    internal static string[] account;

    /// <summary>
    /// This stub only logs the app id and sets nothing up, unlike the plug-in, which initializes
    /// the Facebook SDK.
    /// </summary>
    public static void init(string appId)
    {
        Debug.Log("Facebook init " + appId);
    }

    public static bool isSessionValid()
    {
        return account != null;
    }

    public static void extendAccessToken()
    {
        Debug.Log("Facebook extend access token");
    }

    public static void loginWithRequestedPermissions(string[] permissions)
    {
        Debug.Log("Facebook login with permissions " + string.Join(",", permissions));
        string user = Environment.GetEnvironmentVariable("FACEBOOK_STANDIN_USER");
        string[] fields = user == null ? null : user.Split(',');
        if (fields == null || fields.Length != 3 || fields.Any(string.IsNullOrEmpty))
            FacebookManager.Post(() => FacebookManager.RaiseLoginFailed("no account given (FACEBOOK_STANDIN_USER=id,name,username)"));
        else
            FacebookManager.Post(() => { account = fields; FacebookManager.RaiseLoginSucceeded(); });
    }

    /// <summary>
    /// This stub only logs the dialog type and its parameters, unlike the plug-in, which shows the
    /// Facebook dialog.
    /// </summary>
    public static void showDialog(string dialogType, Dictionary<string, string> parameters)
    {
        Debug.Log("Facebook dialog " + dialogType + ": " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
    }
}

public class Facebook
{
    private static Facebook sharedInstance;
    public static Facebook instance { get { return sharedInstance ?? (sharedInstance = new Facebook()); } }

    public void graphRequest(string graphPath, Action<string, object> completionHandler)
    {
        string[] account = FacebookAndroid.account;
        FacebookManager.Post(() => {
            if (account == null)
                completionHandler("not logged in", null);
            else if (graphPath != "me")
                completionHandler("unknown graph path " + graphPath, null);
            else
                completionHandler(null, new Hashtable { { "id", account[0] }, { "name", account[1] }, { "username", account[2] } });
        });
    }
}
