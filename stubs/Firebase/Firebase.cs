// Stand-in for the Firebase Unity SDK (App, Realtime Database, Auth, Analytics, Messaging,
// Unity.Editor): the database is a JSON tree kept in a file (FIREBASE_DATABASE, else
// firebase-database.json under persistentDataPath); every task is done at once, and faulted
// when the file can't be read (as the SDK's are when the network is down).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase
{
    public sealed class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        /// <summary>
        /// Only logs here; the SDK sets the database URL used in the editor.
        /// </summary>
        public static void SetEditorDatabaseUrl(FirebaseApp app, string url) => Debug.Log("Database URL: " + url);
    }
}

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();
        public DatabaseReference RootReference => new DatabaseReference(new string[0]);

        public static string FilePath
        {
            get
            {
                var f = Environment.GetEnvironmentVariable("FIREBASE_DATABASE");
                return string.IsNullOrEmpty(f) ? Path.Combine(Application.persistentDataPath, "firebase-database.json") : f;
            }
        }
        internal static JObject Read() => File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
        internal static void Write(JObject root) => File.WriteAllText(FilePath, root.ToString());
    }

    public sealed class DatabaseReference
    {
        readonly string[] _path;
        internal DatabaseReference(string[] path) { _path = path; }
        public string Key => _path.LastOrDefault();
        public DatabaseReference Child(string path) => new DatabaseReference(_path.Concat(path.Split('/')).ToArray());

        public Task<DataSnapshot> GetValueAsync()
        {
            JToken t;
            try { t = FirebaseDatabase.Read(); } catch (Exception e) { return Task.FromException<DataSnapshot>(e); }
            foreach (var p in _path) t = t is JObject o ? o[p] : null;
            return Task.FromResult(new DataSnapshot(Key, t));
        }

        public Task SetValueAsync(object value) => Put(value == null ? null : JToken.FromObject(value));
        public Task RemoveValueAsync() => Put(null);

        Task Put(JToken value)
        {
            JObject root;
            try { root = FirebaseDatabase.Read(); } catch (Exception e) { return Task.FromException(e); }
            JObject node = root;
            for (int i = 0; i < _path.Length - 1; i++)
            {
                if (node[_path[i]] is not JObject next) { if (value == null) return Task.CompletedTask; node[_path[i]] = next = new JObject(); }
                node = next;
            }
            if (value == null) node.Remove(_path[_path.Length - 1]);
            else node[_path[_path.Length - 1]] = value;
            FirebaseDatabase.Write(root);
            return Task.CompletedTask;
        }
    }

    public sealed class DataSnapshot
    {
        readonly JToken _t;
        internal DataSnapshot(string key, JToken t) { Key = key; _t = t; }
        public string Key { get; }
        public bool Exists => _t != null && _t.Type != JTokenType.Null;
        /// <summary>
        /// An object or array node gives its JSON text here; the Firebase SDK gives a dictionary or
        /// list of its children instead.
        /// </summary>
        public object Value => _t is JValue v ? v.Value : _t?.ToString();
        public IEnumerable<DataSnapshot> Children => _t is JObject o ? o.Properties().Select(p => new DataSnapshot(p.Name, p.Value)).ToList() : new List<DataSnapshot>();
        /// <summary>
        /// Only a single key is looked up here, so "a/b" matches nothing; the SDK's Child follows a
        /// relative path with slashes.
        /// </summary>
        public DataSnapshot Child(string path) => new DataSnapshot(path, _t is JObject o ? o[path] : null);
    }
}

namespace Firebase.Auth
{
    public sealed class Credential { internal string token; }
    public static class FacebookAuthProvider { public static Credential GetCredential(string accessToken) => new Credential { token = accessToken }; }
    public sealed class FirebaseUser { public string UserId { get; internal set; } }

    public sealed class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();
        /// <summary>Signs in with the Facebook token; the user is named after it.</summary>
        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            if (string.IsNullOrEmpty(credential.token)) return Task.FromException<FirebaseUser>(new InvalidOperationException("no token"));
            // Any non-empty token is accepted without being verified, unlike the real service.
            return Task.FromResult(new FirebaseUser { UserId = "fb-" + credential.token });
        }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static readonly List<string> Logged = new List<string>();
        public static void LogEvent(string name) { Logged.Add(name); Debug.Log("Analytics: " + name); }
        public static void LogEvent(string name, string parameter, double value) { Logged.Add(name); Debug.Log($"Analytics: {name} {parameter}={value}"); }
    }
}

namespace Firebase.Messaging
{
    public static class FirebaseMessaging { }
}
