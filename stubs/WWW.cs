// Stand-in for Unity's WWW and WWWForm (a real GET or POST over HTTP, and file://; any other scheme
// ends with an error text), and for AndroidJavaClass/AndroidJavaObject: there is no Java VM here,
// so their calls reach no activity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// A WWW starts its request in the constructor: file URLs are read at once, and http or https
    /// start a task on the shared HttpClient, a POST of the form's fields when a form is given;
    /// isDone, which coroutines poll, then moves the task's result or first error into m_Bytes or
    /// m_Error.
    /// </summary>
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task<byte[]> m_Task;
        string m_Error;
        byte[] m_Bytes;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            var uri = Uri.TryCreate(url, UriKind.Absolute, out var u) ? u : null;
            if (uri != null && uri.IsFile)
            {
                try { m_Bytes = File.ReadAllBytes(uri.LocalPath); }
                catch (Exception e) { m_Error = e.Message; }
            }
            else if (uri != null && (uri.Scheme == "http" || uri.Scheme == "https"))
                m_Task = form == null
                    ? s_Http.GetByteArrayAsync(uri)
                    : PostAsync(uri, form);
            else
                m_Error = "Unsupported URL: " + url;
        }

        static async Task<byte[]> PostAsync(Uri uri, WWWForm form)
        {
            using var response = await s_Http.PostAsync(uri, new FormUrlEncodedContent(form.m_Fields));
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsByteArrayAsync();
        }

        public ThreadPriority threadPriority { get; set; }

        public bool isDone
        {
            get
            {
                if (m_Task == null || m_Bytes != null || m_Error != null) return true;
                if (!m_Task.IsCompleted) return false;
                if (m_Task.IsCompletedSuccessfully) m_Bytes = m_Task.Result;
                else m_Error = m_Task.Exception?.GetBaseException().Message ?? "request cancelled";
                return true;
            }
        }

        public string error => isDone ? m_Error : null;
        public byte[] bytes => isDone ? m_Bytes ?? Array.Empty<byte>() : Array.Empty<byte>();
        public string text => System.Text.Encoding.UTF8.GetString(bytes);

        /// <summary>Size read from the PNG or JPEG header; other data gives Unity's 8x8 stand-in.</summary>
        public Texture2D texture
        {
            get
            {
                var b = bytes;
                if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                    return new Texture2D(BigEndian(b, 16, 4), BigEndian(b, 20, 4));
                for (int i = 2; b.Length > 1 && b[0] == 0xFF && b[1] == 0xD8 && i + 9 < b.Length;)
                {
                    if (b[i] != 0xFF) break;
                    byte marker = b[i + 1];
                    if (marker >= 0xC0 && marker <= 0xC3) return new Texture2D(BigEndian(b, i + 7, 2), BigEndian(b, i + 5, 2));
                    i += 2 + BigEndian(b, i + 2, 2);
                }
                return new Texture2D(8, 8);
            }
        }

        static int BigEndian(byte[] b, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++) v = (v << 8) | b[at + i];
            return v;
        }

        public void Dispose() { }
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly string m_Name;
        public AndroidJavaObject(string className, params object[] args) { m_Name = className; }

        public void Call(string methodName, params object[] args) =>
            Debug.Log("[android] no Java VM: " + m_Name + "." + methodName + " reaches no activity");

        /// <summary>
        /// Any type but AndroidJavaObject gives its default value here, where Unity reads the Java
        /// static field.
        /// </summary>
        public T GetStatic<T>(string fieldName) =>
            typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(m_Name + "." + fieldName) : default;

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
