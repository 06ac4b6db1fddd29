/*
 * Gives one platform-independent front for social sign-in, leaderboards, achievements and profile
 * pictures. Subclasses supply the platform calls through the abstract Do* members and report
 * results back through the protected Handle* methods. Score submissions, and score loads that
 * reach the platform, each go through a queue: the head is peeked and sent, stays queued while in
 * flight, and is dequeued by the matching success or failure handler, which then starts the next
 * request or clears the busy flag. Loaded scores are cached per leaderboard and refreshed from
 * local high scores in GameState. Profile pictures are cached as files under the temporary cache
 * path and as textures in a static dictionary.
 */
using UnityEngine;
using System.Collections; 
using System.Collections.Generic; 
using System; 
using System.IO; 
 
/// <summary>
/// Serializable, so arrays of it, such as the achievements field, can be edited in the Inspector.
/// </summary>
[System.Serializable] 
public class SocialAchievementWithId { 
    public string id; 
    public int steps; 
} 
 
/// <summary> 
/// Works with Google Play Games Services and Apple Game Center through builds of Social functionality from each respective platform and store 
/// </summary> 
public abstract class SocialManager : MonoBehaviour 
{ 
    public static readonly string SignInBugKey = "signinbugged";
    /// <summary>
    /// Set in Awake, so the most recently awakened subclass instance wins.
    /// </summary>
    public static SocialManager Instance; 

    public SocialAchievementWithId[] achievements; 

    /// <summary>
    /// Invoked with true after a sign-in succeeds, and with false after a sign-in fails or a
    /// sign-out succeeds.
    /// </summary>
    public Action<bool> OnAuthenticationFinished; 
 
    /// <summary>
    /// True while the head of the submit queue is with the platform; cleared only when that queue
    /// empties.
    /// </summary>
    private bool m_isSubmittingScore; 
    private Action<bool> m_loadFriendsCallback;
    /// <summary>
    /// Holds only the latest caller, so a second LoadPlayerProfilePhoto before the first completes
    /// replaces it.
    /// </summary>
    private Action<bool> m_loadPlayerProfilePhotoCallback;
    /// <summary>
    /// Static, so textures stay cached across instances; keys are lower-cased before use.
    /// </summary>
    private static Dictionary<string, Texture2D> m_profilePictureCache = new Dictionary<string, Texture2D>(); 
    private List<SocialAchievement> m_achievementInstances = new List<SocialAchievement>(); 
    /// <summary>
    /// The head is the request in flight; only the submit handlers remove it.
    /// </summary>
    private Queue<SubmitScoreRequest> m_submitScoreRequestQueue = new Queue<SubmitScoreRequest>(); 
 
    protected class SubmitScoreRequest 
    { 
        public string leaderboardId; 
        public int score; 
        public Action<bool> callback; 
    } 
 
    /// <summary>
    /// Names the file by the hex hash of the lower-cased key: a hash of 255 gives 000000FF.png, so
    /// keys differing only in case share a file.
    /// </summary>
    private static string GetPicturePath(string key, string pictureDirectory) 
    { 
        return Path.Combine(pictureDirectory, key.ToLowerInvariant().GetHashCode().ToString("X8") + ".png"); 
    } 
 
    private static string GetPictureDirectory() 
    { 
        return Path.GetFullPath( 
            Path.Combine(Application.temporaryCachePath, "profilepics")); 
    } 
 
    /// <summary>
    /// Moves the downloaded file into the cache; if a cached copy already exists, that copy is kept
    /// and the source file stays where it was.
    /// </summary>
    protected static void CacheProfilePicture(string key, string path) 
    { 
        string directory = GetPictureDirectory(); 
        Directory.CreateDirectory(directory); 
 
        string cachedPath = GetPicturePath(key, directory); 
 
        if (File.Exists(path) && !File.Exists(cachedPath)) 
        { 
            File.Move(path, cachedPath); 
        } 
    } 
 
