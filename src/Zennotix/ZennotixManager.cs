/*
 * Client for a remote game-center HTTP service, kept as one scene component reached through
 * Instance. Connect must succeed first: its reply stores the game handle that later request paths
 * embed, and raises ZennotixReadyEvent. AuthenticateLocalPlayer then sets currentUser, which gates
 * every call that checks IsPlayerAuthenticated. Requests go out through BestHTTP with callbacks
 * that parse LitJson replies and raise the matching public events. Pause and quit hooks report
 * play duration, and regaining focus after a pause logs in again with the stored credentials.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BestHTTP;
using LitJson;

namespace Zennotix
{
		public class ZennotixManager : MonoBehaviour
		{
				/// <summary>
				/// BaseUrl picks between these two only when Connect was never given a server URL.
				/// </summary>
				private const string baseProductionUrl = "https://gamecenter.example";
				private const string baseStagingUrl = "https://gamecenter-staging.example";
				private static ZennotixManager zennotixManager;

				// Respond to these events...
				// Manager ready to use
				public event ZennotixEvent.EventHandler ZennotixReadyEvent;
				// Score reported to Zennotix service
				public event ZennotixEvent.EventHandler ZennotixReportScoreEvent;
				public event ZennotixEvent.TopUsersEventHandler ZennotixGetTopPlayersEvent;
				/// <summary>
				/// Raised by OnGetRewardsDone with the reward list as sender.
				/// </summary>
				public event ZennotixEvent.RewardsEventHandler ZennotixRewardsEvent;
				/// <summary>
				/// Fires only from the photo callback, after authentication and the image request
				/// have both finished.
				/// </summary>
				public event ZennotixEvent.LoginEventHandler LoginSuccessEvent;
				/// <summary>
				/// Raised with null sender and null args, both for transport or HTTP errors and for
				/// a "failure" status.
				/// </summary>
				public event ZennotixEvent.LoginEventHandler LoginFailureEvent;
				/// <summary>
				/// StatsReadyEvent and BadgesStatsReadyEvent are both raised from
				/// OnGetCurrentUserDone.
				/// </summary>
				public event ZennotixEvent.StatsReadyEventHandler StatsReadyEvent;
				/// <summary>
				/// Its handler takes only the args, unlike most events here, which also receive a
				/// sender.
				/// </summary>
				public event ZennotixEvent.CheckpointReadyEventHandler CheckpointReadyEvent;
				public event ZennotixEvent.BadgesStatsReadyEventHandler BadgesStatsReadyEvent;

				/// <summary>
				/// Null until a login reply is parsed; OnGetCurrentUserDone replaces it with the
				/// fetched user.
				/// </summary>
				private User currentUser;

				/// <summary>
				/// Username and password are kept after a login attempt so OnApplicationFocus can
				/// authenticate again after a pause.
				/// </summary>
				private string currentUsername{ get; set; }

				private string currentPassword{ get; set; }

				public SpriteRenderer currentProfileSpriteRenderer{ get; set; }

				/// <summary>
				/// Set only when a connect reply reports success; AuthenticateLocalPlayer,
				/// GetTopUsers and GetRewards do nothing while it is null.
				/// </summary>
				private string handle{ get; set; }
				
				/// <summary>
				/// Set by Connect when a URL is passed, and kept for later Connect calls that omit
				/// it.
				/// </summary>
				private string serverUrl{ get; set; }

				/// <summary>
				/// Resolved on every request rather than once, so a server URL passed to a later
				/// Connect applies to all following requests.
				/// </summary>
				private string BaseUrl ()
				{
						//all server related logic must be done here
						if (serverUrl != null) { //user defined server
								Debug.Log ("Using user defined server " + serverUrl);
								return serverUrl;
						} else {
								Debug.Log ("Using user defined server [" + serverUrl + "]");

								//Debug builds use staging, release builds use production environment
								if (Debug.isDebugBuild) {
										return baseStagingUrl;
								} else {
										return baseProductionUrl;
								}
						}
				}

				/// <summary>
				/// Finds the manager placed in the scene, or else creates a GameObject holding one, on
				/// first use and again once the cached one is destroyed, since Unity's overloaded null
				/// check treats a destroyed object as null.
				/// </summary>
				public static ZennotixManager Instance ()
				{
						if (!zennotixManager) {
								zennotixManager = FindObjectOfType (typeof(ZennotixManager)) as ZennotixManager;
						}
            
						// FindObjectOfType returns only active objects, so a manager on a disabled
						// GameObject is not found and a new one is created.
						if (zennotixManager == null) {
								GameObject gameObject = new GameObject ("ZennotixManager");
								zennotixManager = gameObject.AddComponent<ZennotixManager> ();
						}
            
						if (!zennotixManager) {
								if (Debug.isDebugBuild) {
										Debug.Log ("There needs to be one active ZennotixManager script on a GameObject in your scene.");
								}
						}

						return zennotixManager;
				}

				/**
     * Call ZennotixManager.Instance().Connect(handle) to initialize your game
     */
				public void Connect (string handle, string url = null)
				{
						// A null url keeps whatever serverUrl an earlier call set; nothing in this
						// class sets it back to null.
						if (url != null) {
								serverUrl = url;
						}
						if (Debug.isDebugBuild) {
								Debug.Log ("Initializing game using handle " + handle + " on " + BaseUrl());
						}
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/connect"), OnConnectAppFinished);
						request.AddField ("handle", handle);
						// The handle travels on the request's Tag so the callback stores it only
						// once the server accepts it; until then handle keeps its previous value.
						request.Tag = handle;
						request.Send ();
				}

				void OnConnectAppFinished (HTTPRequest request, HTTPResponse response)
				{
						// Aborted or timed-out requests and unsuccessful status codes return here,
						// leaving handle unchanged.
						if (request.State != HTTPRequestStates.Finished || !response.IsSuccess) {
								return;
						}
						ResponseGame reply = JsonMapper.ToObject<ResponseGame> (response.DataAsText);
						if (Debug.isDebugBuild) {
								Debug.Log ("OnConnectAppFinished: " + reply.status);
						}

						// Any other status is ignored as well, so on a first connect handle stays
						// null and login calls do nothing.
						if (reply.status == "success") {
								handle = request.Tag.ToString ();
								if (Debug.isDebugBuild) {
										Debug.Log ("Connected to '" + reply.game.name + "'");
								}

								ZennotixEventArgs args = new ZennotixEventArgs (Status.Success);
								// Nothing is raised on failure.
								ZennotixReadyEvent?.Invoke (null, args);
								if (Debug.isDebugBuild) {
										Debug.Log ("ZennotixReadyEvent: OK");    
								}

						}
				}

				public void AuthenticateLocalPlayer (string username, string password)
				{
						// Without a handle from a successful Connect, the call returns at once and
						// raises neither login event.
						if (handle != null) {
								if (Debug.isDebugBuild) {
										Debug.Log ("Authenticating " + username);
								}

								// Stored before sending so OnApplicationFocus can repeat this
								// exact call; they are kept even when the login is rejected.
								currentUsername = username;
								currentPassword = password;

								// The handle is part of the path, so each game authenticates
								// against its own endpoint.
								HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/authenticate"), OnAuthenticateLocalPlayerDone);

								request.AddField ("username", currentUsername);
								request.AddField ("password", currentPassword);
								request.Send ();

						}
				}

				void OnAuthenticateLocalPlayerDone (HTTPRequest request, HTTPResponse response)
				{
						// Listeners get the same null sender and args here as for a rejected
						// login, so the two cases look alike to them.
						if (request.State != HTTPRequestStates.Finished || !response.IsSuccess) {
								LoginFailureEvent?.Invoke (null, null);
								return;
						}
						if (Debug.isDebugBuild) {
								Debug.Log ("OnAuthenticateLocalPlayerDone: " + response.DataAsText);
						}

						ResponseUser reply = JsonMapper.ToObject<ResponseUser> (response.DataAsText);

						// Of the successful replies, only an explicit "failure" status counts as
						// failure; any other status is treated as success and reply.user is used
						// as it stands.
						if ("failure" == reply.status) {
								LoginFailureEvent?.Invoke (null, null);
								return;
						}
            
						// currentUser must be set before ReportLogin, whose authentication check
						// would otherwise return without sending.
						currentUser = reply.user;

						if (Debug.isDebugBuild) {
								Debug.Log (reply.status);
								Debug.Log (reply.message);
								Debug.Log (currentUser.alias);
						}

						// ReportLogin runs before the photo request; LoginSuccessEvent is raised
						// once the photo request ends, with no image if the download failed.
						ReportLogin (0);
            
						LoadProfilePhotoForLocalPlayer ();
				}

				public bool IsPlayerAuthenticated ()
				{
						// True whenever currentUser holds a value, which login and current-user
						// replies set.
						return currentUser != null ? true : false;
				}    

				public void LoadProfilePhotoForLocalPlayer ()
				{ //load photo of the player
						// currentUser.image is used as a complete URL, not as a path appended to
						// BaseUrl.
						HTTPRequest request = new HTTPRequest (new Uri (currentUser.image), OnLoadProfilePhotoForLocalPlayerDone);
						if (Debug.isDebugBuild) {
								Debug.Log ("Loading " + currentUser.image);
						};
						request.Send ();
				}

				void OnLoadProfilePhotoForLocalPlayerDone (HTTPRequest request, HTTPResponse response)
				{
						if (request.State == HTTPRequestStates.Finished && response.IsSuccess) {
								// The 0×0 size is only a starting point; LoadImage resizes the
								// texture to the decoded image's dimensions.
								Texture2D tex = new Texture2D (0, 0);
								tex.LoadImage (response.Data);
								if (Debug.isDebugBuild) {
										Debug.Log ("Loaded image of size " + tex.width + " x " + tex.height);
								}
								ZennotixLoginEventArgs args = new ZennotixLoginEventArgs (Status.Success, tex);
								LoginSuccessEvent?.Invoke (currentUser, args);
						} else {
								LoginSuccessEvent?.Invoke (currentUser, new ZennotixLoginEventArgs (Status.Success, null));
						}
				}
                

				/// <summary>
				/// platform is sent as the progress value of a Login record; the login flow passes
				/// 0.
				/// </summary>
				public void ReportLogin (int platform = 0)
				{
						// Every Report method posts to the same add_progress endpoint, told apart
						// by the numeric progress_type from Progress, and returns without sending
						// when no user is authenticated.
						if (IsPlayerAuthenticated () != true) {
								return;
						}
            
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/add_progress"), OnReportDone);
						request.AddField ("progress", platform.ToString ());
						request.AddField ("progress_type", ((int)Progress.Login).ToString ());
						request.Send ();
				}

				public void ReportXp (int xp, string level = null)
				{
						if (IsPlayerAuthenticated () != true) {
								return;
						}
            
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/add_progress"), OnReportDone);
						// The absolute XP value; ReportAdditionalXp sends the same fields plus
						// add=true.
						request.AddField ("progress", xp.ToString ());
						request.AddField ("progress_type", ((int)Progress.Xp).ToString ());
						if (level != null) {
								request.AddField ("level", level);
						}
						
						request.Send ();
				}

				public void ReportAdditionalXp (int xp, string level = null)
				{
						if (IsPlayerAuthenticated () != true) {
								return;
						}
						
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/add_progress"), OnReportDone);
						request.AddField ("progress", xp.ToString ());
						request.AddField ("progress_type", ((int)Progress.Xp).ToString ());
						// add=true is the only field that separates this from ReportXp.
						request.AddField ("add", "true");
						if (level != null) {
								request.AddField ("level", level);
						}
						
						request.Send ();
				}
                
				public void ReportScore (int score, string level = null)
				{
						if (IsPlayerAuthenticated () != true) {
								return;
						}
            
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/add_progress"), OnReportDone);
						request.AddField ("progress", score.ToString ());
						request.AddField ("progress_type", ((int)Progress.Score).ToString ());
						if (level != null) {
								request.AddField ("level", level);
						}
						request.Send ();
            
						if (Debug.isDebugBuild) {
								Debug.Log (request.ToString ());
						}
				}
				public void ReportAdditionalScore (int score, string level = null)
				{
						if (IsPlayerAuthenticated () != true) {
								return;
						}
						
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/add_progress"), OnReportDone);
						request.AddField ("progress", score.ToString ());
						request.AddField ("progress_type", ((int)Progress.Score).ToString ());
						// As with the XP pair, add=true is the only difference from ReportScore.
						request.AddField ("add", "true");
						if (level != null) {
								request.AddField ("level", level);
						}
						request.Send ();
						
						if (Debug.isDebugBuild) {
								Debug.Log (request.ToString ());
						}
				}


				public void ReportFinalScore (int score)
				{
						if (IsPlayerAuthenticated () != true) {
								return;
						}
						
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/add_progress"), OnReportDone);
						request.AddField ("progress", score.ToString ());
						// Unlike the other score reports, no level field can be attached here.
						request.AddField ("progress_type", ((int)Progress.FinalScore).ToString ());
						request.Send ();
						
						if (Debug.isDebugBuild) {
								Debug.Log (request.ToString ());
						}
				}
                
				public void ReportBadge (int badgeId, string level = null)
				{
						if (IsPlayerAuthenticated () != true) {
								return;
						}
            
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/add_progress"), OnReportDone);
						request.AddField ("progress", badgeId.ToString ());
						request.AddField ("progress_type", ((int)Progress.Badge).ToString ());
						if (level != null) {
								request.AddField ("level", level);
						}
						request.Send ();
				}

				public void ReportUniqueBadge (int badgeId, string level = null)
				{
						if (IsPlayerAuthenticated () != true) {
								return;
						}
            
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/add_progress"), OnReportDone);
						request.AddField ("progress", badgeId.ToString ());
						request.AddField ("progress_type", ((int)Progress.Badge).ToString ());
						// unique=true is the only field that separates this from ReportBadge with
						// an id.
						request.AddField ("unique", "true");
						if (level != null) {
								request.AddField ("level", level);
						}
						request.Send ();
				}
				
				/// <summary>
				/// Overload that names the badge rather than giving its id; it sends no progress
				/// field.
				/// </summary>
				public void ReportBadge (string name, string level = null)
				{
						if (IsPlayerAuthenticated () != true) {
								return;
						}
						
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/add_progress"), OnReportDone);
						request.AddField ("progress_type", ((int)Progress.Badge).ToString ());
						request.AddField ("name", name);
						if (level != null) {
								request.AddField ("level", level);
						}
						request.Send ();
				}

				
				/// <summary>
				/// Name-based counterpart of the id-based unique badge report.
				/// </summary>
				public void ReportUniqueBadge (string name, string level = null)
				{
						if (IsPlayerAuthenticated () != true) {
								return;
						}
						
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/add_progress"), OnReportDone);
						request.AddField ("name", name);
						request.AddField ("progress_type", ((int)Progress.Badge).ToString ());
						request.AddField ("unique", "true");
						if (level != null) {
								request.AddField ("level", level);
						}
						request.Send ();
				}
                
				/// <summary>
				/// With a string outcome, the outcome goes in the name field and no progress field
				/// is sent; the int overload sends the outcome as progress instead.
				/// </summary>
				public void ReportRating (int rating, string outcome, string level = null)
				{
						if (IsPlayerAuthenticated () != true) {
								return;
						}
            
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/add_progress"), OnReportDone);
						request.AddField ("progress_type", ((int)Progress.Rating).ToString ());
						request.AddField ("name", outcome);
						request.AddField ("rating", rating.ToString ());
						if (level != null) {
								request.AddField ("level", level);
						}
						request.Send ();
				}

				public void ReportRating (int rating, int outcome, string level = null)
				{
						if (IsPlayerAuthenticated () != true) {
								return;
						}
            
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/add_progress"), OnReportDone);
						request.AddField ("progress", outcome.ToString ());
						request.AddField ("progress_type", ((int)Progress.Rating).ToString ());
						request.AddField ("rating", rating.ToString ());
						if (level != null) {
								request.AddField ("level", level);
						}
						request.Send ();
				}
                
				public void ReportLevel (string level)
				{
						if (IsPlayerAuthenticated () != true) {
								return;
						}
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/add_progress"), OnReportDone);
						// progress is fixed at -1 here; only the level string varies between
						// calls.
						request.AddField ("progress", "-1");
						request.AddField ("progress_type", ((int)Progress.Level).ToString ());
						request.AddField ("level", level);
						request.Send ();
				}

				/// <summary>
				/// Time.time at the previous duration report, in whole seconds; starting at 0 makes
				/// the first report cover the time since startup.
				/// </summary>
				private long lastReportedTime = 0;

				/// <summary>
				/// Set when the app pauses and cleared by the next focus callback, which then
				/// repeats the login.
				/// </summary>
				private bool isPaused;

				public void ReportDuration ()
				{
						if (IsPlayerAuthenticated () != true) {
								return;
						}
						// Truncated to whole seconds: with a pause at 125.7 s and a previous
						// report at 60, duration is 125 − 60 = 65, and 125 is stored.
						long currTime = (long)Time.time;
						long duration = currTime - lastReportedTime;
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/add_progress"), OnReportDone);
						request.AddField ("progress", duration.ToString ());
						request.AddField ("progress_type", ((int)Progress.Duration).ToString ());
						request.Send ();

						// Updated right after sending, whatever the request's outcome, so the
						// seconds of a failed report are not sent again.
						lastReportedTime = currTime;
				}

				void OnReportDone (HTTPRequest request, HTTPResponse response)
				{
						// Shared by all add_progress requests; unfinished requests and error codes
						// raise nothing, so callers get no failure notice.
						if (request.State == HTTPRequestStates.Finished) {
								if (Debug.isDebugBuild) {                   
										Debug.Log ("OnReportDone: " + response.DataAsText);
								}
								if (response.IsSuccess) {
										ZennotixEventArgs args = new ZennotixEventArgs (Status.Success);
										// Raised for every successful add_progress reply, not only
										// scores.
										ZennotixReportScoreEvent?.Invoke (currentUser, args);

								}
						}
				}
                

				/**
      * Report checkpoints
      */
				public void ReportCheckpoint (string checkpoint)
				{
						if (IsPlayerAuthenticated () != true) {
								return;
						}
						
						// Checkpoints post to add_checkpoint, outside the add_progress scheme, and
						// use their own callback.
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/add_checkpoint"), OnCheckpointDone);
						request.AddField ("checkpoint", checkpoint);
						request.Send ();
				}

				void OnCheckpointDone (HTTPRequest request, HTTPResponse response)
				{
						// No event is raised in either case; a success is only logged, and only in
						// debug builds.
						if (request.State == HTTPRequestStates.Finished && response.IsSuccess) {
								if (Debug.isDebugBuild) {
										Debug.Log ("OnCheckpointDone: " + response.DataAsText);
								}
						}
				}

				/** 
    * Retrieves last saved checkpoint for the player 
    */
				public void GetLastCheckpoint ()
				{
						if (IsPlayerAuthenticated () != true) {
								return;
						}
						
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/get_checkpoint"), OnGetLastCheckpointDone);
						request.Send ();
				}

				void OnGetLastCheckpointDone (HTTPRequest request, HTTPResponse response)
				{
						if (request.State != HTTPRequestStates.Finished || !response.IsSuccess) {
								// Failures still raise CheckpointReadyEvent, with Status.Failure,
								// a null checkpoint and DateTime.MinValue, so listeners get an
								// answer either way.
								CheckpointReadyEvent?.Invoke (new ZennotixCheckpointReadyEventArgs (Status.Failure, null, DateTime.MinValue));
								return;
						}
						if (Debug.isDebugBuild) {
								Debug.Log ("OnGetLastCheckpointDone: " + response.DataAsText);
						}
						
						ResponseCheckpoint reply = JsonMapper.ToObject<ResponseCheckpoint> (response.DataAsText);
						string checkpoint = reply.checkpoint;
						DateTime saved_at = reply.saved_at;

						if (Debug.isDebugBuild) {
								Debug.Log ("Current checkpoint saved at " + saved_at.ToString ());
						}

						ZennotixCheckpointReadyEventArgs args = new ZennotixCheckpointReadyEventArgs (Status.Success, checkpoint, saved_at);
						CheckpointReadyEvent?.Invoke (args);
				}

				/**
    * Profile related functions
    */

				public string playerAlias ()
				{
						// Needs a prior login; while currentUser is null, this dereference throws.
						return currentUser.alias;
				}
                
				/**
     * Call this function to load stats for the user (score, xp etc). Listen to StatsReadyEvent to get an answer.
     */
				public void GetCurrentUser ()
				{
						if (IsPlayerAuthenticated () != true) {
								return;
						}
						
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/get_current_user"), OnGetCurrentUserDone);
						if (Debug.isDebugBuild) {
								Debug.Log ("GetCurrentUser: " + request.Uri);
						}
						request.Send ();
				}

				void OnGetCurrentUserDone (HTTPRequest request, HTTPResponse response)
				{
						// Failures return silently, so neither stats event is raised.
						if (request.State != HTTPRequestStates.Finished || !response.IsSuccess) {
								return;
						}
						if (Debug.isDebugBuild) {
								Debug.Log ("OnGetCurrentUserDone: " + response.DataAsText);
						}
						
						// The reply is parsed twice: once into the typed stats and once as raw
						// JsonData, so that the badge rows can be read by position.
						ResponseUserStats reply = JsonMapper.ToObject<ResponseUserStats> (response.DataAsText);

						currentUser = reply.user;
						int score = reply.score;
						int xp = reply.xp;

						if (Debug.isDebugBuild) {
								Debug.Log ("Current score is " + score.ToString ());
						}
						
						JsonData jsonBadgesData = JsonMapper.ToObject (response.DataAsText);
						ResponseUserBadgesStats replyBadgesStats = new ResponseUserBadgesStats ();
						replyBadgesStats.badges = new List<Badges> ();
						// Each badge row is a JSON array read by index: 0 id, 1 name, 2
						// description, 3 image, each converted to a string.
						for (int i = 0; i < jsonBadgesData ["badges"].Count; i++) {
								Badges badge = new Badges ();
								badge.id = jsonBadgesData ["badges"] [i] [0].ToString ();
								badge.name = jsonBadgesData ["badges"] [i] [1].ToString ();
								badge.description = jsonBadgesData ["badges"] [i] [2].ToString ();
								badge.image = jsonBadgesData ["badges"] [i] [3].ToString ();
								Debug.Log ("Badge: " + badge.name + " : " + badge.image);
								replyBadgesStats.badges.Add (badge);
						}

						ZennotixStatsReadyEventArgs args = new ZennotixStatsReadyEventArgs (Status.Success, score, xp);
						// StatsReadyEvent and BadgesStatsReadyEvent share the same args.
						StatsReadyEvent?.Invoke (currentUser, args);
						// The badge list is passed as the sender, with the same score and XP args
						// as StatsReadyEvent.
						BadgesStatsReadyEvent?.Invoke (replyBadgesStats, args);
				}

				/**
     * Retrieve high scores for the game
     */
				public void GetTopUsers ()
				{
						// Needs only a handle, not a logged-in user, so the leaderboard can be
						// fetched before login.
						if (handle == null) {
								return;
						}
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/get_top_users"), OnGetTopUsersDone);
						request.Send ();
				}

				void OnGetTopUsersDone (HTTPRequest request, HTTPResponse response)
				{
						if (request.State == HTTPRequestStates.Finished && response.IsSuccess) {
								if (Debug.isDebugBuild) {
										Debug.Log ("OnGetTopUsersDone: " + response.DataAsText);
								}
								
								ZennotixEventArgs args = new ZennotixEventArgs (Status.Success);

								JsonData jsonData = JsonMapper.ToObject (response.DataAsText);
								ResponseTopUser reply = new ResponseTopUser ();
								reply.all_score = new List<All_score> ();
								// Each row is positional: profile id, score, name, image, xp;
								// score and xp go through int.Parse on their string form, which
								// throws on a non-integer value.
								for (int i = 0; i < jsonData ["all_score"].Count; i++) {
										All_score entry = new All_score ();
										entry.profile_id = jsonData ["all_score"] [i] [0].ToString ();
										entry.score = int.Parse (jsonData ["all_score"] [i] [1].ToString ());
										entry.name = jsonData ["all_score"] [i] [2].ToString ();
										entry.image = jsonData ["all_score"] [i] [3].ToString ();
										entry.xp = int.Parse (jsonData ["all_score"] [i] [4].ToString ());

										Debug.Log ("Avatar: " + entry.image);
										reply.all_score.Add (entry);	
								}

								// The parsed list is passed as the event's sender, alongside a
								// plain success args.
								ZennotixGetTopPlayersEvent?.Invoke (reply, args);
						}
				}   

				/**
     * Retrieve list of outcomes and badges available to the player
     */
				public void GetRewards ()
				{
						if (handle == null) {
								return;
						}
						HTTPRequest request = new HTTPRequest (new Uri (BaseUrl() + "/gamecenter/" + handle + "/get_rewards"), OnGetRewardsDone);
						request.Send ();
				}

				void OnGetRewardsDone (HTTPRequest request, HTTPResponse response)
				{
						if (request.State == HTTPRequestStates.Finished && response.IsSuccess) {
								if (Debug.isDebugBuild) {
										Debug.Log ("OnGetRewardsDone: " + response.DataAsText);
								}
								
								ZennotixEventArgs args = new ZennotixEventArgs (Status.Success);

								JsonData jsonData = JsonMapper.ToObject (response.DataAsText);
								ResponseRewards reply = new ResponseRewards ();
								reply.rewards = new List<Reward> ();
								// Outcomes are added before badges; each entry keeps only its name
								// and a type tag.
								for (int i = 0; i < jsonData["outcomes"].Count; i++) {
										string name = jsonData ["outcomes"] [i].ToString ();

										Reward reward = new Reward ();
										reward.name = name;
										reward.type = RewardType.Outcome;
										reply.rewards.Add (reward);
								}

								for (int i = 0; i < jsonData["badges"].Count; i++) {
										string name = jsonData ["badges"] [i].ToString ();

										Reward reward = new Reward (); 
										reward.name = name;
										reward.type = RewardType.Badge;
										reply.rewards.Add (reward);
								}

								ZennotixRewardsEvent?.Invoke (reply, args);              
						}
				}

				/// <summary>
				/// Acts only on the first focus callback after a pause, whatever focusStatus it
				/// carries, and logs in again only if a login was attempted before.
				/// </summary>
				private void OnApplicationFocus (bool focusStatus)
				{
						if (isPaused) {
								isPaused = false;
								if (Debug.isDebugBuild) {
										Debug.Log ("Application started/resumed after " + Time.time + " seconds");
								}
								if (currentUsername != null) {
										// A fresh login raises the login events again, and a
										// success also sends another Login progress report.
										AuthenticateLocalPlayer (currentUsername, currentPassword);
								}
						}
				}

				void OnApplicationPause (bool pauseStatus)
				{
						// Only the pausing side acts here: the duration is reported before
						// isPaused is set, and resuming is handled in OnApplicationFocus.
						if (pauseStatus == true) {
								if (Debug.isDebugBuild) {
										Debug.Log ("Application paused after " + Time.time + " seconds");
								}
								ReportDuration ();
								isPaused = true;
						}

				}

				void OnApplicationQuit ()
				{
						if (Debug.isDebugBuild) {
								Debug.Log ("Application ending after " + Time.time + " seconds");
						}
						// Sends the seconds since the last duration report; ReportDuration sends
						// nothing if no user is logged in.
						ReportDuration ();
				}

		}
}
