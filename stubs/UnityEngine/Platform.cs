// Stand-in for the Unity engine's platform services (not available here): prefs kept in memory, the data folder
// beside the program, HTTP through HttpClient, and textures that keep their bytes (nothing is drawn).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_prefs = new Dictionary<string, object>();

        public static string GetString(string key)
        {
            object value;
            return s_prefs.TryGetValue(key, out value) ? value as string : string.Empty;
        }

        public static int GetInt(string key)
        {
            object value;
            return s_prefs.TryGetValue(key, out value) && value is int ? (int)value : 0;
        }

        public static void SetString(string key, string value)
        {
            s_prefs[key] = value;
        }

        public static void SetInt(string key, int value)
        {
            s_prefs[key] = value;
        }

        public static void DeleteKey(string key)
        {
            s_prefs.Remove(key);
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        public static NetworkReachability internetReachability
        {
            // Always reports a local network, whereas Unity reports the device's actual
            // connection.
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static string persistentDataPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "data"); }
        }

        public static string version
        {
            // Returns a fixed string, whereas Unity returns the app's configured version.
            get { return "1.0.0"; }
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Environment.Exit(0);
        }

        public static void OpenURL(string url)
        {
            // Only prints the URL; Unity opens it.
            Console.WriteLine("Application.OpenURL " + url);
        }
    }

    /// <summary>An HTTP GET, started at once.</summary>
    public class WWW
    {
        static readonly HttpClient s_client = new HttpClient();
        readonly Task<string> m_request;

        public WWW(string url)
        {
            m_request = Task.Run(() => s_client.GetStringAsync(url));
        }

        public bool isDone
        {
            get { return m_request.IsCompleted; }
        }

        public string error
        {
            get { return m_request.IsFaulted ? m_request.Exception.InnerException.Message : null; }
        }

        public string text
        {
            get { return m_request.IsCompletedSuccessfully ? m_request.Result : string.Empty; }
        }
    }

    public class Texture2D : Object
    {
        byte[] m_data;

        public Texture2D(int width, int height)
        {
        }

        public bool LoadImage(byte[] data)
        {
            // Accepts any bytes without decoding them, whereas Unity's LoadImage decodes PNG or
            // JPG data and returns false on bad data.
            m_data = data;
            return true;
        }

        /// <summary>The bytes LoadImage was given.</summary>
        public byte[] EncodeToPNG()
        {
            return m_data;
        }

        public override string ToString()
        {
            return "Texture2D (" + (m_data == null ? 0 : m_data.Length) + " bytes)";
        }
    }
}