    /// <summary>
    /// Looks in the in-memory cache first, then loads the file with WWW and remembers the texture;
    /// the callback receives null when no file exists. A memory hit finishes without yielding.
    /// </summary>
    public static IEnumerator LoadCachedProfileTexture(string key, Action<Texture2D> callback) 
    { 
        // Make lookups case insensitive 
        string invariantKey = key.ToLowerInvariant(); 
 
        if (m_profilePictureCache.ContainsKey(invariantKey)) 
        { 
            if (callback != null) 
            { 
                callback(m_profilePictureCache[invariantKey]); 
            } 
        }  
        else 
        { 
            // This call also creates the cache directory when it is missing.
            string picturePath = CachedProfilePicturePath(key); 
 
            // Abort mission. Doesn't exist. 
            if (String.IsNullOrEmpty(picturePath) || !File.Exists(picturePath)) 
            { 
                if (callback != null) 
                { 
                    callback(null); 
                } 
                yield break; 
            } 
 
            if (File.Exists(picturePath)) 
            { 
                WWW wwwPicture = new WWW("file://" + picturePath); 
 
                // Waits for the file load to finish before its texture is read.
                yield return wwwPicture; 
 
                m_profilePictureCache[invariantKey] = wwwPicture.texture; 
 
                if (callback != null) 
                { 
                    callback(wwwPicture.texture); 
                } 
                wwwPicture.Dispose(); 
            } 
        } 
    } 
 
    /// <summary>
    /// Returns null for a null or empty key, or when no cached file exists yet.
    /// </summary>
    public static string CachedProfilePicturePath(string key) 
    { 
        if (String.IsNullOrEmpty(key)) 
        { 
            return null; 
        } 
 
        string directory = GetPictureDirectory(); 
        Directory.CreateDirectory(directory); 
 
        // Make lookups case insensitive 
        string path = GetPicturePath(key, directory); 
 
        if (File.Exists(path)) 
        { 
            return path; 
        } else { 
            return null; 
        } 
    } 
 
	public abstract bool CanAuthenticate { get; }
     
    /// <summary> 
    /// Determines whether this instance is authenticated on the social platform. 
    /// </summary> 
    /// <returns><c>true</c> if this instance is authenticated; otherwise, <c>false</c>.</returns> 
    public abstract bool IsAuthenticated { get; } 
 
    public bool IsLoadingScores 
    { 
        get 
        { 
            return m_isLoadingScore; 
        } 
    } 
 
    public bool IsAuthenticating 
    { 
        get 
        { 
            return m_isAuthenticating; 
        } 
    } 
 
    private Queue<LoadScoresRequest> m_loadScoreRequestQueue = new Queue<LoadScoresRequest>(); 
    private bool m_isAuthenticating; 
    private bool m_isLoadingScore; 
    protected bool m_isPortraitDownloading; 
    protected Queue<PortraitRequest> m_portraitRequestQueue = new Queue<PortraitRequest>(); 
    private Dictionary<string, List<LeaderboardScore>> m_cachedFriendScores = new Dictionary<string, List<LeaderboardScore>>(); 
 
    public Dictionary<string, List<LeaderboardScore>> CachedFriendScores 
    { 
        get 
        { 
            return m_cachedFriendScores; 
        } 
    } 
 
    protected class PortraitRequest
    {
        public string key;
        public Action<string, bool> callback;
    }

    private class LoadScoresRequest 
    { 
        public string leaderboardId; 
        public LeaderboardUserScope scope; 
        public Action<bool, List<LeaderboardScore>> callback; 
    } 
     
    public abstract string PlayerName { get; }

    public abstract string PlayerIdentifier { get; }

    public abstract string PlayerPortraitKey { get; }

    protected abstract void DoAuthenticate(bool force);
    protected abstract void DoSignOut();
    protected abstract void DoSubmitScore(string leaderboardId, long score);
    protected abstract void DoSetAchievementProgress(string achievementId, int progress);
    protected abstract void DoUnlockAchievement(string achievementId);
    protected abstract void DoLoadScores(string leaderboardId, LeaderboardUserScope userScope);
    protected abstract void DoLoadPortrait(string key, Action<string, bool> callback);
    protected abstract void DoLoadPlayerProfilePhoto();
    protected abstract void DoShowLeaderboardUI(string leaderboardId);
    protected abstract void DoShowAchievementUI();

