using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace World {
/// <summary>
/// Client for the online level server. Requests are sent from coroutines: callers
/// `yield return Server.server().sendRequest(request)` and then read `failed`, `error` and the
/// request's result fields. The base address comes from the LEVEL_SERVER_URL environment
/// variable (default http://127.0.0.1:5080), read at each request; relative uris given by the server
/// resolve against it.
/// </summary>
public class Server {
    public enum RequestType { GetLevels, ThumbnailDownload, LevelDownload, LevelDownloadFile, LevelSubmit }

    /// <summary>An HTTP status other than 2xx; message is the response body, if any.</summary>
    public struct GenericError {
        public int statusCode;
        public string message;
        public override string ToString() {
            return "HTTP " + statusCode + (string.IsNullOrEmpty(message) ? "" : ": " + message);
        }
    }

    [Serializable]
    public class APILevel {
        [Serializable]
        public struct User {
            public string username;
        }

        public string id;
        public string name;
        public User user;
        public int downloads;
        public int passenger_goal;
        public int time_limit;
        public bool completed_by_author;
        public string thumbnail_url;
        /// <summary>ISO 8601, for example 2024-05-01T12:00:00Z.</summary>
        public string created_at;
    }

    /// <summary>A default value has a null next uri, meaning no further page.</summary>
    [Serializable]
    public struct APIPagination {
        [Serializable]
        public struct Link {
            public string uri;
        }

        [Serializable]
        public struct Links {
            public Link next;
        }

        public Links links;
    }

    /// <summary>
    /// One request. T is what the response body parses into (JSON through JsonUtility unless the
    /// request overrides parse); apply copies it into the request's public result fields.
    /// </summary>
    public abstract class Request<T> {
        public bool failed;
        /// <summary>Null when no HTTP status came back (server down, refused, bad body).</summary>
        public GenericError? error;

        internal abstract string uri { get; }

        internal virtual T parse(byte[] body) {
            return JsonUtility.FromJson<T>(Encoding.UTF8.GetString(body));
        }

        internal abstract void apply(T response);
    }

    /// <summary>GET /api/levels: one page of levels and the link to the next page.</summary>
    public class GetLevelsRequest : Request<GetLevelsRequest.Response> {
        public enum Sort { name, newest, popular }
        public enum Direction { ascending, descending }
        public enum Filter { none }

        [Serializable]
        public class Response {
            public APILevel[] levels;
            public APIPagination pagination;
        }

        public APILevel[] levels = new APILevel[0];
        public APIPagination pagination;
        private readonly string _uri;
        internal override string uri => _uri;

        public GetLevelsRequest(string search, Sort sort, Direction direction, Filter filter)
            : this("/api/levels?search=" + Uri.EscapeDataString(search ?? "") + "&sort=" + sort +
                   "&direction=" + direction + "&filter=" + filter) {
        }

        protected GetLevelsRequest(string uri) {
            _uri = uri;
        }

        internal override void apply(Response response) {
            levels = response.levels ?? new APILevel[0];
            pagination = response.pagination;
        }
    }

    /// <summary>Follows a pagination next uri exactly as the server gave it.</summary>
    public class GetLevelsPaginatedRequest : GetLevelsRequest {
        public GetLevelsPaginatedRequest(string uri) : base(uri) {
        }
    }

    /// <summary>GET /api/levels/{id}/download: the url of the level file; counts one download.</summary>
    public class LevelDownloadRequest : Request<LevelDownloadRequest.Response> {
        [Serializable]
        public class Response {
            public string file_url;
        }

        public string fileUrl;
        private readonly string id;
        internal override string uri => "/api/levels/" + Uri.EscapeDataString(id) + "/download";

        public LevelDownloadRequest(string id) {
            this.id = id;
        }

        internal override void apply(Response response) {
            if (string.IsNullOrEmpty(response.file_url)) {
                throw new FormatException("no file_url in download response");
            }
            fileUrl = response.file_url;
        }
    }

    /// <summary>Fetches a level file; levelJson is its text.</summary>
    public class LevelDownloadFileRequest : Request<string> {
        public string levelJson;
        private readonly string url;
        internal override string uri => url;

        public LevelDownloadFileRequest(string url) {
            this.url = url;
        }

        internal override string parse(byte[] body) {
            return Encoding.UTF8.GetString(body);
        }

        internal override void apply(string response) {
            levelJson = response;
        }
    }

    /// <summary>Fetches a thumbnail image (PNG or JPG) into a texture.</summary>
    public class ThumbnailDownloadFileRequest : Request<ThumbnailDownloadFileRequest.Response> {
        public class Response {
            public Texture2D thumbnail;
        }

        public Texture2D thumbnail;
        private readonly string url;
        internal override string uri => url;

        public ThumbnailDownloadFileRequest(string url) {
            this.url = url;
        }

        internal override Response parse(byte[] body) {
            var texture = new Texture2D(2, 2);
            if (!texture.LoadImage(body)) {
                throw new FormatException("thumbnail is not a readable image");
            }
            return new Response { thumbnail = texture };
        }

        internal override void apply(Response response) {
            thumbnail = response.thumbnail;
        }
    }

    private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
    private static Server _server;

    public static Server server() {
        if (_server == null) {
            _server = new Server();
        }
        return _server;
    }

    /// <summary>
    /// Runs the request; when this coroutine ends, failed and error are set, or the result fields
    /// are filled. A non-2xx status gives an error with its code; no response at all, or a body
    /// that does not parse, gives failed with a null error. The answer is taken on the next frame:
    /// the host's frames take no real time, so that frame waits for it.
    /// </summary>
    public IEnumerator sendRequest<T>(Request<T> request) {
        request.failed = false;
        request.error = null;
        Task<HttpResult> task;
        try {
            string url = Environment.GetEnvironmentVariable("LEVEL_SERVER_URL");
            task = fetch(new Uri(new Uri(string.IsNullOrEmpty(url) ? "http://127.0.0.1:5080" : url), request.uri));
        } catch (Exception) {
            // bad uri
            request.failed = true;
            yield break;
        }
        yield return null;
        SpinWait.SpinUntil(() => task.IsCompleted);
        if (task.IsFaulted || task.IsCanceled) {
            request.failed = true;
            yield break;
        }
        HttpResult result = task.Result;
        if (result.status < 200 || result.status > 299) {
            request.failed = true;
            request.error = new GenericError {
                statusCode = result.status,
                message = Encoding.UTF8.GetString(result.body)
            };
            yield break;
        }
        try {
            request.apply(request.parse(result.body));
        } catch (Exception) {
            request.failed = true;
        }
    }

    private struct HttpResult {
        public int status;
        public byte[] body;
    }

    private static async Task<HttpResult> fetch(Uri uri) {
        using (HttpResponseMessage response = await http.GetAsync(uri).ConfigureAwait(false)) {
            return new HttpResult {
                status = (int)response.StatusCode,
                body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false)
            };
        }
    }
}
}
