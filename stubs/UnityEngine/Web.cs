// Stand-in for UnityEngine's WWW, WWWForm, WaitForEndOfFrame and JsonUtility (the Unity engine is not
// on this machine): real HTTP through HttpClient, JSON through System.Text.Json over public fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>Yielded from a coroutine: resumes at the end of the frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A web request running in the background; a coroutine yielding it waits until isDone.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        byte[] body = new byte[0];
        string failure;
        Dictionary<string, string> received = new Dictionary<string, string>();
        readonly string address;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        /// <summary>GET when postData is null, else POST of postData with the given headers.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
            address = url;
            Task.Run(() => Fetch(url, postData, headers));
        }

        async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers) {
            try {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
                    body = File.ReadAllBytes(new Uri(url).LocalPath);
                    return;
                }
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null) request.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var kv in headers) {
                        if (kv.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) {
                            if (request.Content == null) continue;
                            request.Content.Headers.Remove(kv.Key);
                            request.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                        } else request.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    }
                if (postData != null && request.Content.Headers.ContentType == null)
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                using (var response = await client.SendAsync(request, cancel.Token)) {
                    body = await response.Content.ReadAsByteArrayAsync();
                    var h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var kv in response.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                    foreach (var kv in response.Content.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                    h["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    received = h;
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            } catch (Exception e) {
                failure = e is OperationCanceledException ? "Request aborted" : e.Message;
            } finally {
                done = true;
            }
        }

        public string url { get { return address; } }
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : 0f; } }
        /// <summary>Null when the request succeeded.</summary>
        public string error { get { return done ? failure : null; } }
        public byte[] bytes { get { return done ? body : new byte[0]; } }
        public int bytesDownloaded { get { return done ? body.Length : 0; } }
        public string text { get { return done ? Encoding.UTF8.GetString(body) : ""; } }
        public Dictionary<string, string> responseHeaders { get { return received; } }

        public Texture2D texture {
            get { var t = new Texture2D(2, 2); LoadImageIntoTexture(t); return t; }
        }

        /// <summary>Decodes the body into the texture, which takes the image's size.</summary>
        public void LoadImageIntoTexture(Texture2D tex) {
            // For data that is not an image, Unity's WWW fills the texture with a small
            // question-mark image and logs nothing, unlike this stub.
            if (!tex.LoadImage(bytes)) Debug.LogError("WWW: " + address + " did not return an image");
        }

        public void Dispose() { if (!done) cancel.Cancel(); }
    }

    /// <summary>Form fields for a POST: urlencoded, or multipart once binary data is added.</summary>
    public class WWWForm
    {
        class Field { public string name; public byte[] data; public string fileName; public string mimeType; }
        readonly List<Field> fields = new List<Field>();
        readonly string boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N");
        bool multipart;

        public void AddField(string fieldName, string value) {
            fields.Add(new Field { name = fieldName, data = Encoding.UTF8.GetBytes(value ?? "") });
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) {
            multipart = true;
            fields.Add(new Field { name = fieldName, data = contents ?? new byte[0], fileName = fileName ?? "file.dat", mimeType = mimeType ?? "application/octet-stream" });
        }

        /// <summary>A new dictionary holding the Content-Type of this form's body.</summary>
        public Dictionary<string, string> headers {
            get {
                return new Dictionary<string, string> {
                    { "Content-Type", multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" }
                };
            }
        }

        /// <summary>The encoded body.</summary>
        public byte[] data {
            get {
                if (!multipart) {
                    var parts = new List<string>();
                    foreach (var f in fields) parts.Add(WebUtility.UrlEncode(f.name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(f.data)));
                    return Encoding.UTF8.GetBytes(string.Join("&", parts));
                }
                using (var ms = new MemoryStream()) {
                    void Write(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                    foreach (var f in fields) {
                        Write("--" + boundary + "\r\n");
                        if (f.fileName == null) {
                            Write("Content-Disposition: form-data; name=\"" + f.name + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n");
                        } else {
                            Write("Content-Disposition: form-data; name=\"" + f.name + "\"; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mimeType + "\r\n\r\n");
                        }
                        ms.Write(f.data, 0, f.data.Length);
                        Write("\r\n");
                    }
                    Write("--" + boundary + "--\r\n");
                    return ms.ToArray();
                }
            }
        }
    }

    /// <summary>JSON of public fields (not properties), as Unity's serializer sees objects.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = MakeOptions(false);
        static readonly JsonSerializerOptions prettyOptions = MakeOptions(true);

        static JsonSerializerOptions MakeOptions(bool pretty) {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(info => {
                if (info.Kind != JsonTypeInfoKind.Object) return;
                for (int i = info.Properties.Count - 1; i >= 0; i--) {
                    var member = info.Properties[i].AttributeProvider as MemberInfo;
                    // Only public fields remain, since the default resolver offers no non-public
                    // fields here. Unity's JsonUtility also reads and writes private fields marked
                    // [SerializeField], skips fields whose class lacks [Serializable] and does not
                    // handle Dictionary fields; this stub treats all three otherwise.
                    if (member is PropertyInfo || (member is FieldInfo fi && fi.IsDefined(typeof(NonSerializedAttribute), false))) info.Properties.RemoveAt(i);
                }
            });
            return new JsonSerializerOptions {
                IncludeFields = true,
                WriteIndented = pretty,
                AllowTrailingCommas = true,
                NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString
                    | System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals,
                TypeInfoResolver = resolver,
            };
        }

        /// <summary>A new T filled from json; fields missing from the text keep their initial values. Malformed text throws.</summary>
        public static T FromJson<T>(string json) {
            if (string.IsNullOrWhiteSpace(json)) throw new ArgumentException("JSON parse error: The document is empty.");
            var result = JsonSerializer.Deserialize<T>(json, options);
            FillNulls(result, 0);
            return result;
        }

        public static object FromJson(string json, Type type) {
            if (string.IsNullOrWhiteSpace(json)) throw new ArgumentException("JSON parse error: The document is empty.");
            var result = JsonSerializer.Deserialize(json, type, options);
            FillNulls(result, 0);
            return result;
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint) {
            if (obj == null) return "";
            return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? prettyOptions : options);
        }

        /// <summary>Unity's serializer never leaves a serializable class, array or list field null.</summary>
        static void FillNulls(object o, int depth) {
            if (o == null || depth > 10 || o is string) return;
            if (o is IEnumerable list) {
                foreach (var item in list) FillNulls(item, depth + 1);
                return;
            }
            var t = o.GetType();
            if (t.IsPrimitive || t.IsEnum) return;
            foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                var ft = f.FieldType;
                var v = f.GetValue(o);
                if (v == null) {
                    if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (ft.IsClass && ft != typeof(string) && ft.IsDefined(typeof(SerializableAttribute), false) && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null && depth < 5)
                        v = Activator.CreateInstance(ft);
                    if (v != null) f.SetValue(o, v);
                }
                if (v != null && !(v is string) && !ft.IsPrimitive) FillNulls(v, depth + 1);
            }
        }
    }
}
