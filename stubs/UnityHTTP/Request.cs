// Stand-in for UnityHTTP's Request/Response: real HTTP through System.Net.Http; the callback runs
// on the game's frame loop (EngineHost.Post). A transport error gives a response with empty Text.
// The request is made when it is sent, so its answer arrives on the next frame whatever the
// machine's speed, and runs stay repeatable in game time.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using UnityEngine;

namespace UnityHTTP
{
    public class Response
    {
        public int status;

        public string Text { get; private set; }

        public Response(int status, string text)
        {
            this.status = status;
            Text = text;
        }
    }

    public class Request
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        private readonly string method;
        private readonly string uri;
        private readonly byte[] bytes;
        public Response response;

        public Request(string method, string uri)
        {
            this.method = method.ToUpperInvariant();
            this.uri = uri;
        }

        public Request(string method, string uri, WWWForm form) : this(method, uri)
        {
            bytes = form.data;
        }

        public void Send(Action<Request> callback)
        {
            {
                try
                {
                    if (EngineHost.Offline)
                    {
                        throw new HttpRequestException("network unreachable");
                    }
                    using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), uri))
                    {
                        if (method != "GET" && bytes != null)
                        {
                            message.Content = new ByteArrayContent(bytes);
                            message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                        }
                        using (HttpResponseMessage reply = Client.Send(message))
                        {
                            response = new Response((int)reply.StatusCode, reply.Content.ReadAsStringAsync().Result);
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("http: " + method + " " + uri + " failed: " + e.Message);
                    response = new Response(0, string.Empty);
                }
                EngineHost.Post(() => callback?.Invoke(this));
            }
        }
    }
}
