// A stand-in for the PhotoShare web service, on 127.0.0.1: the SOAP calls that the PhotoShare SDK
// makes (src/ElmeFen/ImagesInfo: Login, GetFoldersByFolderId, GetImagesByFolderId) and the picture
// download that its answers point to. It serves a folder of pictures on disk (its sub-folders are the
// shared folders) to one user and password, given on the command line:
//     mono PhotoShareService.exe <port> <user> <password> <pictures folder>
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace PhotoShareService
{
    internal static class Program
    {
        private const string Envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" "
            + "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>{0}</soap:Body></soap:Envelope>";
        private static readonly string[] PictureTypes = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff" };

        private static string s_user, s_password, s_root, s_address;
        private static readonly HashSet<string> s_tokens = new HashSet<string>();

        private static int Main(string[] args)
        {
            if (args.Length != 4 || !Directory.Exists(args[3]))
            {
                Console.Error.WriteLine("usage: PhotoShareService.exe <port> <user> <password> <pictures folder>");
                return 1;
            }
            s_user = args[1];
            s_password = args[2];
            s_root = Path.GetFullPath(args[3]).TrimEnd(Path.DirectorySeparatorChar);
            s_address = "http://127.0.0.1:" + int.Parse(args[0]) + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(s_address);
            listener.Start();
            Console.WriteLine("PhotoShare stand-in at " + s_address + " serving " + s_root + " to " + s_user);
            while (true)
            {
                HttpListenerContext call = listener.GetContext();
                try
                {
                    if (call.Request.HttpMethod == "GET")
                        SendPicture(call);
                    else
                        Reply(call, Answer(call.Request.Headers["SOAPAction"], new StreamReader(call.Request.InputStream).ReadToEnd()));
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(call.Request.Url + ": " + e.Message);
                    call.Response.StatusCode = 500;
                }
                call.Response.Close();
            }
        }

        /// <summary>The answer to one SOAP call, by its action; null for a call from someone not logged in.</summary>
        private static string Answer(string action, string request)
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(request);
            string method = (action ?? string.Empty).Trim('"');
            method = method.Substring(method.LastIndexOf('/') + 1);
            Console.WriteLine(method);
            if (method == "Login")
            {
                bool known = Parameter(xml, "userName") == s_user && Parameter(xml, "password") == s_password;
                string token = known ? Guid.NewGuid().ToString("N") : string.Empty;
                if (known)
                    s_tokens.Add(token);
                return "<LoginResponse xmlns=\"http://tempuri.org/\"><LoginResult><LoginResult>" + (known ? "true" : "false") + "</LoginResult><ServerMessage>"
                    + (known ? "Welcome" : "Unknown user or wrong password") + "</ServerMessage><Token>" + token + "</Token></LoginResult></LoginResponse>";
            }
            string callerToken = Parameter(xml, "token");
            string folder = Local(Parameter(xml, "folderId"));
            if (!s_tokens.Contains(callerToken) || !Directory.Exists(folder) || (method != "GetFoldersByFolderId" && method != "GetImagesByFolderId"))
                return null;

            StringBuilder list = new StringBuilder();
            if (method == "GetFoldersByFolderId")
            {
                foreach (string sub in Directory.GetDirectories(folder))
                    list.Append(Item(Property("Id", "string", Id(sub)), Property("Label", "string", Path.GetFileName(sub))));
            }
            else
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    if (Array.IndexOf(PictureTypes, Path.GetExtension(file).ToLowerInvariant()) < 0)
                        continue;
                    int width, height;
                    using (Image picture = Image.FromFile(file))
                    {
                        width = picture.Width;
                        height = picture.Height;
                    }
                    string uri = s_address + "picture?token=" + callerToken + "&id=" + Uri.EscapeDataString(Id(file));
                    list.Append(Item(Property("Id", "string", Id(file)), Property("Label", "string", Path.GetFileName(file)),
                        Property("ImageWidth", "int", width.ToString()), Property("ImageHeight", "int", height.ToString()),
                        Property("ImageUri", "string", uri), Property("ThumbnailUri", "string", uri)));
                }
            }
            return "<" + method + "Response xmlns=\"http://tempuri.org/\"><" + method + "Result><ObjectList>" + list
                + "</ObjectList></" + method + "Result></" + method + "Response>";
        }

        /// <summary>A picture that an answer pointed to, for the token that listed it.</summary>
        private static void SendPicture(HttpListenerContext call)
        {
            string file = Local(call.Request.QueryString["id"]);
            if (call.Request.Url.AbsolutePath != "/picture" || !s_tokens.Contains(call.Request.QueryString["token"] ?? string.Empty) || !File.Exists(file))
            {
                call.Response.StatusCode = 404;
                return;
            }
            byte[] bytes = File.ReadAllBytes(file);
            call.Response.ContentType = "image/" + Path.GetExtension(file).TrimStart('.').ToLowerInvariant();
            call.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private static void Reply(HttpListenerContext call, string body)
        {
            if (body == null)
            {
                call.Response.StatusCode = 500;
                body = "<soap:Fault><faultcode>soap:Client</faultcode><faultstring>Not logged in or no such folder</faultstring></soap:Fault>";
            }
            byte[] answer = Encoding.UTF8.GetBytes(string.Format(Envelope, body));
            call.Response.ContentType = "text/xml; charset=utf-8";
            call.Response.OutputStream.Write(answer, 0, answer.Length);
        }

        private static string Parameter(XmlDocument request, string name)
        {
            XmlNodeList found = request.GetElementsByTagName(name, "http://tempuri.org/");
            return found.Count > 0 ? found[0].InnerText : string.Empty;
        }

        /// <summary>The folder or file of an id: its path under the served folder ("" is the folder itself).</summary>
        private static string Local(string id)
        {
            string path = Path.GetFullPath(Path.Combine(s_root, id ?? string.Empty));
            return path == s_root || path.StartsWith(s_root + Path.DirectorySeparatorChar) ? path : s_root + Path.DirectorySeparatorChar + "?";
        }

        private static string Id(string path)
        {
            return path.Substring(s_root.Length + 1).Replace(Path.DirectorySeparatorChar, '/');
        }

        private static string Item(params string[] properties)
        {
            return "<PhotoShareObject><PropertyList>" + string.Concat(properties) + "</PropertyList></PhotoShareObject>";
        }

        private static string Property(string name, string type, string value)
        {
            return "<PhotoShareProperty><Name>" + name + "</Name><Value xsi:type=\"xsd:" + type + "\">" + SecurityElement.Escape(value) + "</Value></PhotoShareProperty>";
        }
    }
}
