// Stand-in for the Firebase SDK (app, analytics, messaging, dynamic links, main-thread task extension): records calls, sends nothing.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public sealed class FirebaseApp
    {
        // Every dependency is present here: the check completes at once as Available.
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        // The host loop is the only thread the game runs on, so the continuation runs there as soon as the task is done.
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            task.Wait();
            continuation(task);
            return Task.CompletedTask;
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string text;

        public Parameter(string parameterName, long parameterValue)
        {
            text = parameterName + "=" + parameterValue;
        }
    }

    public static class FirebaseAnalytics
    {
        public static string EventLogin
        {
            get { return "login"; }
        }

        public static string EventSignUp
        {
            get { return "sign_up"; }
        }

        // What the game logged, one line per call: the event name, then "parameter=value" pairs, space separated.
        public static readonly List<string> Logged = new List<string>();

        public static void LogEvent(string name)
        {
            Logged.Add(name);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Logged.Add(name + " " + parameterName + "=" + parameterValue);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            var parts = new List<string> { name };
            foreach (var p in parameters)
                parts.Add(p.text);
            Logged.Add(string.Join(" ", parts));
        }

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
        }

        public static void SetSessionTimeoutDuration(TimeSpan timeSpan)
        {
        }
    }
}

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        // The desktop has no push service; the token is a fixed placeholder, delivered at once.
        public static Task<string> GetTokenAsync()
        {
            return Task.FromResult("desktop-push-token");
        }
    }
}

namespace Firebase.DynamicLinks
{
    public sealed class ReceivedDynamicLink
    {
        public Uri Url { get; internal set; }
    }

    public sealed class ReceivedDynamicLinkEventArgs : EventArgs
    {
        public ReceivedDynamicLink ReceivedDynamicLink { get; internal set; }
    }

    public static class DynamicLinks
    {
        public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived;

        // No link arrives by itself here; a test delivers one to the subscribed handlers with this call.
        public static void TestReceive(Uri url)
        {
            var args = new ReceivedDynamicLinkEventArgs { ReceivedDynamicLink = new ReceivedDynamicLink { Url = url } };
            DynamicLinkReceived?.Invoke(null, args);
        }
    }
}