    /// <summary>
    /// Ignored while a sign-in is pending. An already signed-in player is reported through
    /// HandleSignInSucceeded at once, so OnAuthenticationFinished fires synchronously. Otherwise
    /// the flag stays set until the subclass calls HandleSignInSucceeded or HandleSignInFailed.
    /// </summary>
    public void Authenticate(bool force) 
    {
        if (!m_isAuthenticating)
        {
            if (IsAuthenticated)
            {
                HandleSignInSucceeded();
            }
            else
            {
                m_isAuthenticating = true;
                DoAuthenticate(force);
            }
        }
    }

    public void SignOut()
    {
        DoSignOut();
    }

    // Submits local high score for leaderboard to social platform
    public void SubmitScore(string leaderboardId, int score, Action<bool> callback) 
    { 
        // Enqueue first, then start only when idle, so one submission is in flight at a time and
        // the handlers chain the rest.
        m_submitScoreRequestQueue.Enqueue( 
            new SubmitScoreRequest 
        { 
            leaderboardId = leaderboardId, 
            score = score, 
            callback = callback 
        }); 
 
        if (!m_isSubmittingScore) 
        { 
            ProcessNextSubmitScoreRequest(); 
        } 
    } 
 
    public void SetAchievementProgress(SocialAchievement achievement, int progress) 
    { 
        DoSetAchievementProgress(achievement.Id, progress);
    } 

    public void UnlockAchievement(SocialAchievement achievement)
    {
        DoUnlockAchievement(achievement.Id);
        achievement.Unload(); 
    }

    /// <summary>
    /// Three paths. The Self scope is answered at once from the saved local high scores. A cached
    /// leaderboard is refreshed with the player's local best and returned at once. Anything else is
    /// queued for the platform. The first two paths call the callback without a null check, so it
    /// must not be null there.
    /// </summary>
    public void LoadScores(string leaderboardId, LeaderboardUserScope userScope, Action<bool, List<LeaderboardScore>> callback, bool useCache) 
    {
        // Make this work if high score calls are made before successfull sign in.
        if (userScope == LeaderboardUserScope.Self) {
            List<Profile.LeaderboardEntry> scores = GameState.GetHighScoreEntries(leaderboardId);
            List<LeaderboardScore> results = new List<LeaderboardScore>();
            if (scores != null) {
                foreach (Profile.LeaderboardEntry entry in scores)
                {
                    LeaderboardScore score = new LeaderboardScore();
                    // The entry name fills both id and name.
                    score.id = entry.name;
                    score.name = entry.name;
                    score.score = entry.score;
                    results.Add(score);
                }
            }                       
            callback(true, results);
        }
        else if (useCache && m_cachedFriendScores.ContainsKey(leaderboardId)) 
        {
            //We should update the cached friend scores with our current high score if it's better than what was loaded last
            UpdateCachedFriendScores();
            // The cached list object itself is passed, so changes the caller makes also change the
            // cache.
            callback(true, m_cachedFriendScores[leaderboardId]);
        } 
        else { 
            m_loadScoreRequestQueue.Enqueue( 
                new LoadScoresRequest 
            { 
                leaderboardId = leaderboardId, 
                scope = userScope, 
                callback = callback 
            }); 
 
            // Same one-at-a-time rule as score submission.
            if (!m_isLoadingScore) 
            { 
                ProcessNextLoadScoreRequest(); 
            } 
        }
    } 
 
    public void LoadPlayerProfilePhoto(Action<bool> callback) 
    { 
        m_loadPlayerProfilePhotoCallback = callback; 
        DoLoadPlayerProfilePhoto();
    } 
    
    public void LoadPortrait(string key, Action<string, bool> callback)
    {
        // A null or empty key fails at once with the original key, without a platform call.
        if (String.IsNullOrEmpty(key))
        {
            callback(key, false);
        }
        else
        {
            DoLoadPortrait(key, callback);
        }
    }
 
    public void ShowAchievementUI() 
    {
        DoShowAchievementUI();
    }

    public void ShowLeaderboardUI(string leaderboardId) 
    { 
        DoShowLeaderboardUI(leaderboardId);
    } 
 
