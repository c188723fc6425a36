// Stands in for the SOA web services' host: serves the .asmx services beside this exe on one
// localhost port through ASP.NET, with HttpListener in place of IIS (xsp4 does not start on Mono 6.8).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace BluePrintServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            Host host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", AppDomain.CurrentDomain.BaseDirectory);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Console.WriteLine("BluePrintServer listening on http://localhost:" + port + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(host, context));
            }
        }

        static void Serve(Host host, HttpListenerContext context)
        {
            HttpListenerRequest req = context.Request;
            HttpListenerResponse res = context.Response;
            try
            {
                MemoryStream body = new MemoryStream();
                req.InputStream.CopyTo(body);
                string[] headers = req.Headers.AllKeys.SelectMany(k => new[] { k, req.Headers[k] }).ToArray();
                string[] outHeaders;
                byte[] output;
                res.StatusCode = host.Process(req.HttpMethod, Uri.UnescapeDataString(req.Url.AbsolutePath), req.Url.Query.TrimStart('?'),
                    headers, body.ToArray(), out outHeaders, out output);
                for (int i = 0; i < outHeaders.Length; i += 2)
                    if (string.Equals(outHeaders[i], "Content-Type", StringComparison.OrdinalIgnoreCase))
                        res.ContentType = outHeaders[i + 1];
                    else if (!WebHeaderCollection.IsRestricted(outHeaders[i], true))
                        res.AddHeader(outHeaders[i], outHeaders[i + 1]);
                res.OutputStream.Write(output, 0, output.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                res.StatusCode = 500;
            }
            res.Close();
        }
    }

    /// <summary>Lives in the ASP.NET application domain; runs one request at a time through HttpRuntime.</summary>
    public class Host : MarshalByRefObject
    {
        public override object InitializeLifetimeService() { return null; }

        public int Process(string verb, string path, string query, string[] headers, byte[] body, out string[] outHeaders, out byte[] output)
        {
            WorkerRequest wr = new WorkerRequest(verb, Resolve(path), query, headers, body);
            HttpRuntime.ProcessRequest(wr);
            wr.Done.WaitOne();
            outHeaders = wr.OutHeaders.ToArray();
            output = wr.Output.ToArray();
            return wr.Status;
        }

        // Paths match the files case-insensitively: each segment takes the name found on disk.
        static string Resolve(string path)
        {
            string dir = HttpRuntime.AppDomainAppPath, result = "";
            foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string found = Directory.Exists(dir) ? Directory.GetFileSystemEntries(dir).Select(Path.GetFileName)
                    .FirstOrDefault(n => string.Equals(n, part, StringComparison.OrdinalIgnoreCase)) : null;
                dir = Path.Combine(dir, found ?? part);
                result += "/" + (found ?? part);
            }
            return result == "" ? "/" : result;
        }
    }

    class WorkerRequest : SimpleWorkerRequest
    {
        readonly string verb, path;
        readonly string[] headers;
        readonly byte[] body;
        public int Status = 200;
        public readonly List<string> OutHeaders = new List<string>();
        public readonly MemoryStream Output = new MemoryStream();
        public readonly ManualResetEvent Done = new ManualResetEvent(false);

        public WorkerRequest(string verb, string path, string query, string[] headers, byte[] body)
            : base(path.TrimStart('/'), query, TextWriter.Null)
        {
            this.verb = verb; this.path = path; this.headers = headers; this.body = body;
        }

        /// <summary>
        /// SimpleWorkerRequest answers every request as a GET with no headers and no body. These
        /// overrides give ASP.NET the real verb, the headers from the flat name/value array, and
        /// the whole body read up front, which a SOAP POST needs.
        /// </summary>
        public override string GetHttpVerbName() { return verb; }
        public override string GetUriPath() { return path; }
        public override string GetFilePath() { return path; }
        public override string GetPathInfo() { return ""; }
        public override string GetFilePathTranslated() { return Path.Combine(HttpRuntime.AppDomainAppPath, path.TrimStart('/')); }
        public override string GetRemoteAddress() { return "127.0.0.1"; }
        public override string GetKnownRequestHeader(int index) { return GetUnknownRequestHeader(GetKnownRequestHeaderName(index)); }
        public override string GetUnknownRequestHeader(string name)
        {
            for (int i = 0; i < headers.Length; i += 2)
                if (string.Equals(headers[i], name, StringComparison.OrdinalIgnoreCase)) return headers[i + 1];
            return null;
        }
        public override string[][] GetUnknownRequestHeaders()
        {
            List<string[]> list = new List<string[]>();
            for (int i = 0; i < headers.Length; i += 2)
                if (GetKnownRequestHeaderIndex(headers[i]) < 0) list.Add(new[] { headers[i], headers[i + 1] });
            return list.ToArray();
        }
        public override byte[] GetPreloadedEntityBody() { return body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int GetTotalEntityBodyLength() { return body.Length; }
        public override int GetPreloadedEntityBodyLength() { return body.Length; }
        /// <summary>
        /// SimpleWorkerRequest drops the status and headers and writes the body as text to its
        /// TextWriter. Here they are kept, with the body as raw bytes (the base only gets
        /// TextWriter.Null), so Host.Process can copy them back once EndOfRequest sets Done.
        /// </summary>
        public override void SendStatus(int statusCode, string statusDescription) { Status = statusCode; }
        public override void SendKnownResponseHeader(int index, string value) { SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value); }
        public override void SendUnknownResponseHeader(string name, string value) { OutHeaders.Add(name); OutHeaders.Add(value); }
        public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }
        public override void EndOfRequest() { Done.Set(); }
    }
}
