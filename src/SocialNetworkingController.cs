/*
 * Wraps Facebook login, session and posting calls on Android and reports the outcome through two
 * events. SharedController finds the tagged controller, or loads its prefab and keeps it across
 * scenes, and makes sure a tagged Facebook manager object exists. A successful login starts a "me"
 * graph request whose result fills the id, full name and nickname before LoginSucceeded is raised.
 * A failure at either step raises LoginFailed. The static helpers turn nested Hashtables and
 * ArrayLists into log text.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class SocialNetworkingController : MonoBehaviour {
  public const string FacebookAppId							        = "YOUR_FACEBOOK_APP_ID";

	public const string DefaultTag 								        = "SocialNetworkingController";
	public const string PrefabPath 								        = "Prefabs/SocialNetworking Controller";

	public const string FacebookManagerTag 					      = "FacebookManager";
	public const string FacebookPrefabPath 						    = "Prefabs/FacebookManager";



  /// <summary>
  /// Each read looks both objects up by tag and loads a prefab only when none is found; only the
  /// controller instance is passed to DontDestroyOnLoad.
  /// </summary>
  public static SocialNetworkingController SharedController {
    get {
      GameObject socialGameObject = GameObject.FindWithTag( DefaultTag );
      if ( socialGameObject == null ) {
        GameObject prefab = Resources.Load( PrefabPath ) as GameObject;
        socialGameObject = Instantiate( prefab ) as GameObject;
        // Renaming removes the "(Clone)" suffix Unity gives instantiated objects.
        socialGameObject.name = prefab.name;
        DontDestroyOnLoad( socialGameObject );
      }
      
      GameObject fbGameObject = GameObject.FindWithTag( FacebookManagerTag );
      if ( fbGameObject == null ) {
        GameObject facebookPrefab = Resources.Load( FacebookPrefabPath ) as GameObject;
        fbGameObject = Instantiate( facebookPrefab ) as GameObject;
      }


			return socialGameObject.GetComponent<SocialNetworkingController>();
		}
	}


  public event Action LoginSucceeded;
  public event Action<string> LoginFailed;

  private string facebookId = string.Empty;
  public string FacebookId { get { return facebookId; } }
  private string facebookFullname = string.Empty;
  public string FacebookFullname { get { return facebookFullname; } }
  private string facebookNickname = string.Empty;
  public string FacebookNickname { get { return facebookNickname; } }




  public void initialize() {
    FacebookAndroid.init( FacebookAppId );    
  }

  public bool isSessionValid() {
    return FacebookAndroid.isSessionValid();
  }

  public void extendSession() {
    FacebookAndroid.extendAccessToken();
  }

  /// <summary>
  /// The result does not come back from this call; it arrives later through the FacebookManager
  /// events subscribed below.
  /// </summary>
  public void login() {
    // Each handler is removed before it is added, so repeated calls keep one subscription each.
    FacebookAndroid.loginWithRequestedPermissions( new string[] { "publish_stream", "user_about_me", "email" } );
    
		FacebookManager.loginSucceededEvent	-= internalFacebookLoginSucceeded;
		FacebookManager.loginSucceededEvent	+= internalFacebookLoginSucceeded;
		FacebookManager.loginFailedEvent -= internalFacebookLoginFailed;
		FacebookManager.loginFailedEvent += internalFacebookLoginFailed;
  }

  /// <summary>
  /// Opens a publish dialog with a fixed picture plus the given name, caption and link; nothing
  /// here reports whether a post was made.
  /// </summary>
  public void postMessage( string name, string caption, string link ) {
    Dictionary<string, string> dialogParameters = new Dictionary<string, string>();
    dialogParameters["picture"] = "http://www.assets.example/capsman/publish_icon.png";
    dialogParameters["name"] = name;
    dialogParameters["caption"] = caption;
    dialogParameters["link"] = link;

    FacebookAndroid.showDialog( "stream.publish", dialogParameters );
  }


  /// <summary>
  /// Only a null error counts as success. A graph error raises LoginFailed with that error.
  /// </summary>
  private void graphUserDetailsCompletionHandler( string error, object result ) {
    if ( error == null ) {
      // The result is matched by exact type. For an ArrayList, each row is read in turn, so later
      // rows overwrite fields set by earlier ones. Any other type leaves the fields unchanged but
      // still raises LoginSucceeded.
      if ( result.GetType() == typeof ( ArrayList ) ) {
        ArrayList resultArray = (ArrayList)result;
        foreach( Hashtable line in resultArray ) {
          getFacebookUserInformation( line );
        
        }
      } else if ( result.GetType() == typeof ( Hashtable ) ) {
        getFacebookUserInformation( (Hashtable)result );
      }

      if ( LoginSucceeded != null )
        LoginSucceeded();
    } else if ( LoginFailed != null ) {
      LoginFailed( error );
    }
  }

	private void internalFacebookLoginSucceeded() {
    Debug.Log( "Successfully logged in to Facebook" );
    // The graph callback, not this method, decides which event is raised.
    Facebook.instance.graphRequest( "me", graphUserDetailsCompletionHandler );
	}

  private void internalFacebookLoginFailed( string error ) {
		Debug.Log( "Facebook login failed: " + error );

    if ( LoginFailed != null )
      LoginFailed( error );
  }


  /// <summary>
  /// Only keys that are present are copied, so missing ones keep their earlier values, which are
  /// empty strings at first.
  /// </summary>
  private void getFacebookUserInformation( Hashtable userInformationTable ) {
    if ( userInformationTable != null ) {
      Debug.Log( logHashtable( userInformationTable ) + "\n" );

      if ( userInformationTable.Contains( "id" ) )
        facebookId = userInformationTable[ "id" ].ToString();

      if ( userInformationTable.Contains( "name" ) )
        facebookFullname = userInformationTable[ "name" ].ToString();

      if ( userInformationTable.Contains( "username" ) )
        facebookNickname = userInformationTable[ "username" ].ToString();
    }
  }


  public static string logHashtable( Hashtable result ) {
    StringBuilder response = new StringBuilder();
    addHashtableToString( response, result );

    return response.ToString();
  }

  /// <summary>
  /// Recurses into nested tables and lists, writing their content right after a "key: " prefix. For
  /// a table with a=1 and b holding c=2, the text is "a: 1", newline, "b: c: 2", newline, in
  /// Hashtable enumeration order.
  /// </summary>
  public static void addHashtableToString( StringBuilder builder, Hashtable item ) {
    foreach ( DictionaryEntry entry in item ) {
      if ( entry.Value is Hashtable ) {
        builder.AppendFormat( "{0}: ", entry.Key );
        addHashtableToString( builder, (Hashtable)entry.Value );
      } else if ( entry.Value is ArrayList ) {
        builder.AppendFormat( "{0}: ", entry.Key );
        addArraylistToString( builder, (ArrayList)entry.Value );
      } else {
        builder.AppendFormat( "{0}: {1}\n", entry.Key, entry.Value );
      }
    }
  }

  /// <summary>
  /// Writes a dashed separator after every element; elements that are neither table nor list add
  /// only that separator. Returns the whole builder text, which the recursive calls ignore.
  /// </summary>
  public static string addArraylistToString( StringBuilder builder, ArrayList result ) {
    foreach ( var item in result ) {
      if ( item is Hashtable )
        addHashtableToString( builder, (Hashtable)item );
      else if ( item is ArrayList )
        addArraylistToString(  builder, (ArrayList)item );

      builder.Append( "\n--------------------\n" );
    }

    return builder.ToString();
  }

}
