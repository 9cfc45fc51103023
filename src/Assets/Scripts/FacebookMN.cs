/*
 * Connects the game to the Facebook SDK and hands login results to GameData's _firebaseMN. Awake
 * registers the instance, Start begins SDK setup, and the callbacks record the outcome in
 * _initDone and _socialDone. On a successful login, the token string goes to _firebaseMN only when
 * _fbUSE is set; a failed login is always reported. While the SDK hides the game, game time is
 * paused.
 */
using UnityEngine;

using Facebook.Unity ;
using System.Collections.Generic;

public class FacebookMN : MonoBehaviour
{
    public bool _socialDone;
    public bool _initDone;
    public bool _fbUSE;

    void Awake()
    {
        // Registers in Awake so other objects can reach this manager from their Start.
        GameData.Instance._facebookMN = this;
    }
    // Use this for initialization
    void Start    ()
    {
        Debug.Log("Facebook Init start..");
        FB.Init( InitCallback , OnHideUnity );
    }

    // Update is called once per frame
    void Update    ()
    {
    }

    private void InitCallback()
    {
        if ( FB.IsInitialized )
        {
            _initDone = true;
            // Reports an app activation to Facebook once setup succeeds.
            FB.ActivateApp();
            Debug.Log("Init Done");
        }
        else
        {
            _initDone = false;
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }
    private void OnHideUnity( bool isGameShown )
    {
        if( !isGameShown )
        {
            // Stops scaled game time while the SDK overlay covers the game and restores normal
            // speed when it closes.
            Time.timeScale = 0 ;
        }
        else
        {
            Time.timeScale = 1 ;
        }
    }

    public void FacebookLogin()
    {
        List<string> permissionlist = new List<string>(){"public_profile", "email", "user_friends"};
        FB.LogInWithReadPermissions(permissionlist , AuthCallback);
    }

    /**
    해당 콜벡에서 페이스북 로그인 완료 처리
     **/
    void AuthCallback        (ILoginResult result        )
    {
        // Success is judged from FB.IsLoggedIn rather than the result, so a cancel and an error
        // both take the failure path.
        if ( FB.IsLoggedIn )
        {
            _socialDone = true;
            Debug.Log("Facebook Logined!!");
            AccessToken aToken = AccessToken.CurrentAccessToken ;
            string data = aToken.TokenString ;
            Debug.Log(aToken.UserId);
            foreach ( string perm in aToken.Permissions )
            {
                Debug.Log(perm);
            }
            // Without _fbUSE, a successful login only sets _socialDone and does not pass the token
            // on.
            if (_fbUSE)
            {
                GameData.Instance._firebaseMN.FacebookLoginProcess(data);
            }
        }
        else
        {
            _socialDone = false;
            Debug.Log( "User cancelled login" );
            GameData.Instance._firebaseMN.FacebookLoginFailed();
        }
    }
}
