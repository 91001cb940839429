// Stand-in for the Unity engine (not the real engine): time, logging, prefs, input, UI and events, analytics, social and Google Play Games.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 like fixedDeltaTime, unlike Unity, where deltaTime is the measured time of
        /// the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    // Kept in a file that the host names, so that they last from one start to the next.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        static string file;

        // Host side: the prefs are what the file holds, and each change is written to it.
        public static void UseFile(string path)
        {
            file = path;
            ints.Clear();
            if (File.Exists(path))
                foreach (var line in File.ReadAllLines(path))
                {
                    int i = line.LastIndexOf('=');
                    ints[line.Substring(0, i)] = int.Parse(line.Substring(i + 1));
                }
        }

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value)
        {
            ints[key] = value;
            if (file == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            // Every change is written to the file at once, where Unity keeps changes in memory
            // until PlayerPrefs.Save or a normal quit.
            File.WriteAllLines(file, ints.Select(p => p.Key + "=" + p.Value));
        }
    }

    public enum KeyCode { LeftArrow, RightArrow }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    // Keys, buttons and touches are pressed by the host for the next frame only.
    public static class Input
    {
        static HashSet<string> next = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly List<Touch> nextTouches = new List<Touch>();
        static Touch[] now = new Touch[0];

        public static void Press(string name) => next.Add(name);
        public static void AddTouch(Touch touch) => nextTouches.Add(touch);

        internal static void Advance()
        {
            up = down;
            down = next;
            next = new HashSet<string>();
            now = nextTouches.ToArray();
            nextTouches.Clear();
        }
        internal static void Reset()
        {
            next.Clear(); down.Clear(); up.Clear(); nextTouches.Clear();
            now = new Touch[0];
        }

        public static bool GetKeyDown(string name) => down.Contains(name);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        /// <summary>
        /// Here GetButton is true only on the frame of the press, like GetButtonDown, unlike Unity,
        /// where it stays true while the button is held.
        /// </summary>
        public static bool GetButton(string buttonName) => down.Contains(buttonName);
        /// <summary>
        /// A press reads as released on the frame after it, since Advance moves the down set to up;
        /// Unity reports the frame the button is actually let go.
        /// </summary>
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
        public static bool GetMouseButtonDown(int button) => down.Contains("Mouse" + button);
        public static int touchCount => now.Length;
        public static Touch[] touches => (Touch[])now.Clone();
    }

    // A local stand-in player and leaderboards kept in memory.
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback?.Invoke(true);
            }
        }

        static readonly LocalUser user = new LocalUser();
        public static ILocalUser localUser => user;
        // Host side: the scores reported to each board.
        public static readonly Dictionary<string, List<long>> Boards = new Dictionary<string, List<long>>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated)
            {
                if (!Boards.TryGetValue(board, out var l)) Boards[board] = l = new List<long>();
                l.Add(score);
            }
            callback?.Invoke(user.authenticated);
        }

        internal static void Reset()
        {
            user.authenticated = false;
            Boards.Clear();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> calls = new List<Action>();
        public void AddListener(Action call) => calls.Add(call);
        public void Invoke()
        {
            foreach (var c in calls.ToArray()) c();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<Action<T0>> calls = new List<Action<T0>>();
        public void AddListener(Action<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (var c in calls.ToArray()) c(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text; }
    public class Button : Behaviour { public Events.UnityEvent onClick = new Events.UnityEvent(); }
    public class Slider : Behaviour { }

    // Setting isOn to a new value calls the onValueChanged listeners, as a click would.
    public class Toggle : Behaviour
    {
        bool on;
        public Events.UnityEvent<bool> onValueChanged = new Events.UnityEvent<bool>();
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    // Records each event where the host can read it, and writes it as a line.
    public static class Analytics
    {
        public static readonly List<(string name, IDictionary<string, object> data)> Events = new List<(string, IDictionary<string, object>)>();
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Events.Add((customEventName, eventData));
            Console.WriteLine("Analytics event " + customEventName + string.Concat((eventData ?? new Dictionary<string, object>()).Select(p => " " + p.Key + "=" + p.Value)));
            return AnalyticsResult.Ok;
        }
    }
}

namespace GooglePlayGames
{
    // Stand-in for the Google Play Games plugin: the leaderboard UI is a line on standard output.
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public static PlayGamesPlatform Activate() => Instance;
        public void ShowLeaderboardUI(string leaderboardId)
        {
            UnityEngine.Social.Boards.TryGetValue(leaderboardId, out var scores);
            Console.WriteLine("Leaderboard " + leaderboardId + ": " + string.Join(", ", (scores ?? new List<long>()).OrderByDescending(s => s)));
        }
    }
}
