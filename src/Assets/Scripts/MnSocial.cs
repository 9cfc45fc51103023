/*
 * Connects the game to Google Play Games for sign-in, leaderboards, achievements and links to
 * outside pages, and registers itself on the GameData singleton in Awake. SocialChk sets up Play
 * Games with email and ID-token requests and stores the sign-in result in _socialLogin. The
 * leaderboard and achievement methods work only while Social.localUser.authenticated is true. When
 * a view method finds no signed-in user, SocialChkLocalStart pauses the game and saves that
 * method's name. ProcessAuthForLocal reports the sign-in result, and ProcessAuthForLocalDone later
 * resumes the game and runs the saved method.
 */
using UnityEngine;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms.Impl;

public class MnSocial : MonoBehaviour {
	public List<string> _leaderBoardIos = new List<string>();
	public List<string> _leaderBoardAndroid = new List<string>();
	public List<string> _achievementIos = new List<string>();
	public List<string> _achievementAndroid = new List<string>();
	/// <summary>
	/// Name of a method on this GameObject to run through SendMessage after sign-in, or empty when
	/// nothing is waiting.
	/// </summary>
	public string _targetMethod = string.Empty;
	
	#region  PUBLIC CALLBACKS
	public string _facebookURL;
	public string _tweeterURL;
	public string _instaURL;
	public string _solvinixUrl;
	#endregion
	
	/// <summary>
	/// Set only by ProcessAuthentication, while the other methods here check
	/// Social.localUser.authenticated instead.
	/// </summary>
	public bool _socialLogin{get;set;}
	
	void Awake()
	{
		GameData.Instance.SocialMN = this;
	}
	
	/// <summary>
	/// Runs as a coroutine that sets up and activates Play Games, starts sign-in and then yields a
	/// single frame without waiting for the result.
	/// </summary>
	public IEnumerator SocialChk()
	{
		PlayGamesClientConfiguration _GPGConfig = new PlayGamesClientConfiguration.Builder().
			RequestEmail().
			RequestServerAuthCode(false).
				RequestIdToken().
				AddOauthScope("profile").
				AddOauthScope("email").
			    Build();

		PlayGamesPlatform.InitializeInstance(_GPGConfig);
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
		PlayGamesPlatform.Instance.Authenticate(ProcessAuthentication);
		yield return null;
	}
	
	public void ProcessAuthentication(bool success)
	{
		_socialLogin = success;
		Debug.Log("ProcessAuthentication "+success);
	}
	
	public void SocialChkLocalStart(string method = "")
	{
		// Freezes time-scaled gameplay until a failed sign-in or ProcessAuthForLocalDone sets
		// timeScale back to 1.
		Time.timeScale = 0;
		_targetMethod = method;
		string noticemsg = string.Format("구글 소셜로그인 기능을 사용합니다.\n\n*로그인중에 문제가 생기는 경우*\n네트워크상태 및 구글서비스의\n버젼을 확인해보세요*");
	}
	
	public void SocialChkLocal()
	{
		// This configuration enables saved games, and the sign-in result goes to
		// ProcessAuthForLocal.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
  		PlayGamesPlatform.InitializeInstance(config);
    	PlayGamesPlatform.DebugLogEnabled = true;
    	PlayGamesPlatform.Activate();
		PlayGamesPlatform.Instance.Authenticate(ProcessAuthForLocal);
	}

	public void ProcessAuthForLocal(bool success)
	{
		// On success timeScale stays 0 and _targetMethod is kept, so the saved action waits for
		// ProcessAuthForLocalDone, while on failure time resumes and the saved action is dropped.
		if(success)
		{
			string noticemsg = string.Format("구글 로그인에 성공했습니다.\n재접속시 자동으로 로그인합니다.");
			GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON,(int)DIALOGTYPE.DIA1,string.Empty,noticemsg,null,string.Empty,null,string.Empty);
		}
		else
		{
			Time.timeScale = 1;
			_targetMethod = string.Empty;
			string noticemsg = string.Format("구글 로그인에 실패했습니다.\n구글 서비스 및 네트워크를\n확인해보세요.");
			GameData.Instance.UIMN.OpenNotice((int)MODALTYPE.ONEBUTTON,(int)DIALOGTYPE.DIA1,string.Empty,noticemsg,null,string.Empty,null,string.Empty);
		}
	}
	
	public void ProcessAuthForLocalDone()
	{
		Time.timeScale = 1;
		if(_targetMethod != string.Empty)
		{
			// For example, a saved "ShowLeaderBoard" call runs again and now finds the user signed
			// in, and the name is cleared afterwards so it runs only once.
			SendMessage(_targetMethod);
			_targetMethod = string.Empty;
		}
	}
	
	public void ShowLeaderBoard()
	{
		Debug.Log("랭킹 보기");
		if(Social.localUser.authenticated)
		{
			Debug.Log(_leaderBoardAndroid[0]);
			// Only the first Android leaderboard ID is used, so the list needs at least one entry.
			PlayGamesPlatform.Instance.ShowLeaderboardUI(_leaderBoardAndroid[0]);
		}
		else
		{
			SocialChkLocalStart("ShowLeaderBoard");
		}
	}
	
	public void UpdateLeaderBoard(long score)
	{
		 // Without a signed-in user the score is silently discarded and no sign-in is started.
		 if( Social.localUser.authenticated )
		 {
			string id = string.Empty;
			id = _leaderBoardAndroid[0];
			Social.ReportScore(score, id, success => {
				if(success)
				{
						Debug.Log("Update Score Success");
				}else{
					Debug.Log("Update Score Fail");
				}
			});
		 }
	}
	
	public void ShowAchievements()
	{
		Debug.Log("업적 보기");
		if(Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}
		else
		{
			SocialChkLocalStart("ShowAchievements");
		}
	}
	
	public void AchievementsRecord(string code)
	{
		if( Social.localUser.authenticated ) 
		{
			// Reporting 100 percent unlocks the achievement in a single step.
			Social.ReportProgress(code, 100, result => {
				Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
			});
		}
	}

	#region SOCIAL LINK
	public void FaceBookLink()
	{
		Debug.Log("개발사 페이스북 열기");
		// A URL opens only when it is longer than one character.
		if(_facebookURL.Length > 1)
		{
			Application.OpenURL(_facebookURL);
		}
	}
	public void TweeterLink()
	{
		Debug.Log("개발사 트위터 열기");
		if(_tweeterURL.Length > 1)
		{
			Application.OpenURL(_tweeterURL);
		}
	}
	public void SolvinixLink()
	{
		Debug.Log("개발사 트위터 열기");
		if(_solvinixUrl.Length > 1)
		{
			Application.OpenURL(_solvinixUrl);
		}
	}
	#endregion
}
