using System.Collections.Generic;
using System.Web.Script.Serialization;

/// <summary>
/// Reads the Graph API replies that FacebookLogic and RequestSliderItems ask for. Objects come back
/// as Dictionary&lt;string, object&gt; and lists as List&lt;object&gt;.
/// </summary>
public static class Util
{
	private static readonly JavaScriptSerializer _serializer = new JavaScriptSerializer();

	public static string GetPictureURL(string facebookID, int width, int height)
	{
		return "/" + facebookID + "/picture?width=" + width + "&height=" + height;
	}

	/// <summary>
	/// The "data" list of a reply; a reply without one, such as a DELETE's "true", gives an empty list.
	/// </summary>
	private static List<object> DataList(object reply)
	{
		var obj = reply as Dictionary<string, object>;
		object data;
		if (obj == null || !obj.TryGetValue("data", out data) || !(data is object[]))
			return new List<object>();
		return new List<object>((object[])data);
	}

	public static List<object> DeserializeJSONApprequests(string response)
	{
		return DataList(_serializer.DeserializeObject(response));
	}

	public static List<object> DeserializeScores(string response)
	{
		return DataList(_serializer.DeserializeObject(response));
	}

	public static List<object> DeserializeJSONFriends(string response)
	{
		var profile = _serializer.DeserializeObject(response) as Dictionary<string, object>;
		object friends;
		if (profile == null || !profile.TryGetValue("friends", out friends))
			return new List<object>();
		return DataList(friends);
	}

	/// <summary>
	/// The profile's plain fields, such as id and first_name.
	/// </summary>
	public static Dictionary<string, string> DeserializeJSONProfile(string response)
	{
		var profile = new Dictionary<string, string>();
		var reply = _serializer.DeserializeObject(response) as Dictionary<string, object>;
		if (reply != null)
		{
			foreach (var pair in reply)
			{
				if (pair.Value is string)
					profile[pair.Key] = (string)pair.Value;
			}
		}
		return profile;
	}
}