    protected void HandleSignInSucceeded() 
    { 
        // The player name is stored only when GameState exists. The event fires before the busy
        // flag clears, so a handler that calls Authenticate during a pending sign-in is ignored.
        if (GameState.IsInstantiated) 
        { 
            GameState.SetString("social_user_name", PlayerName); 
        } 
 
        if (OnAuthenticationFinished != null) 
        { 
            OnAuthenticationFinished(true); 
        } 
 
        m_isAuthenticating = false; 
    } 
 
    protected void HandleSignInFailed(string reason) 
    { 
        if (OnAuthenticationFinished != null) 
        { 
            OnAuthenticationFinished(false); 
        } 
 
        m_isAuthenticating = false; 
    } 
 
    protected void HandleSignOutSucceeded() 
    { 
        // Sign-out reuses the authentication event with false and leaves the authenticating flag
        // alone.
        if (OnAuthenticationFinished != null) 
        { 
            OnAuthenticationFinished(false); 
        } 
    } 
 
    protected void HandleSubmitScoreSucceeded() 
    { 
        // Removes the request that ProcessNextSubmitScoreRequest peeked, so each DoSubmitScore
        // must end in exactly one success or failure call.
        SubmitScoreRequest request = m_submitScoreRequestQueue.Dequeue(); 
 
        if (request.callback != null) 
        { 
            request.callback(true); 
        } 
 
        if (m_submitScoreRequestQueue.Count > 0) 
        { 
            ProcessNextSubmitScoreRequest(); 
        } 
        else 
        { 
            m_isSubmittingScore = false; 
            // GameState is saved only when the queue drains after a success, not after a failure.
            GameState.Save(); 
        } 
    } 
 
    protected void HandleSubmitScoreFailed(string reason) 
    { 
        SubmitScoreRequest request = m_submitScoreRequestQueue.Dequeue(); 
 
        // The count logged is what remains after this request was removed.
        Debug.LogError("Failed to submit score " + request.score + " for leaderboard: " + 
            reason + ". " + m_submitScoreRequestQueue.Count + " remain in queue.");
 
        if (request.callback != null) 
        { 
            request.callback(false); 
        } 
 
        if (m_submitScoreRequestQueue.Count > 0) 
        { 
            ProcessNextSubmitScoreRequest(); 
        } 
        else 
        { 
            m_isSubmittingScore = false; 
        } 
    } 
 
    protected void HandleLoadScoresSucceeded(List<LeaderboardScore> scores) 
    { 
        // The callback runs before the cache update, so it receives the new list while the cache
        // still holds the previous one.
        LoadScoresRequest request = m_loadScoreRequestQueue.Dequeue(); 
         
        if (request.callback != null) 
        { 
            request.callback(true, scores); 
        } 
 
        // Results of whatever scope the request had are stored under the leaderboard id, replacing
        // earlier results.
        if (m_cachedFriendScores.ContainsKey(request.leaderboardId)) 
        { 
            m_cachedFriendScores[request.leaderboardId] = scores; 
        } 
        else 
        { 
            m_cachedFriendScores.Add(request.leaderboardId, scores); 
        } 
 
        if (m_loadScoreRequestQueue.Count > 0) 
        { 
            ProcessNextLoadScoreRequest(); 
        } 
        else 
        { 
            m_isLoadingScore = false; 
        } 
    } 
 
    protected void HandleLoadScoresFailed(string reason) 
    {
        // A failure leaves the cached list for that leaderboard untouched.
        LoadScoresRequest request = m_loadScoreRequestQueue.Dequeue(); 
         
        if (request.callback != null) 
        { 
            request.callback(false, null); 
        } 
 
        if (m_loadScoreRequestQueue.Count > 0) 
        { 
            ProcessNextLoadScoreRequest(); 
        } 
        else 
        { 
            m_isLoadingScore = false; 
        } 
    } 
 
