// Stand-in for the Facebook SDK for Unity (FB, FBResult, its delegates and Facebook.MiniJSON):
// a sign-in service and Graph API kept in memory. The login dialog's answer is set by the host
// or a test; the scores held answer the leaderboards, which the host may seed with other players.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isGameShown);

public enum HttpMethod { GET, POST }

public class FBResult
{
    public readonly string Text, Error;
    public Texture2D Texture;

    public FBResult(string text, string error = null) { Text = text; Error = error; }
}

public static class FB
{
    public enum LoginAnswer { Accept, Cancel, Fail }

    /// <summary>What the player answers at the next login dialog.</summary>
    public static LoginAnswer loginAnswer;
    public const string localPlayerId = "1";
    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; } = "";

    /// <summary>Players by id, with their names and held scores.</summary>
    public static readonly Dictionary<string, string> names = new Dictionary<string, string>();
    public static readonly Dictionary<string, int> scores = new Dictionary<string, int>();
    public static readonly List<byte[]> photos = new List<byte[]>();
    public static readonly List<string> likes = new List<string>(), posts = new List<string>();

    internal static void Reset()
    {
        IsLoggedIn = false;
        UserId = "";
        loginAnswer = LoginAnswer.Accept;
        names.Clear();
        names[localPlayerId] = "Local Player";
        scores.Clear();
        photos.Clear();
        likes.Clear();
        posts.Clear();
    }

    static FB() { Reset(); }

    /// <summary>
    /// onHideUnity is never called, and onInitComplete runs before Init returns; the real SDK calls
    /// back only once it has finished initialising.
    /// </summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) { onInitComplete(); }

    /// <summary>
    /// The scope is ignored and no dialog appears; loginAnswer alone decides the result, where the
    /// real SDK asks the player.
    /// </summary>
    public static void Login(string scope, FacebookDelegate callback)
    {
        if (loginAnswer == LoginAnswer.Fail)
        {
            callback(new FBResult("", "login failed"));
            return;
        }
        if (loginAnswer == LoginAnswer.Accept)
        {
            IsLoggedIn = true;
            UserId = localPlayerId;
        }
        callback(new FBResult(""));
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        callback?.Invoke(Graph(query, method, formData, null));
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm formData)
    {
        callback?.Invoke(Graph(query, method, null, formData));
    }

    /// <summary>
    /// Answers only the few paths below, from memory, and gives any other request an error; the
    /// real Graph API is a web service.
    /// </summary>
    static FBResult Graph(string query, HttpMethod method, Dictionary<string, string> fields, WWWForm form)
    {
        if (!IsLoggedIn) return new FBResult("", "not logged in");
        string[] path = query.Trim('/').Split('/');
        bool post = method == HttpMethod.POST;
        if (query == "me/scores" && post)
        {
            scores[UserId] = int.Parse(fields["score"]);
            return new FBResult("true");
        }
        if ((query == "me/scores" || query == "/app/scores") && !post)
            return new FBResult(JsonSerializer.Serialize(new
            {
                data = scores.Where(s => query == "/app/scores" || s.Key == UserId)
                    .Select(s => new { score = s.Value, user = new { id = s.Key, name = names[s.Key] } })
            }));
        if (query == "me/photos" && post)
        {
            photos.Add(form.files["image"]);
            return new FBResult("{\"id\":\"photo" + photos.Count + "\"}");
        }
        if (path.Length == 2 && path[1] == "likes" && post)
        {
            likes.Add(path[0]);
            return new FBResult("true");
        }
        if (path.Length == 2 && path[1] == "picture" && !post)
            return names.ContainsKey(path[0]) ? new FBResult("") { Texture = new Texture2D(50, 50) } : new FBResult("", "unknown user " + path[0]);
        return new FBResult("", "unsupported request " + method + " " + query);
    }

    /// <summary>
    /// Only the link is kept, and the other arguments are ignored; the real SDK shows a feed dialog
    /// to the player.
    /// </summary>
    public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
        string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
    {
        if (!IsLoggedIn)
        {
            callback(new FBResult("", "not logged in"));
            return;
        }
        posts.Add(link);
        callback(new FBResult("{\"id\":\"post" + posts.Count + "\"}"));
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>Objects, arrays, long, double, string, bool and null.</summary>
        public static object Deserialize(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json)) return Value(document.RootElement);
        }

        static object Value(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Value).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
