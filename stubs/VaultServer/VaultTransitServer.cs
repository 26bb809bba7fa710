// Stand-in for a HashiCorp Vault server, which cannot be had here, sized to what
// quateza.Sdk.Encryption.Vault (035) asks of it through VaultSharp: the Transit secrets engine's key
// export, GET /v1/transit/export/encryption-key/<name>[/<version>|/latest], answered as Vault does
// ({"data":{"name":..,"keys":{"<version>":"<base64 key>"}}}). It serves the keys it is given (version 1
// is the first of a name), asks for the token it is given (X-Vault-Token or a Bearer header) and
// listens on 127.0.0.1 with the port it is given.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace VaultServer
{
    public sealed class VaultTransitServer : IDisposable
    {
        private const string ExportPath = "/v1/transit/export/encryption-key/";
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _token;
        private readonly IDictionary<string, List<byte[]>> _keys;

        public VaultTransitServer(int port, string token, IDictionary<string, List<byte[]>> keys)
        {
            Port = port;
            _token = token;
            _keys = keys;
            _listener.Prefixes.Add(Url);
        }

        public int Port { get; }

        public string Url => "http://127.0.0.1:" + Port + "/";

        public VaultTransitServer Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var token = request.Headers["X-Vault-Token"] ?? request.Headers["Authorization"]?.Replace("Bearer ", "");
            var path = request.Url.AbsolutePath;
            int status;
            string body;
            if (token != _token)
            {
                status = 403;
                body = Errors("permission denied");
            }
            else if (request.HttpMethod != "GET" || !path.StartsWith(ExportPath))
            {
                status = 404;
                body = Errors();
            }
            else
            {
                var parts = path.Substring(ExportPath.Length).Split('/');
                var name = Uri.UnescapeDataString(parts[0]);
                status = Export(name, parts.Length > 1 ? parts[1] : null, out body);
            }
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private int Export(string name, string version, out string body)
        {
            if (!_keys.TryGetValue(name, out var versions) || versions.Count == 0)
            {
                body = Errors();
                return 404;
            }
            var numbers = Enumerable.Range(1, versions.Count);
            if (version == "latest")
            {
                numbers = new[] { versions.Count };
            }
            else if (!string.IsNullOrEmpty(version))
            {
                if (!int.TryParse(version, out var number) || number < 1 || number > versions.Count)
                {
                    body = Errors("invalid key version");
                    return 400;
                }
                numbers = new[] { number };
            }
            var keys = string.Join(",", numbers.Select(n => "\"" + n + "\":\"" + Convert.ToBase64String(versions[n - 1]) + "\""));
            body = "{\"request_id\":\"" + Guid.NewGuid() + "\",\"lease_id\":\"\",\"renewable\":false,\"lease_duration\":0,"
                + "\"data\":{\"name\":\"" + name.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\",\"keys\":{" + keys + "}},"
                + "\"wrap_info\":null,\"warnings\":null,\"auth\":null}";
            return 200;
        }

        private static string Errors(params string[] errors)
        {
            return "{\"errors\":[" + string.Join(",", errors.Select(e => "\"" + e + "\"")) + "]}";
        }
    }
}
