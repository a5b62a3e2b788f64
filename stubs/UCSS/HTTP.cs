// Replacement for the outside UCSS HTTP helper: reads file URLs and bare paths, fetches http(s)
// with a timeout, and calls back on the main loop. A request is answered in the frame after it
// is made (the simulated clock waits for it, up to its timeout).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace Ucss
{
    public delegate void EventHandlerHTTPString(string text, string transactionId);
    public delegate void EventHandlerHTTPTexture(Texture2D texture, string transactionId);
    public delegate void EventHandlerServiceError(string error, string transactionId);
    public delegate void EventHandlerServiceTimeOut(string transactionId);

    public static class UCSS
    {
        public static class HTTP
        {
            static readonly List<(int frame, Task<byte[]> task, Action<byte[]> done, EventHandlerServiceError error, EventHandlerServiceTimeOut timeout, string id)> pending = new();
            static int nextId;

            public static string GetUTF8String(string url, EventHandlerHTTPString onComplete, EventHandlerServiceError onError, EventHandlerServiceTimeOut onTimeOut, int timeOut)
            {
                return Request(url, timeOut, (bytes, id) => onComplete?.Invoke(Encoding.UTF8.GetString(bytes), id), onError, onTimeOut);
            }

            public static string GetTexture(string url, EventHandlerHTTPTexture onComplete, EventHandlerServiceError onError, EventHandlerServiceTimeOut onTimeOut, int timeOut)
            {
                return Request(url, timeOut, (bytes, id) =>
                {
                    var texture = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(url) };
                    if (texture.LoadImage(bytes)) onComplete?.Invoke(texture, id);
                    else onError?.Invoke("not an image", id);
                }, onError, onTimeOut);
            }

            static string Request(string url, int timeOut, Action<byte[], string> done, EventHandlerServiceError onError, EventHandlerServiceTimeOut onTimeOut)
            {
                string id = (++nextId).ToString();
                if (pending.Count == 0) Host.tickers.Add(Deliver);
                pending.Add((Time.frameCount, Fetch(url, timeOut), bytes => done(bytes, id), onError, onTimeOut, id));
                return id;
            }

            static Task<byte[]> Fetch(string url, int timeOut)
            {
                if (url.StartsWith("http://") || url.StartsWith("https://"))
                {
                    return Task.Run(async () =>
                    {
                        using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(timeOut) };
                        return await client.GetByteArrayAsync(url);
                    });
                }
                string path = url.StartsWith("file:") ? "/" + url.Substring(5).TrimStart('/') : url;
                return Task.Run(() => File.ReadAllBytes(path));
            }

            static void Deliver()
            {
                foreach (var p in pending.ToArray())
                {
                    if (p.frame >= Time.frameCount) continue;
                    pending.Remove(p);
                    try { p.task.Wait(); }
                    catch (AggregateException e)
                    {
                        if (e.InnerException is TaskCanceledException) p.timeout?.Invoke(p.id);
                        else p.error?.Invoke(e.InnerException.Message, p.id);
                        continue;
                    }
                    try { p.done(p.task.Result); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                if (pending.Count == 0) Host.tickers.Remove(Deliver);
            }
        }
    }
}
