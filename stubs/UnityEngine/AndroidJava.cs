// Stand-in for Unity's Android Java bridge (AndroidJavaObject/Class): the Java classes the game names, simulated by class name.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DG.Tweening.Core;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal const string Player = "com.unity3d.player.UnityPlayer", Activity = "com.unity3d.player.UnityPlayerActivity",
            Log = "android.util.Log", JString = "java.lang.String", Adapter = "com.hawk.hawksdk.HAWK_ADS_Adapter",
            Alarm = "com.solvario.notify.AlarmHelper";
        static readonly string[] AdNames = { "controller", "interstitial", "rewardvideo", "banner" };

        protected readonly string cls;
        internal string text;
        bool disposed;
        JObject callbacks;
        readonly HashSet<int> loaded = new HashSet<int>();

        /// <summary>
        /// Only java.lang.String, the ads adapter and the activity can be built here, and any other
        /// name throws, whereas the real bridge instantiates any Java class present on the device.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            cls = className;
            if (className == JString) text = args.Length > 0 ? Str(args[0]) : "";
            else if (className == Adapter) Debug.Log("[Ads] adapter created");
            else if (className != Activity) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        internal AndroidJavaObject(bool isClass, string className)
        {
            cls = className;
            if (!new[] { Player, Log, Alarm }.Contains(className))
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        /// <summary>
        /// Dispose only sets a flag that makes later calls throw ObjectDisposedException, rather
        /// than releasing a Java reference as Unity does.
        /// </summary>
        public void Dispose() => disposed = true;

        protected AndroidJavaException NoSuch(string kind, string name) =>
            new AndroidJavaException("java.lang.NoSuch" + kind + "Error: no " + kind.ToLower() + " with name='" + name + "' in class " + cls);

        protected void Check()
        {
            if (disposed) throw new ObjectDisposedException(cls);
        }

        internal static string Str(object o) => o is AndroidJavaObject j ? j.text : o?.ToString();

        public void Call(string methodName, params object[] args) => Invoke(methodName, args);

        public T Call<T>(string methodName, params object[] args) => (T)Invoke(methodName, args);

        object Invoke(string m, object[] a)
        {
            Check();
            // The runnable runs at once on the calling thread, whereas on Android runOnUiThread
            // queues it to the UI thread.
            if (cls == Activity && m == "runOnUiThread") { ((AndroidJavaRunnable)a[0])(); return null; }
            if (cls == Activity && m == "moveTaskToBack") { Debug.Log("[Android] moveTaskToBack"); return true; }
            if (cls == Adapter) return Ad(m, a);
            throw NoSuch("Method", m);
        }

        object Ad(string m, object[] a)
        {
            var j = a.Length > 0 ? JObject.Parse(Str(a[0])) : new JObject();
            int t = (int?)j["ad_type"] ?? 0;
            string pen = (string)j["penetrate"] ?? "";
            string n = AdNames[Math.Max(0, Math.Min(3, t + 1))] + (pen == "" ? "" : " " + pen);
            switch (m)
            {
                case "onCreate":
                    Debug.Log("[Ads] onCreate " + j["app_key"]);
                    return null;
                case "initInterface":
                    callbacks = j;
                    Debug.Log("[Ads] initInterface " + j["gameObjectName"]);
                    Send("onAdLoadSuccess", -1, "", 1);
                    return null;
                case "isLoaded":
                    return loaded.Contains(t);
                case "LoadAd":
                    Debug.Log("[Ads] load " + n);
                    DOTweenComponent.Later(() => loaded.Add(t));
                    Send("onAdLoadSuccess", t, pen, 1);
                    return null;
                case "Show":
                    if (!loaded.Contains(t)) { Debug.Log("[Ads] show " + n + ": not loaded"); return null; }
                    Debug.Log("[Ads] show " + n);
                    Send("onAdShow", t, pen, 1);
                    if (t == 2) return null;
                    loaded.Remove(t);
                    if (t == 1) Send("onAdShowFinish", t, pen, 2);
                    Send("onAdClosed", t, pen, t == 1 ? 3 : 2);
                    return null;
                case "Destroy":
                    loaded.Remove(t);
                    Debug.Log("[Ads] destroy " + n);
                    return null;
                case "DestroyAll":
                    loaded.Clear();
                    Debug.Log("[Ads] destroy all");
                    return null;
                case "pause":
                case "resume":
                    Debug.Log("[Ads] " + m);
                    return null;
            }
            throw NoSuch("Method", m);
        }

        void Send(string callback, int type, string penetrate, int frames) => DOTweenComponent.Later(() =>
        {
            var method = (string)callbacks?[callback];
            var go = callbacks == null ? null : GameObject.Find((string)callbacks["gameObjectName"]);
            if (go != null && !string.IsNullOrEmpty(method))
                go.SendMessage(method, new JObject { ["ad_type"] = type, ["penetrate"] = penetrate }.ToString(Formatting.None));
        }, frames);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        class Notifications
        {
            public readonly Dictionary<string, object[]> scheduled = new Dictionary<string, object[]>();
            public string events = "";
            public bool enter;
        }

        static Notifications N => DOTweenComponent.State<Notifications>();

        static readonly Dictionary<string, string> Signatures = ("setupNormalNotify1:JSS setupNormalNotify2:JII setupNormalNotify3:J setupNormalNotify4:JS " +
            "setupImportantNotify1:J setupImportantNotify2:JSS setupChallengeNotify:J setupRegularNotify:JS cancelNormalNotify1: cancelNormalNotify2: cancelNormalNotify3: cancelNormalNotify4: " +
            "cancelAllNormalNotify: cancelImportantNotify1: cancelImportantNotify2: cancelAllImportantNotify: getEventStringAndClear: getShouldEnterLevelAnClear:")
            .Split(' ').ToDictionary(s => s.Split(':')[0], s => s.Split(':')[1]);

        // Notifications the helper holds, by setup method name, with their arguments.
        public static Dictionary<string, object[]> notifications => N.scheduled;
        // JSON array text that getEventStringAndClear hands out once.
        public static string notificationEvents { get => N.events; set => N.events = value; }
        // Flag that getShouldEnterLevelAnClear hands out once.
        public static bool shouldEnterLevel { get => N.enter; set => N.enter = value; }

        public AndroidJavaClass(string className) : base(true, className) { }

        public T GetStatic<T>(string fieldName)
        {
            Check();
            // Only UnityPlayer.currentActivity can be read, and each read builds a new object,
            // whereas the real bridge reads any static field of the Java class.
            if (cls == Player && fieldName == "currentActivity") return (T)(object)new AndroidJavaObject(Activity);
            throw NoSuch("Field", fieldName);
        }

        public void CallStatic(string methodName, params object[] args) => Static(methodName, args);

        public T CallStatic<T>(string methodName, params object[] args) => (T)Static(methodName, args);

        object Static(string m, object[] a)
        {
            Check();
            if (cls == Log && m == "e" && a.Length == 2)
            {
                string line = "E/" + Str(a[0]) + ": " + Str(a[1]);
                Debug.Log(line);
                return System.Text.Encoding.UTF8.GetByteCount(line);
            }
            if (cls != Alarm || !Signatures.TryGetValue(m, out var sig) || !Matches(sig, a)) throw NoSuch("Method", m);
            var n = N;
            if (m == "getEventStringAndClear") { var e = n.events; n.events = ""; return e; }
            if (m == "getShouldEnterLevelAnClear") { var b = n.enter; n.enter = false; return b; }
            if (m.StartsWith("setup")) n.scheduled[m == "setupRegularNotify" ? m + "@" + a[0] : m] = a;
            else if (m.StartsWith("cancelAll"))
                foreach (var k in n.scheduled.Keys.Where(k => k.StartsWith("setup" + m.Substring(9, m.Length - 15))).ToList()) n.scheduled.Remove(k);
            else n.scheduled.Remove("setup" + m.Substring(6));
            Debug.Log("[Notification] " + m + (a.Length > 0 ? " " + string.Join(", ", a.Select(Str)) : ""));
            return null;
        }

        static bool Matches(string sig, object[] a) =>
            sig.Length == a.Length && sig.Select((c, i) => c == 'J' ? a[i] is long : c == 'I' ? a[i] is int : a[i] is string || a[i] is AndroidJavaObject).All(x => x);
    }
}
