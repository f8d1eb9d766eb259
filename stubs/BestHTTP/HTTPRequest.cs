// Stand-in for the BestHTTP plug-in (a Unity asset, not on NuGet): the part ZennotixManager uses.
// Requests are real HTTP requests through one shared HttpClient whose cookies persist between
// requests, as the plug-in keeps them, and the callback runs on Unity's main thread in a later
// frame.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }

    public class HTTPRequest
    {
        private static readonly HttpClient Client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), UseCookies = true })
        {
            Timeout = TimeSpan.FromSeconds(60)
        };

        private readonly OnRequestFinishedDelegate _callback;
        private List<KeyValuePair<string, string>> _fields;

        public Uri Uri { get; private set; }

        public object Tag { get; set; }

        public HTTPRequestStates State { get; private set; }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            _callback = callback;
            State = HTTPRequestStates.Initial;
        }

        /// <summary>
        /// Adds a form field; a request with fields is sent as a form POST, one without as a GET.
        /// </summary>
        public void AddField(string fieldName, string value)
        {
            if (_fields == null)
            {
                _fields = new List<KeyValuePair<string, string>>();
            }
            _fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            Task.Run(Run);
            return this;
        }

        private async Task Run()
        {
            HTTPRequestStates state;
            HTTPResponse response = null;
            try
            {
                HttpResponseMessage message = _fields == null
                    ? await Client.GetAsync(Uri)
                    : await Client.PostAsync(Uri, new FormUrlEncodedContent(_fields));
                byte[] data = await message.Content.ReadAsByteArrayAsync();
                response = new HTTPResponse((int)message.StatusCode, data);
                state = HTTPRequestStates.Finished;
            }
            catch (TaskCanceledException)
            {
                state = HTTPRequestStates.TimedOut;
            }
            catch (Exception)
            {
                // Unreachable server, refused connection and the like.
                state = HTTPRequestStates.Error;
            }
            EngineHost.Post(() =>
            {
                State = state;
                if (_callback != null)
                {
                    _callback(this, response);
                }
            });
        }

        public override string ToString()
        {
            return (_fields == null ? "GET " : "POST ") + Uri;
        }
    }
}
