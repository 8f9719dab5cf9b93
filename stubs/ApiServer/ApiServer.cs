// Sustituto (stand-in) del servidor del API, que aquí no se puede tener. Sirve http://127.0.0.1:PUERTO/v1/:
// "login" devuelve las claves de una cuenta de accounts.txt; el resto de métodos comprueba key y sign y
// devuelve el método y los campos recibidos. No guarda datos ni hace nada de lo que pide cada método.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using System.Xml;
using System.Xml.Linq;

namespace Tordatro.Stubs
{
    public class ApiServer
    {
        private readonly HttpListener _listener = new HttpListener();

        private readonly List<string[]> _accounts;

        /// <summary>
        /// URL base del API servido.
        /// </summary>
        public string Url { get; }

        public ApiServer(int port, string accountsFile)
        {
            Url = "http://127.0.0.1:" + port + "/v1/";
            _listener.Prefixes.Add(Url);
            _accounts = File.ReadAllLines(accountsFile)
                .Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                .Where(parts => parts.Length == 4)
                .ToList();
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Loop);
        }

        public void Stop()
        {
            _listener.Close();
        }

        private async Task Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            string method = request.Url.Segments.Last();
            string data = request.Url.Query;
            if (request.HttpMethod == "POST")
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    data = reader.ReadToEnd();
                }
            }
            var query = HttpUtility.ParseQueryString(data);
            var fields = query.AllKeys.Where(name => !string.IsNullOrEmpty(name)).ToDictionary(name => name, name => query[name]);
            string output = fields.GetValueOrDefault("output", "");

            var answer = new List<KeyValuePair<string, string>>();
            if (method == "login")
            {
                var account = _accounts.FirstOrDefault(a => a[0] == fields.GetValueOrDefault("user") && a[1] == fields.GetValueOrDefault("pass"));
                if (account != null)
                {
                    answer.Add(new KeyValuePair<string, string>("client_id", account[2]));
                    answer.Add(new KeyValuePair<string, string>("client_secret", account[3]));
                }
            }
            else
            {
                var account = _accounts.FirstOrDefault(a => a[2] == fields.GetValueOrDefault("key"));
                if (account == null || fields.GetValueOrDefault("sign") != Sign(account[2] + output + method + account[3]))
                {
                    context.Response.StatusCode = 403;
                    context.Response.Close();
                    return;
                }
                answer.Add(new KeyValuePair<string, string>("method", method));
                answer.AddRange(fields.Where(f => f.Key != "key" && f.Key != "sign"));
            }
            Write(context.Response, output, answer);
        }

        private static string Sign(string text)
        {
            return Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(text)));
        }

        private static void Write(HttpListenerResponse response, string output, List<KeyValuePair<string, string>> answer)
        {
            string body;
            if (output == "xml")
            {
                response.ContentType = "text/xml";
                var nodes = new XElement("nodes");
                if (answer.Count > 0)
                {
                    nodes.Add(new XElement("node", answer.Select(f => new XElement(XmlConvert.EncodeLocalName(f.Key), f.Value))));
                }
                body = nodes.ToString(SaveOptions.DisableFormatting);
            }
            else if (output == "json")
            {
                response.ContentType = "application/json";
                body = JsonSerializer.Serialize(answer.ToDictionary(f => f.Key, f => f.Value));
            }
            else
            {
                response.ContentType = "text/plain";
                body = string.Concat(answer.Select(f => f.Key + "=" + f.Value + "\n"));
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
