// Stand-in for the Facebook SDK plug-in (FB, FBResult, FbDebug, FBSettings): a plain in-memory
// stand-in with a local social graph; it makes no network call. Callbacks come a frame later.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }
}

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);

public class FBResult
{
    public FBResult(string text, string error = null) { Text = text; Error = error; }
    public string Text { get; private set; }
    public string Error { get; private set; }
    public Texture2D Texture { get; set; }
}

public static class FbDebug
{
    public static void Log(string msg) { Debug.Log(msg); }
    public static void Error(string msg) { Debug.LogError(msg); }
}

public static class FBSettings
{
    public static string AppId = "200000";
}

/// <summary>A stored app request (a star request between the player and a friend).</summary>
public class FBRequest
{
    public string Id, FromId, FromName, ToId, ToName, Data, Message;
}

public static class FB
{
    const string PlayerId = "100001", PlayerName = "Player";
    static bool loggedIn;
    static int nextId;
    static readonly Dictionary<string, string> friends = new Dictionary<string, string>(); // id -> name
    static readonly Dictionary<string, int> scores = new Dictionary<string, int>();       // user id -> score
    static readonly JavaScriptSerializer json = new JavaScriptSerializer();

    /// <summary>Host/tests: every stored request, to and from the player.</summary>
    public static List<FBRequest> Requests = new List<FBRequest>();
    /// <summary>Host/tests: images posted to me/photos.</summary>
    public static List<byte[]> Photos = new List<byte[]>();

    public static bool IsLoggedIn { get { return loggedIn; } }
    public static string UserId { get { return loggedIn ? PlayerId : ""; } }

