// Stand-in for Unity's WWW and WWWForm (not Unity): a real HTTP request, done when the WWW is made.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();
        public void AddField(string aName, string aValue) => mFields.Add(new KeyValuePair<string, string>(aName, aValue));
    }

    public class WWW
    {
        static readonly HttpClient mClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string text { get; }
        public byte[] bytes { get; }
        public string error { get; }
        public bool isDone => true;

        /// <summary>
        /// The request runs to its end inside the constructor and blocks the caller, so isDone is
        /// always true; Unity's WWW downloads in the background.
        /// </summary>
        public WWW(string aURL, WWWForm aForm = null)
        {
            try
            {
                HttpResponseMessage lResponse = aForm == null ? mClient.GetAsync(aURL).Result
                    : mClient.PostAsync(aURL, new FormUrlEncodedContent(aForm.mFields)).Result;
                bytes = lResponse.Content.ReadAsByteArrayAsync().Result;
                text = System.Text.Encoding.UTF8.GetString(bytes);
                if (!lResponse.IsSuccessStatusCode)
                {
                    error = (int)lResponse.StatusCode + " " + lResponse.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
                text = "";
                bytes = new byte[0];
            }
        }

        public static string EscapeURL(string aText) => Uri.EscapeDataString(aText);
    }
}
