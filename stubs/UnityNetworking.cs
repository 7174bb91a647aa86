// Stand-in for Unity's WWWForm and UnityEngine.Networking, which can't be had here: real HTTP
// through HttpClient. A request is sent as SendWebRequest is called; the coroutine that yields
// it resumes in the next frame with the result.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        static readonly HttpClient client = new HttpClient();
        string url;
        WWWForm form;

        public Result result { get; private set; }

        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest { url = uri, form = formData };

        public AsyncOperation SendWebRequest()
        {
            try
            {
                HttpResponseMessage response = client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
            }
            catch (AggregateException)
            {
                result = Result.ConnectionError;
            }
            return new AsyncOperation();
        }

        public void Dispose() { }
    }
}
