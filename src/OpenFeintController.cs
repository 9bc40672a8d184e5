/*
 * Keeps one persistent controller object and exposes static calls that initialize OpenFeint,
 * unlock achievements, submit scores, open the dashboard and read leaderboard scores through a
 * shared OpenFeintFacade. The facade is created in Start, so the static calls depend on that
 * having run. Most calls do nothing in the editor, and the achievement and score calls also
 * require a logged-in user.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OpenFeintController : MonoBehaviour {
    private const string appName = "M.U.S.E.";
    private const string key = "YOUR_OPENFEINT_KEY";
    private const string secret = "YOUR_OPENFEINT_SECRET";
    private const string id = "YOUR_OPENFEINT_APP_ID";
    static OpenFeintFacade openFeint;
		
    static OpenFeintController instance;
	
    /// <summary>
    /// The first controller to wake becomes the instance and survives scene loads; any later copy
    /// destroys its whole GameObject.
    /// </summary>
    void Awake()
    {
        if(instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else {
            Destroy(this.gameObject);
        }
    }
		
    // Use this for initialization
    void Start () {
        openFeint = new OpenFeintFacade();
        Init();
    }
    
    public static void Init () {
        if (!Application.isEditor)
        {
            // Init is sent only when the user is neither logged in nor already initialized.
            if (!(openFeint.isUserLoggedIn() || openFeint.isInitialized()))
            {
                Debug.Log ("---- INIT OpenFeint ----");
                openFeint.Init (appName, key, secret, id, 1);
            }
        }
    }

    public static void ReportChievo (int chievoId)
    {
        if (!Application.isEditor)
        {
            if (openFeint.isUserLoggedIn ())
            {
                openFeint.UnlockAchievement (chievoId);
            }
        }
    }

    public static void ReportScore (int score, string leaderboard) {
        if (!Application.isEditor)
        {
            // Without a logged-in user the score is not submitted and nothing else happens.
            if (openFeint.isUserLoggedIn ())
            {
                openFeint.SubmitScore (leaderboard, score);
            }
        }
    }

    public static void ViewDashboard()
    {
        if (!Application.isEditor)
        {
            openFeint.OpenDashboard ();
        }
    }

    public static void ViewLeaderboard (string leaderboard)
    {
        if (openFeint.isUserLoggedIn ())
        {
            openFeint.LaunchDashboardWithLeaderboardID (leaderboard);
        }
    }

    /// <summary>
    /// Returns null in the editor, when no user is logged in, or when the facade returns no list;
    /// returns an empty list when the list has zero entries.
    /// </summary>
    public static List<GameCenterScore> RetrieveLeaderboardScores(string leaderboardId)
    {
        if (Application.isEditor)
        {
            return null;
        }
        if (openFeint.isUserLoggedIn ())
        {
            AndroidJavaObject scores = openFeint.GetHighScoresFromLeaderBoardId(leaderboardId);
            if(scores != null)
            {
                Debug.Log("got this far!");
                int size = scores.Call<int>("size");
                if(size > 0)
                {
                    List<GameCenterScore> retVal = new List<GameCenterScore>();
                    for(int index = 0; index < size; index++)
                    {
                        // Only value and alias are read from the Java entry; every other key gets
                        // the same fixed value for each score.
                        Hashtable table = new Hashtable();
                        table.Add("category", "f");
                        table.Add("formattedValue", "f");
                        table.Add("rank", 0);
                        table.Add("date", 0);
                        table.Add("isFriend", true);
                        table.Add("playerId", 0);
                        AndroidJavaObject currentObj = scores.Call<AndroidJavaObject>("get", index);
                        // The Java long score is cast to int, so values beyond the int range wrap,
                        // e.g. 2147483648 becomes -2147483648.
                        table.Add("value", (int)currentObj.Get<long>("score"));
                        AndroidJavaObject user = currentObj.Get<AndroidJavaObject>("user");
                        table.Add("alias", user.Get<string>("name"));
                        retVal.Add(new GameCenterScore(table));
                    }
                    Debug.Log("!!!!!");
                    return retVal;
                }
                return new List<GameCenterScore>();
            }
        }
        return null;
    }
    
}