    // GameCenter callback 
    protected void HandleLoadPlayerProfilePhoto(string path) 
    { 
        string key = String.Empty; 
 
        // Finds the first cached entry whose id appears in the file path and moves the file into
        // the picture cache under that entry's portrait key; the outer break stops the search
        // after the first match.
        foreach (KeyValuePair<string, List<LeaderboardScore>> cachedListPair in m_cachedFriendScores) 
        { 
            foreach (LeaderboardScore cachedFreind in cachedListPair.Value) 
            { 
                if (path.Contains(cachedFreind.id)) 
                { 
                    key = cachedFreind.id; 
                    CacheProfilePicture(cachedFreind.portraitKey, path); 
                    break; 
                } 
            } 
 
            if (!String.IsNullOrEmpty(key)) 
            { 
                break; 
            } 
        } 
 
        // Reports true even when no cached entry matched the path.
        if (m_loadPlayerProfilePhotoCallback != null) 
        { 
            m_loadPlayerProfilePhotoCallback(true); 
        } 
    } 
 
    protected void HandleLoadPlayerProfilePhotoFailed(string reason) 
    { 
        if (m_loadPlayerProfilePhotoCallback != null) 
        { 
            m_loadPlayerProfilePhotoCallback(false); 
        }   
    } 
 
    private void ProcessNextSubmitScoreRequest() 
    { 
        m_isSubmittingScore = true; 
        // Peek rather than Dequeue keeps the request at the head, so the result handler can find
        // it.
        SubmitScoreRequest request = m_submitScoreRequestQueue.Peek();
        DoSubmitScore(request.leaderboardId, request.score);
    } 
 
    private void ProcessNextLoadScoreRequest() 
    { 
        m_isLoadingScore = true; 
        LoadScoresRequest request = m_loadScoreRequestQueue.Peek(); 
        DoLoadScores(request.leaderboardId, request.scope); 
    } 
 
    public void UpdateCachedFriendScores() 
    {
        // Keys are copied first because the loop assigns through the indexer, which would
        // invalidate an enumerator over the live key collection.
        List<string> leaderboardIds = new List<string>(m_cachedFriendScores.Keys);

        foreach (var leaderboardId in leaderboardIds) {
            // Get current saved score.
            List<Profile.LeaderboardEntry> scores = GameState.GetHighScoreEntries(leaderboardId);
            if(scores!=null && scores.Count>0)
            {
                // The first local entry is taken as the best score.
                Profile.LeaderboardEntry highestLocalScore = scores[0];
                List<LeaderboardScore> cachedScores = null;
                m_cachedFriendScores.TryGetValue(leaderboardId, out cachedScores);        
                // Only the player's own rows below the local best are removed. A cached 80 with a
                // local best of 100 removes that row; a cached 120, or a player absent from the
                // list, leaves it unchanged.
                int removedCount = cachedScores.RemoveAll(s => s.id == PlayerIdentifier && s.score < highestLocalScore.score);
                if (removedCount > 0) {
                    // One row at the local best replaces the removed ones, and Sort uses
                    // LeaderboardScore.CompareTo to restore descending score order.
                    cachedScores.Add(new LeaderboardScore() {id = PlayerIdentifier, name = PlayerName, score = highestLocalScore.score, portraitKey = PlayerPortraitKey});
                    cachedScores.Sort();
                    m_cachedFriendScores[leaderboardId] = cachedScores;
                }
            }

        }         
    } 

    private void OnFirstAuthenticate(bool success) 
    { 
        // Unsubscribes first, so it runs for the first sign-in result only, whether it succeeds or
        // not.
        OnAuthenticationFinished -= OnFirstAuthenticate; 
 
        if (success && LeaderboardIDs != null) 
        { 
            foreach (string leaderboardId in LeaderboardIDs) 
            { 
                // With a null callback and no cache, the results go through the queue and land in
                // the friend-score cache.
                LoadScores(leaderboardId, LeaderboardUserScope.Friends, null, false); 
            } 
        } 
    }
    public abstract string[] LeaderboardIDs {get;}

    /// <summary>
    /// Subclasses that override Awake need base.Awake to publish Instance and start sign-in.
    /// </summary>
    protected virtual void Awake()
    {
        Instance = this;
        // Subscribing before Authenticate matters: for an already signed-in player the event fires
        // inside Authenticate, so OnFirstAuthenticate must already be attached.
        OnAuthenticationFinished += OnFirstAuthenticate;
        Authenticate(false);
    }

    protected virtual void Update()
    {
    }
}
