/*
 * Checks that Util's JSON readers return lists and dictionaries that callers can cast to
 * Dictionary<string, object> and index by key. Input that is not the expected shape yields an
 * empty list. A profile keeps only its top-level fields, while its friends are read separately
 * from the nested friends.data array.
 */
using System.Collections;
using System.Collections.Generic;
using Xunit;

public class UtilTests
{
    [Fact]
    public void EachGraphReplyIsReadAsTheCallersCastIt()
    {
        var requests = Util.DeserializeJSONApprequests(
            "{\"data\":[{\"id\":\"7_1\",\"data\":\"add star\",\"from\":{\"id\":\"2\",\"name\":\"Ann Lee\"},\"to\":{\"id\":\"1\",\"name\":\"Me\"}}]}");
        var request = (IDictionary)requests[0];
        Assert.Equal("add star", (string)request["data"]);
        Assert.Equal("Ann Lee", (string)((Dictionary<string, object>)request["from"])["name"]);

        // A reply that is not an object with a data array, such as a bare true or an error object,
        // yields an empty list rather than failing.
        Assert.Empty(Util.DeserializeJSONApprequests("true"));
        Assert.Empty(Util.DeserializeScores("{\"error\":\"x\"}"));

        var scores = Util.DeserializeScores("{\"data\":[{\"score\":120,\"user\":{\"id\":\"2\",\"name\":\"Ann\"}},{\"score\":80,\"user\":{\"id\":\"3\",\"name\":\"Bob\"}}]}");
        Assert.Equal(2, scores.Count);
        Assert.Equal("Bob", (string)((Dictionary<string, object>)((Dictionary<string, object>)scores[1])["user"])["name"]);

        const string me = "{\"id\":\"1\",\"first_name\":\"Me\",\"friends\":{\"data\":[{\"first_name\":\"Ann\",\"id\":\"2\"}]}}";
        var profile = Util.DeserializeJSONProfile(me);
        Assert.Equal("1", profile["id"]);
        Assert.Equal("Me", profile["first_name"]);
        // The nested friends object is left out of the profile; DeserializeJSONFriends reads it
        // instead.
        Assert.False(profile.ContainsKey("friends"));
        Assert.Equal("Ann", (string)((Dictionary<string, object>)Util.DeserializeJSONFriends(me)[0])["first_name"]);
        Assert.Empty(Util.DeserializeJSONFriends("{\"id\":\"1\"}"));

        // The picture path is built from the id, width and height, so id "2" at 128 by 128 gives
        // the path shown.
        Assert.Equal("/2/picture?width=128&height=128", Util.GetPictureURL("2", 128, 128));
    }
}
