// Stand-in for UnityEngine's WWW and WWWForm (engine not available here): real HTTP POST through HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    // `yield return www` resumes on the next frame once the request is done (the loop waits for it).
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };

        private readonly Task m_Task;
        private volatile bool m_Done;
        private string m_Text = "";
        private string m_Error;

        /// <summary>
        /// Only this POST-with-form constructor, text and error exist here; Unity's WWW also has a
        /// URL-only GET constructor, isDone and bytes.
        /// </summary>
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            m_Task = Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await s_Client.PostAsync(url, new FormUrlEncodedContent(form.fields)))
                    {
                        m_Text = await response.Content.ReadAsStringAsync();
                        if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    m_Error = e.GetBaseException().Message;
                }
                finally
                {
                    m_Done = true;
                }
            });
        }

        public string url { get; }

        public string text { get { return m_Done ? m_Text : ""; } }

        // Null on success.
        public string error { get { return m_Done ? m_Error : null; } }

        public override bool keepWaiting { get { return !m_Done; } }

        internal void WaitDone()
        {
            try { m_Task.Wait(TimeSpan.FromSeconds(35)); }
            catch (Exception) { }
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
    }
}