    /// <summary>
    /// onHideUnity and authResponse are ignored here, while the real SDK calls onHideUnity when it
    /// hides or shows the game.
    /// </summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        Engine.Later(() => { if (onInitComplete != null) onInitComplete(); });
    }

    /// <summary>
    /// No login dialog appears and scope is ignored: every call logs the player in, whereas the
    /// real SDK asks the user and grants only the permissions that scope names.
    /// </summary>
    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        Engine.Later(() =>
        {
            loggedIn = true;
            Reply(callback, new FBResult(json.Serialize(new Dictionary<string, object> { { "is_logged_in", true }, { "user_id", PlayerId } })));
        });
    }

    public static void Logout() { loggedIn = false; }

    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        FBResult r = Answer(query, method, formData, null);
        Engine.Later(() => Reply(callback, r));
    }

    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, WWWForm form)
    {
        FBResult r = Answer(query, method, null, form);
        Engine.Later(() => Reply(callback, r));
    }

    /// <summary>Stores a request from the player to each friend in `to`, or, with none named, to every
    /// friend (the friend selector's stand-in).</summary>
    public static void AppRequest(string message, string[] to = null, string filters = "", string[] excludeIds = null,
        int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        FBResult r;
        if (!loggedIn) r = new FBResult("", "not logged in");
        else
        {
            // filters, excludeIds, maxRecipients and title are ignored here; the real SDK's
            // request dialog uses them to choose and limit the recipients.
            string[] ids = to != null && to.Length > 0 ? to : friends.Keys.ToArray();
            string batch = NewId();
            foreach (string id in ids)
                Requests.Add(new FBRequest { Id = batch + "_" + id, FromId = PlayerId, FromName = PlayerName, ToId = id, ToName = NameOf(id), Data = data, Message = message });
            Debug.Log("Facebook: request \"" + message + "\" sent to " + string.Join(", ", ids.Select(NameOf)));
            r = new FBResult(json.Serialize(new Dictionary<string, object> { { "request", batch }, { "to", ids } }));
        }
        Engine.Later(() => Reply(callback, r));
    }

    // ---- host / tests ----

    /// <summary>Adds a friend to the graph (same name twice = same friend); returns the id.</summary>
    public static string AddFriend(string name)
    {
        foreach (var f in friends) if (f.Value == name) return f.Key;
        string id = (100002 + friends.Count).ToString();
        friends[id] = name;
        return id;
    }

    /// <summary>That friend sends the player a star request (data "add star").</summary>
    public static void FriendRequestsStar(string friendId)
    {
        Requests.Add(new FBRequest { Id = NewId() + "_" + PlayerId, FromId = friendId, FromName = NameOf(friendId), ToId = PlayerId, ToName = PlayerName, Data = "add star", Message = "Here's a star for you" });
    }

    /// <summary>That friend has posted this score to the game from their own device.</summary>
    public static void FriendPostsScore(string friendId, int score) { scores[friendId] = score; }

    /// <summary>Tests: logged out, empty graph.</summary>
    public static void Reset()
    {
        loggedIn = false; nextId = 0;
        friends.Clear(); scores.Clear(); Requests.Clear(); Photos.Clear();
    }

    // ---- graph ----

    static string NewId() { return (500001 + nextId++).ToString(); }

    static string NameOf(string id)
    {
        string n;
        return id == PlayerId ? PlayerName : friends.TryGetValue(id, out n) ? n : id;
    }

    static Dictionary<string, object> User(string id, string key = "name")
    {
        return new Dictionary<string, object> { { "id", id }, { key, NameOf(id) } };
    }

    static void Reply(FacebookDelegate callback, FBResult r) { if (callback != null) callback(r); }

    static FBResult Answer(string query, Facebook.HttpMethod method, Dictionary<string, string> formData, WWWForm form)
    {
        if (!loggedIn) return new FBResult("", "not logged in");
        string path = query.TrimStart('/').Split('?')[0];
        // Any picture query gets a blank 128x128 texture, not the user's profile image that the
        // real Graph API returns.
        if (method == Facebook.HttpMethod.GET && query.Contains("/picture"))
            return new FBResult("") { Texture = new Texture2D(128, 128, TextureFormat.RGB24, false) };
        if (method == Facebook.HttpMethod.GET && path == "me")
        {
            var me = User(PlayerId, "first_name");
            me["friends"] = new Dictionary<string, object> { { "data", friends.Keys.Select(id => User(id, "first_name")).ToList() } };
            return new FBResult(json.Serialize(me));
        }
        if (method == Facebook.HttpMethod.GET && path == FBSettings.AppId + "/scores")
        {
            // Highest first, at most the number that the query's limit(N) names.
            Match limit = Regex.Match(query, @"limit\((\d+)\)");
            return Data(scores.OrderByDescending(s => s.Value).Take(limit.Success ? int.Parse(limit.Groups[1].Value) : scores.Count)
                .Select(s => new Dictionary<string, object> { { "score", s.Value }, { "user", User(s.Key) } }));
        }
        if (method == Facebook.HttpMethod.POST && path == "me/scores" && formData != null && formData.ContainsKey("score"))
        {
            scores[PlayerId] = int.Parse(formData["score"]);
            return new FBResult("true");
        }
        if (method == Facebook.HttpMethod.GET && path == "me/apprequests")
            return Data(Requests.Where(q => q.ToId == PlayerId).Select(q => new Dictionary<string, object> {
                { "id", q.Id }, { "data", q.Data }, { "from", User(q.FromId) }, { "to", User(q.ToId) }, { "message", q.Message } }));
        if (method == Facebook.HttpMethod.DELETE && Requests.RemoveAll(q => q.Id == path) > 0)
            return new FBResult("true");
        if (method == Facebook.HttpMethod.POST && path == "me/photos" && form != null)
        {
            Photos.Add(form.Files.Count > 0 ? form.Files[0].data : new byte[0]);
            return new FBResult(json.Serialize(new Dictionary<string, object> { { "id", NewId() } }));
        }
        return new FBResult("", "unsupported query: " + method + " " + query);
    }

    static FBResult Data(IEnumerable<Dictionary<string, object>> items)
    {
        return new FBResult(json.Serialize(new Dictionary<string, object> { { "data", items.ToList() } }));
    }
}
