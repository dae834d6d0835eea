/*
 * Small HTTP server that restarts itself. StartAsync builds and starts an HttpListener, then
 * Listener blocks on GetContext in a background task and hands each request to a task of its own.
 * When the loop ends or throws, OnStopListener fires, and the handler hooked up in the constructor
 * tears the listener down and calls StartAsync again. Request bodies are raised through
 * OnReceiveData with the sender's IP address on thread-pool threads, so subscribers must marshal
 * any UI work themselves.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace FenbeVio
{
    public delegate void HttpServerReceiveData(string data, string name);
    public delegate void HttpServerStopHandler();

    public class HttpServerListener
    {
        private HttpListener _httpListener;
        private readonly string _url;

        public event HttpServerStopHandler OnStopListener;
        public event HttpServerReceiveData OnReceiveData;

        public HttpServerListener(string url)
        {
            _url = url;

            // Hooking the restart handler here means every stop or listener failure leads to a
            // fresh listener on the same prefix.
            OnStopListener += HttpServerListener_OnStopListener;
        }

        private void HttpServerListener_OnStopListener()
        {
            try
            {
                _httpListener.Stop();
                _httpListener.Close();
                _httpListener.Abort();

                // StartAsync creates a new HttpListener, so the stopped instance is not reused.
                StartAsync();
            }
            catch (Exception e)
            {
                Statics.Log($"HttpServer - HttpServer_onStopListener() -> {e}");
                StartAsync();
            }
        }

        public async void StartAsync()
        {
            try
            {
                _httpListener = new HttpListener();
                _httpListener.Prefixes.Add(_url);
                _httpListener.Start();

                // Listener blocks, so it runs on the thread pool rather than on the caller's
                // thread; the await completes only after its loop exits.
                await Task.Run(Listener);
            }
            catch (Exception e)
            {
                Statics.Log("ERROR On Start HttpServer -> " + e.Message);
            }
        }

        private void Listener()
        {
            try
            {
                while (_httpListener.IsListening)
                {
                    var context = _httpListener.GetContext();
                    // The task is not awaited, so one slow request does not hold up accepting the
                    // next.
                    Task.Run(() => ProcessResponse(context));
                }

                Statics.Log("HttpServer - Listener  - конец Listener");
                OnStopListener?.Invoke();
            }
            catch (Exception e)
            {
                Statics.Log("ERROR On Listener -> " + e.Message);
                OnStopListener?.Invoke();
            }
        }

        private void ProcessResponse(HttpListenerContext context)
        {
            try
            {
                string json = new StreamReader(context.Request.InputStream).ReadToEndAsync().Result;
                string remoteEndpoint = context.Request.RemoteEndPoint?.Address.ToString();

                if (string.IsNullOrEmpty(remoteEndpoint))
                    return;

                OnReceiveData?.Invoke(json, remoteEndpoint);
                // The reply is sent only after every subscriber returns, so the client waits for
                // them.
                SendSomething(context, "Thanks");
            }
            catch (Exception e)
            {
                Statics.Log($"ERROR on ProcessResponse -> {e}");
                SendSomething(context, "Something wrong!");
            }
        }

        private void SendSomething(HttpListenerContext context, string message)
        {
            try
            {
                byte[] buffer = Encoding.UTF8.GetBytes(message);
                // Close with willBlock set to true writes the whole buffer and then closes the
                // response.
                context.Response.Close(buffer, true);
            }
            catch (Exception e)
            {
                Statics.Log("ERROR On SendSomethingWrong -> " + e.Message);
            }
        }
    }
}
