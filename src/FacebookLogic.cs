/*
 * Wraps the Facebook SDK for social features: login, profile and friends, a scores leaderboard,
 * and star gifts sent as app requests. InitFB must run first; it persists the object across
 * scenes, restores the saved star count and starts FB.Init, whose completion triggers the
 * logged-in flow. Logging in requests the profile and the app's scores; ScoresCallback sorts
 * scores and fills a leaderboard window given through SetWindowFriend. Incoming requests tagged
 * "add star" are listed on a slider, and accepting one deletes it, grants a star and sends one
 * back to the sender. Results of most calls are kept in lastResponse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FacebookLogic : MonoBehaviour
{
    public RequestSliderItems requestSliderItems;

    private static FacebookLogic _instance;

    /// <summary>
    /// These lists and caches are static, so they are shared by every instance and survive object
    /// destruction.
    /// </summary>
    private static List<object> friends = null;

    private static Dictionary<string, string> profile = null;

    private static List<object> scores = null;

    private static List<object> apprequests = null;

    /// <summary>
    /// Caches profile pictures by user id so ScoresCallback fetches each user's picture at most
    /// once per run.
    /// </summary>
    private static Dictionary<string, Texture2D> friendImages = new Dictionary<string, Texture2D>();

    public GameObject frObj;

    private bool isInit;

    private bool profileRetried;

    private string lastResponse = string.Empty;

    private string status = "Ready";

    private string scoreSend = string.Empty;

    private Vector2 scroll;

    public string FriendSelectorTitle = "Select which friends you want to ask for a star";

    public string FriendSelectorMessage = "Derpsafs";

    public string FriendSelectorFilters = "[\"all\",\"app_users\",\"app_non_users\"]";

    /// <summary>
    /// Attached as data to every request this class sends; CallbackApprequests keeps only incoming
    /// requests whose data equals this text.
    /// </summary>
    public string FriendSelectorData = "add star";

    public string ApiQuery = string.Empty;

    private int mainWindowWidth = Screen.width - 30;

    /// <summary>
    /// Returns an existing instance found in the scene, or creates a new GameObject carrying one
    /// when none exists, so callers never receive null.
    /// </summary>
    public static FacebookLogic Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(FacebookLogic)) as FacebookLogic;
                if (!_instance)
                {
                    var obj = new GameObject("FacebookLogic");
                    _instance = obj.AddComponent(typeof(FacebookLogic)) as FacebookLogic;
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// isInit turns true only in OnInitComplete; once it has, later calls skip setup and just
    /// refresh incoming requests.
    /// </summary>
    public void InitFB()
    {
        if (this.isInit)
        {
            this.CallFBApprequests();
            return;
        }

        DontDestroyOnLoad(gameObject);
        Globals.FacebookC = this;
        if (PlayerPrefs.HasKey("CountStarFB"))
        {
            Globals.CountStarFB = PlayerPrefs.GetInt("CountStarFB");
        }

        this.CallFBInit();
    }

    private void CallFBInit()
    {
        FB.Init(this.OnInitComplete, this.OnHideUnity, null);
    }

    private void OnInitComplete()
    {
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
        this.isInit = true;
        if (FB.IsLoggedIn)
        {
            this.OnLoggedIn();
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }

    private void CallFBLogin()
    {
        FB.Login("email,publish_actions", this.LoginCallback);
        FbDebug.Log("Login");
    }

    private void LoginCallback(FBResult result)
    {
        if (FB.IsLoggedIn)
        {
            this.OnLoggedIn();
        }
    }

    private void CallFBLogout()
    {
        FB.Logout();
    }

    public void CallFBApprequests()
    {
        if (FB.IsLoggedIn)
        {
            // The null parameter cast picks the FB.API overload that takes a string dictionary.
            FB.API("me/apprequests", Facebook.HttpMethod.GET, this.CallbackApprequests, (Dictionary<string, string>)null);
        }
    }

    private void CallbackApprequests(FBResult result)
    {
        if (result.Error != null)
        {
            lastResponse = "Error Response:\n" + result.Error;
        }
        else
        {
            // Only requests whose data equals "add star" reach the slider; requiring the to and
            // from objects to be dictionaries, the casts would throw on any other shape.
            apprequests = (Util.DeserializeJSONApprequests(result.Text));
            if (apprequests.Count != 0)
            {
                requestSliderItems.gameObject.SetActive(true);
                foreach (IDictionary item in apprequests)
                {
                    if ((string)item["data"] == "add star")
                    {
                        var to = (Dictionary<string, object>)item["to"];
                        var from = (Dictionary<string, object>)item["from"];

                        requestSliderItems.AddItem((string)item["id"], (string)to["id"], (string)from["id"], (string)from["name"]);
                    }
                }
            }

            lastResponse = "Success Response:\n" + result.Text;
        }
    }

    /// <summary>
    /// Requires apprequests to have been loaded by CallbackApprequests, since the loop reads it
    /// directly.
    /// </summary>
    public void CallFBApprequestsDelete(string id)
    {
        FB.API("/" + id, Facebook.HttpMethod.DELETE, this.CallbackApprequestsDelete, (Dictionary<string, string>)null);
        // The star is granted when the delete is sent, not when it succeeds, so a failed delete
        // still adds one.
        AddStar(1);

        foreach (IDictionary item in apprequests)
        {
            Debug.Log((string)item["id"] + "     ==     " + id);
            if ((string)item["id"] == id)
            {
                var to = (Dictionary<string, object>)item["to"];
                var from = (Dictionary<string, object>)item["from"];
                Debug.Log("Open:" + (string)from["id"]);
                // Sends a star back to whoever sent the accepted request, closing the exchange.
                CallAppRequestAsFriendID((string)from["id"]);
            }
        }
    }

    private void CallbackApprequestsDelete(FBResult result)
    {
        if (result.Error != null)
        {
            lastResponse = "Error Response:\n" + result.Error;
        }
        else
        {
            Debug.Log(result.Text);
            // The reply to a DELETE is "true", not a request list, so apprequests is kept for the
            // requests still on the slider.
            lastResponse = "Success Response:\n" + result.Text;
        }
    }

    private void OnLoggedIn()
    {
        Debug.Log("Logged in. ID: " + FB.UserId);

        // Request player info and friends
        profileRetried = false;
        // profileRetried is reset per login so that each login gets one retry of this profile
        // request.
        FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", Facebook.HttpMethod.GET, CallbackOnLoggedIn);
        QueryScores();
    }

    private void CallbackOnLoggedIn(FBResult result)
    {
        if (result.Error != null)
        {
            FbDebug.Error(result.Error);
            // Let's just try again, once a login
            if (!profileRetried)
            {
                profileRetried = true;
                // Only a single retry is made; a second error just logs and returns.
                FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", Facebook.HttpMethod.GET, CallbackOnLoggedIn);
            }
            return;
        }

        profile = Util.DeserializeJSONProfile(result.Text);
        friends = Util.DeserializeJSONFriends(result.Text);
    }

    /// <summary>
    /// Stores the total under the same PlayerPrefs key that InitFB reads and that Globals.AddStar
    /// writes, so the count survives restarts.
    /// </summary>
    public void AddStar(int count)
    {
        Globals.CountStarFB += count;
        PlayerPrefs.SetInt("CountStarFB", Globals.CountStarFB);
    }

    private void QueryScores()
    {
        FB.API("/" + FBSettings.AppId + "/scores?fields=score,user.limit(3)", Facebook.HttpMethod.GET, ScoresCallback);
    }

    /// <summary>
    /// Convert.ToInt32 accepts the score whether the JSON parser produced it as a long, double or
    /// string.
    /// </summary>
    private int getScoreFromEntry(object obj)
    {
        Dictionary<string, object> entry = (Dictionary<string, object>)obj;
        return System.Convert.ToInt32(entry["score"]);
    }

    public void SendScoresFB(int score)
    {
        if (FB.IsLoggedIn)
        {
            var query = new Dictionary<string, string>();
            query["score"] = score.ToString();

            FB.API("/me/scores", Facebook.HttpMethod.POST, delegate(FBResult r)
            {
                lastResponse = "Result: " + query["score"] + " " + r.Text;
                FbDebug.Log("Result:  " + r.Text);
                // Re-querying after posting refreshes the leaderboard with the new score.
                QueryScores();
            }, query);
        }
    }

    private void ScoresCallback(FBResult result)
    {
        FbDebug.Log("ScoresCallback");
        if (result.Error != null)
        {
            FbDebug.Error(result.Error);
            return;
        }

        // Replaced wholesale on each reply, so SetWindowFriend always shows the latest result.
        scores = new List<object>();
        lastResponse = result.Text;
        var scoresList = Util.DeserializeScores(result.Text);

        foreach (var score in scoresList)
        {
            var entry = (Dictionary<string, object>)score;
            var user = (Dictionary<string, object>)entry["user"];
            string userId = (string)user["id"];

            scores.Add(entry);
            if (!friendImages.ContainsKey(userId))
            {
                FB.API(Util.GetPictureURL(userId, 128, 128), Facebook.HttpMethod.GET, delegate(FBResult pictureResult)
                {
                    if (pictureResult.Error != null)
                    {
                        FbDebug.Error(pictureResult.Error);
                    }
                    else if (!friendImages.ContainsKey(userId))
                    {
                        friendImages.Add(userId, pictureResult.Texture);
                    }
                });
            }
        }

        scores.Sort(delegate(object firstObj, object secondObj)
        {
            // Negating the comparison sorts highest first: for scores 50 and 80, CompareTo gives
            // -1, negated to 1, so 80 comes before 50.
            return -getScoreFromEntry(firstObj).CompareTo(getScoreFromEntry(secondObj));
        });

        // Refreshes a leaderboard window remembered from an earlier SetWindowFriend call.
        if (frObj != null)
            SetWindowFriend(frObj);
    }

    public void CallAppRequestAsFriendSelector()
    {
        this.FriendSelectorMessage = "Send me a star, please";
        FB.AppRequest(this.FriendSelectorMessage, null, this.FriendSelectorFilters, null, null, this.FriendSelectorData, this.FriendSelectorTitle, this.Callback);
    }

    public void CallAppRequestAsFriendID(string id)
    {
        this.FriendSelectorMessage = "Here's a star for you. Could you send me one too, please ?";
        string[] toSelectorFriendsID = { id };
        FB.AppRequest(this.FriendSelectorMessage, toSelectorFriendsID, string.Empty, null, null, this.FriendSelectorData, this.FriendSelectorTitle, this.Callback);
    }

    private void Callback(FBResult result)
    {
        if (result.Error != null)
        {
            lastResponse = "Error Response:\n" + result.Error;
        }
        else if (!ApiQuery.Contains("/picture"))
        {
            lastResponse = "Success Response:\n" + result.Text;
        }
        else
        {
            lastResponse = "Success Response:\n";
        }
    }

    private void CallFBAPI()
    {
        FB.API(this.ApiQuery, Facebook.HttpMethod.GET, this.Callback);
    }

    /// <summary>
    /// Acts as a toggle: logs in when logged out and logs out when logged in, and does nothing
    /// before init completes.
    /// </summary>
    public void FacebookLogin()
    {
        if (isInit)
        {
            if (!FB.IsLoggedIn)
            {
                this.CallFBLogin();
                this.status = "Login called";
            }
            else
            {
                this.CallFBLogout();
            }
        }
    }

    public void FacebookLogout()
    {
        if (FB.IsLoggedIn)
        {
            this.CallFBLogout();
        }
    }

    /// <summary>
    /// Remembering the window lets ScoresCallback refill it after later score queries. Entry i
    /// (from 0) fills children Name(i+1), Score(i+1) and Quad(i+1), so the window needs one such
    /// set per score entry or Find returns null.
    /// </summary>
    public void SetWindowFriend(GameObject objWindow)
    {
        frObj = objWindow;
        if (scores != null)
        {
            int i = 0;
            foreach (var score in scores)
            {
                var entry = (Dictionary<string, object>)score;
                var user = (Dictionary<string, object>)entry["user"];
                string fullName = (string)user["name"];

                // Only the first word of the name is shown, for example "Anna Smith" becomes
                // "Anna" followed by a newline.
                string name = fullName.Split(' ')[0] + "\n";
                string scoreText = string.Empty + entry["score"];


                Debug.Log(string.Empty + name + "      " + scoreText);
                tk2dTextMesh nameMesh = objWindow.transform.Find("Name" + (i + 1)).GetComponent<tk2dTextMesh>();
                objWindow.transform.Find("Name" + (i + 1)).gameObject.SetActive(true);
                nameMesh.text = name;
                nameMesh.Commit();

                tk2dTextMesh scoreMesh = objWindow.transform.Find("Score" + (i + 1)).GetComponent<tk2dTextMesh>();
                objWindow.transform.Find("Score" + (i + 1)).gameObject.SetActive(true);
                scoreMesh.text = scoreText;
                scoreMesh.Commit();

                Material material = objWindow.transform.Find("Quad" + (i + 1)).GetComponent<Renderer>().material;
                objWindow.transform.Find("Quad" + (i + 1)).gameObject.SetActive(true);
                // The material is captured per entry, so each picture lands in its own quad even
                // though replies arrive later and out of order.
                FB.API(Util.GetPictureURL((string)user["id"], 128, 128), Facebook.HttpMethod.GET, delegate(FBResult pictureResult)
                {
                    if (pictureResult.Error != null)
                    {
                        FbDebug.Error(pictureResult.Error);
                    }
                    else
                    {
                        material.mainTexture = pictureResult.Texture;
                    }
                });

                i++;
            }
        }
    }

    public void PostWall()
    {
        StartCoroutine(TakeScreenshot());
    }

    private IEnumerator TakeScreenshot()
    {
        // Waiting for the end of the frame lets ReadPixels copy the fully rendered frame instead
        // of a partial one.
        yield return new WaitForEndOfFrame();

        var width = Screen.width;
        var height = Screen.height;
        var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        byte[] screenshot = tex.EncodeToPNG();
        // The PNG bytes are already encoded, so the texture is destroyed at once to free its
        // memory.
        Destroy(tex);

        var wwwForm = new WWWForm();
        wwwForm.AddBinaryData("image", screenshot, "post.png");
        wwwForm.AddField("message", string.Empty);
        // The screenshot is uploaded as the "image" field with an empty caption.
        FB.API("me/photos", Facebook.HttpMethod.POST, Callback, wwwForm);
    }

    private void LabelAndTextField(string label, ref string text)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label, GUILayout.MaxWidth(150));
        text = GUILayout.TextField(text);
        GUILayout.EndHorizontal();
    }

    public bool IsLoggedIn
    {
        get { return FB.IsLoggedIn; }
    }
}
