// Stand-in for the FenraRa app's web server (/FenraRa/...), the SMS service (/v5/tlssmssvr/sendsms)
// and the product-code check (/index.php), all served by one HttpListener on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FenraRaServer
{
    public class CUserRec
    {
        public int Id, ThirdType, Birthday, GameDay, GameNum;
        public string Phone = "", Pwd = "", Account = "", Name = "", Area = "", ThirdId = "";
        public bool Sex;
        public DateTime LastDay;
    }

    public class CUserChannelRec { public uint Id, UserId, ChannelId, EnterNum; }

    public class CMessageRec { public uint Id, UserId; public string Tital, Content, Replyt, Time, Department; }

    public class CChannelRec { public uint Id; public int Type, Popularity, Version, LastTime; public string PicName, Name, Description; }

    public class CTargetRec { public uint Id; public string Name, RecognitionPictureName, RecognitionPictureName2, AssetBundleName; }

    class CReply
    {
        public int Status = 200;
        public byte[] Body;
        public string Type = "text/plain; charset=utf-8";
        public string Cookie;
    }

    public class CServer
    {
        // route -> method; {} stands for the id/phone part of the path
        static readonly Dictionary<string, string> s_pcRoutes = new Dictionary<string, string>
        {
            { "tuser/loginApi.do", "POST" }, { "tuser/loginbythirdApi.do", "POST" }, { "tuser/inssertApi.do", "POST" },
            { "tuser/editinfo.do", "POST" }, { "tuser/{}/verifyPhoneApi.do", "GET" }, { "tuser/resetPWDApi.do", "POST" },
            { "tuser/ping.do", "GET" }, { "tuser/reconnection.do", "POST" }, { "clientInfo/selectApi.do", "GET" },
            { "channelInfo/selectApi.do", "POST" }, { "ctype/selectApi.do", "GET" }, { "channelInfo/targetInfoListApi.do", "GET" },
            { "channelInfo/downloadApi.do", "GET" }, { "userchannelInfo/{}/selectApi.do", "GET" },
            { "userchannelInfo/{}/addChannelApi.do", "GET" }, { "userchannelInfo/{}/delChannelApi.do", "GET" },
            { "userchannelInfo/{}/updateApi.do", "GET" }, { "message/{}/selectApi/Client.do", "POST" },
            { "message/inssertApi.do", "POST" }, { "file/downloadApp.do", "GET" },
        };

        readonly string m_pszDataPath;
        readonly object m_pcLock = new object();
        readonly JObject m_pcClientInfo;
        readonly JArray m_pcChannelTypes;
        readonly List<CChannelRec> m_pcChannels;
        readonly Dictionary<uint, List<CTargetRec>> m_pcTargets = new Dictionary<uint, List<CTargetRec>>();
        readonly List<CUserRec> m_pcUsers = new List<CUserRec>();
        readonly Dictionary<string, int> m_pcSessions = new Dictionary<string, int>();
        readonly List<CUserChannelRec> m_pcUserChannels = new List<CUserChannelRec>();
        readonly List<CMessageRec> m_pcMessages = new List<CMessageRec>();
        readonly Dictionary<string, string> m_pcSmsCodes = new Dictionary<string, string>(); // mobile -> code of its last SMS, until used
        int m_n32NextUserId = 2, m_n32NextSmsId = 0;
        uint m_un32NextUserChannelId = 1, m_un32NextMessageId = 1;
        HttpListener m_pcListener;

        /// <summary>Text of the last SMS sent (it holds the verification code).</summary>
        public string LastSms { get; private set; }

        public CServer(string pszDataPath)
        {
            m_pszDataPath = pszDataPath;
            m_pcClientInfo = JObject.Parse(File.ReadAllText(Path.Combine(pszDataPath, "ClientInfo.json")));
            m_pcChannelTypes = JArray.Parse(File.ReadAllText(Path.Combine(pszDataPath, "ChannelTypes.json")));
            m_pcChannels = JsonConvert.DeserializeObject<List<CChannelRec>>(File.ReadAllText(Path.Combine(pszDataPath, "Channels.json")));
            foreach (CChannelRec c in m_pcChannels)
            {
                string f = Path.Combine(pszDataPath, "Targets", c.Id + ".json");
                m_pcTargets[c.Id] = File.Exists(f) ? JsonConvert.DeserializeObject<List<CTargetRec>>(File.ReadAllText(f)) : new List<CTargetRec>();
            }
            m_pcUsers.Add(new CUserRec { Id = 1, Phone = "13800000000", Pwd = "123456", Account = "13800000000", Name = "Tester", Area = "Beijing", Birthday = 20100101, Sex = true });
        }

        public void Start(int port)
        {
            m_pcListener = new HttpListener();
            m_pcListener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_pcListener.Start();
            HttpListener pcListener = m_pcListener;
            Task.Run(async () =>
            {
                while (pcListener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await pcListener.GetContextAsync(); }
                    catch (Exception) { break; }
                    _ = Task.Run(() => Handle(ctx));
                }
            });
        }

        public void Stop()
        {
            if (m_pcListener == null) return;
            try { m_pcListener.Stop(); m_pcListener.Close(); } catch (Exception) { }
            m_pcListener = null;
        }

        /// <summary>Forgets every session, as the real server does when its sessions expire.</summary>
        public void ForgetSessions()
        {
            lock (m_pcLock) m_pcSessions.Clear();
        }

        void Handle(HttpListenerContext ctx)
        {
            CReply r;
            try
            {
                string raw = ctx.Request.RawUrl, query = "", session = null;
                int q = raw.IndexOf('?');
                string path = Regex.Replace(q < 0 ? raw : raw.Substring(0, q), "/{2,}", "/");
                if (q >= 0) query = raw.Substring(q + 1);
                int s = path.IndexOf(';');
                if (s >= 0)
                {
                    string m = path.Substring(s + 1);
                    path = path.Substring(0, s);
                    if (m.StartsWith("jsessionid=")) session = m.Substring(11);
                }
                string body;
                using (StreamReader sr = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = sr.ReadToEnd();
                Console.WriteLine(ctx.Request.HttpMethod + " " + raw);
                lock (m_pcLock) r = Route(ctx.Request.HttpMethod, path, session, HttpUtility.ParseQueryString(query), body);
            }
            catch (JsonException e) { r = Text(e.Message); r.Status = 400; }
            catch (Exception e) { r = Text(e.Message); r.Status = 500; }
            try
            {
                ctx.Response.StatusCode = r.Status;
                ctx.Response.ContentType = r.Type;
                if (r.Cookie != null) ctx.Response.AppendHeader("Set-Cookie", r.Cookie);
                ctx.Response.ContentLength64 = r.Body.Length;
                ctx.Response.OutputStream.Write(r.Body, 0, r.Body.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        CReply Route(string method, string path, string session, System.Collections.Specialized.NameValueCollection query, string body)
        {
            if (path == "/index.php" && method == "GET")
                return Text("1"); // the product-code check: always refuses
            if (path == "/v5/tlssmssvr/sendsms" && method == "POST")
                return SendSms(JObject.Parse(body));
            if (!path.StartsWith("/FenraRa/")) return Status(404);
            string[] p = path.Substring(9).Split('/');
            string arg = p.Length > 2 ? p[1] : null;
            string route = p.Length > 2 ? p[0] + "/{}/" + string.Join("/", p.Skip(2)) : string.Join("/", p);
            string need;
            if (!s_pcRoutes.TryGetValue(route, out need)) return Status(404);
            if (need != method) return Status(405);
            int n32Uid;
            CUserRec user = session != null && m_pcSessions.TryGetValue(session, out n32Uid) ? m_pcUsers.Find(x => x.Id == n32Uid) : null;
            bool bBound = route.StartsWith("userchannelInfo/") || route.StartsWith("message/") || route == "channelInfo/downloadApi.do";
            // a guest (no session at all) may download channel files; a named but unknown session may not
            if (bBound && user == null && !(route == "channelInfo/downloadApi.do" && string.IsNullOrEmpty(session)))
                return Status(403);
            JObject j = method == "POST" && body.TrimStart().StartsWith("{") ? JObject.Parse(body) : new JObject();
            uint un32Arg;
            uint.TryParse(arg, out un32Arg);

            switch (route)
            {
                case "tuser/loginApi.do":
                    return Login(m_pcUsers.Find(x => x.Phone != "" && x.Phone == Str(j, "t_phone") && x.Pwd == Str(j, "t_pwd1")));
                case "tuser/loginbythirdApi.do":
                {
                    string id = Str(j, "userID");
                    if (id == "") return Login(null);
                    CUserRec u = m_pcUsers.Find(x => x.ThirdId == id && x.ThirdType == Int(j, "type"));
                    if (u == null)
                    {
                        u = new CUserRec { Id = m_n32NextUserId++, ThirdId = id, ThirdType = Int(j, "type") };
                        Edit(u, j);
                        m_pcUsers.Add(u);
                    }
                    return Login(u);
                }
                case "tuser/inssertApi.do":
                {
                    string phone = Str(j, "t_phone"), pwd = Str(j, "t_pwd1");
                    if (phone == "" || pwd == "" || m_pcUsers.Any(x => x.Phone == phone)) return Text("0");
                    CUserRec u = new CUserRec { Id = m_n32NextUserId++, Phone = phone, Pwd = pwd, Account = Str(j, "t_longin") == "" ? phone : Str(j, "t_longin") };
                    Edit(u, j);
                    m_pcUsers.Add(u);
                    return Text(u.Id.ToString());
                }
                case "tuser/editinfo.do":
                {
                    CUserRec u = Int(j, "t_id") > 0 ? m_pcUsers.Find(x => x.Id == Int(j, "t_id")) : m_pcUsers.Find(x => x.Phone != "" && x.Phone == Str(j, "t_phone"));
                    if (u != null) Edit(u, j);
                    return Text("0");
                }
                case "tuser/{}/verifyPhoneApi.do":
                    return Text(m_pcUsers.Any(x => x.Phone != "" && x.Phone == arg) ? "1" : "0");
                case "tuser/resetPWDApi.do":
                {
                    CUserRec u = m_pcUsers.Find(x => x.Phone != "" && x.Phone == Str(j, "t_phone"));
                    string code;
                    if (u == null || !m_pcSmsCodes.TryGetValue(u.Phone, out code) || code == "" || code != Str(j, "t_code")) return Text("1");
                    m_pcSmsCodes.Remove(u.Phone);
                    u.Pwd = Str(j, "t_pwd1");
                    return Text("0");
                }
                case "tuser/ping.do":
                    return Text(user != null ? "10000" : "10001");
                case "tuser/reconnection.do":
                {
                    CUserRec u = m_pcUsers.Find(x => x.Phone != "" && x.Phone == Str(j, "t_phone") && x.Pwd == Str(j, "t_pwd1"));
                    if (u == null && Str(j, "userID") != "")
                        u = m_pcUsers.Find(x => x.ThirdId == Str(j, "userID") && x.ThirdType == Int(j, "type"));
                    return Login(u);
                }
                case "clientInfo/selectApi.do":
                    return Json(m_pcClientInfo);
                case "channelInfo/selectApi.do":
                    foreach (CChannelRec c in m_pcChannels) c.Popularity = m_pcUserChannels.Count(x => x.ChannelId == c.Id);
                    return Json(m_pcChannels);
                case "ctype/selectApi.do":
                    return Json(m_pcChannelTypes);
                case "channelInfo/targetInfoListApi.do":
                {
                    uint un32Channel;
                    uint.TryParse(query["ChannelId"], out un32Channel);
                    List<CTargetRec> list;
                    if (!m_pcTargets.TryGetValue(un32Channel, out list)) list = new List<CTargetRec>();
                    return Json(list.Select(t => new CTargetRec { Id = t.Id, Name = t.Name, RecognitionPictureName = FileOrEmpty(t.RecognitionPictureName),
                        RecognitionPictureName2 = FileOrEmpty(t.RecognitionPictureName2), AssetBundleName = FileOrEmpty(t.AssetBundleName) }));
                }
                case "channelInfo/downloadApi.do":
                {
                    string name = query["fileName"] ?? "";
                    if (!name.StartsWith("Channels/")) return Status(404);
                    name = FileOrEmpty(name.Substring(9));
                    if (name == "") return Status(404);
                    return new CReply { Body = File.ReadAllBytes(Path.Combine(m_pszDataPath, "Channels", name)), Type = name.EndsWith(".png") ? "image/png" : "application/octet-stream" };
                }
                case "userchannelInfo/{}/selectApi.do":
                    return Json(m_pcUserChannels.Where(x => x.UserId == un32Arg));
                case "userchannelInfo/{}/addChannelApi.do":
                {
                    if (!m_pcChannels.Any(c => c.Id == un32Arg)) return Text("0");
                    CUserChannelRec rec = m_pcUserChannels.Find(x => x.UserId == user.Id && x.ChannelId == un32Arg);
                    if (rec == null)
                    {
                        rec = new CUserChannelRec { Id = m_un32NextUserChannelId++, UserId = (uint)user.Id, ChannelId = un32Arg };
                        m_pcUserChannels.Add(rec);
                    }
                    return Text(rec.Id.ToString());
                }
                case "userchannelInfo/{}/delChannelApi.do":
                    m_pcUserChannels.RemoveAll(x => x.UserId == user.Id && x.ChannelId == un32Arg);
                    return Text("0");
                case "userchannelInfo/{}/updateApi.do":
                {
                    CUserChannelRec rec = m_pcUserChannels.Find(x => x.UserId == user.Id && x.ChannelId == un32Arg);
                    if (rec != null) rec.EnterNum++;
                    return Text("0");
                }
                case "message/{}/selectApi/Client.do":
                    return Json(m_pcMessages.Where(x => x.UserId == un32Arg));
                case "message/inssertApi.do":
                    m_pcMessages.Add(new CMessageRec { Id = m_un32NextMessageId++, UserId = (uint)user.Id, Tital = Str(j, "tital"), Content = Str(j, "content"),
                        Replyt = "", Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Department = Str(j, "department") });
                    return Json(m_pcMessages.Where(x => x.UserId == user.Id));
                case "file/downloadApp.do":
                    return new CReply { Body = File.ReadAllBytes(Path.Combine(m_pszDataPath, "FenraRa.apk")), Type = "application/vnd.android.package-archive" };
            }
            return Status(404);
        }

        CReply Login(CUserRec u)
        {
            if (u == null) return Json(new { ID = 0 });
            u.GameNum++;
            if (u.LastDay != DateTime.Today) { u.GameDay++; u.LastDay = DateTime.Today; }
            string sid = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            m_pcSessions[sid] = u.Id;
            CReply r = Json(new { ID = u.Id, Account = u.Account, Area = u.Area, UserName = u.Name, Birthday = u.Birthday, Sex = u.Sex, GameDay = u.GameDay, GameNum = u.GameNum });
            r.Cookie = "JSESSIONID=" + sid + "; Path=/FenraRa";
            return r;
        }

        /// <summary>
        /// Only tel.mobile and msg are read; the query values, sig, time and nationcode are
        /// ignored, while the real SMS service checks the signature and rejects a bad one.
        /// </summary>
        CReply SendSms(JObject j)
        {
            string mobile = j["tel"] is JObject tel ? Str(tel, "mobile") : "", msg = Str(j, "msg");
            if (!Regex.IsMatch(mobile, "^[0-9]{11}$"))
                return Json(new { result = 1016, errmsg = "手机号格式错误", ext = "" });
            LastSms = msg;
            m_pcSmsCodes[mobile] = Regex.Match(msg, "[0-9]+").Value;
            Console.WriteLine("SMS to " + mobile + ": " + msg);
            return Json(new { result = 0, errmsg = "OK", ext = "", sid = (++m_n32NextSmsId).ToString(), fee = 1 });
        }

        static void Edit(CUserRec u, JObject j)
        {
            u.Name = Str(j, "t_name");
            u.Area = Str(j, "area");
            u.Birthday = Int(j, "birthday");
            u.Sex = Str(j, "sex") == "1" || Str(j, "sex").ToLowerInvariant() == "true";
        }

        string FileOrEmpty(string name)
        {
            if (string.IsNullOrEmpty(name) || name != Path.GetFileName(name)) return "";
            return File.Exists(Path.Combine(m_pszDataPath, "Channels", name)) ? name : "";
        }

        static string Str(JObject j, string key) { return j[key] == null ? "" : j[key].ToString(); }

        static int Int(JObject j, string key) { int n; return int.TryParse(Str(j, key), out n) ? n : 0; }

        static CReply Text(string s) { return new CReply { Body = Encoding.UTF8.GetBytes(s) }; }

        static CReply Json(object o) { return new CReply { Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(o)), Type = "application/json; charset=utf-8" }; }

        static CReply Status(int n32Status) { CReply r = Text(n32Status == 404 ? "Not Found" : n32Status == 403 ? "Forbidden" : "Method Not Allowed"); r.Status = n32Status; return r; }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string data = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data");
            CServer pcServer = new CServer(data);
            pcServer.Start(port);
            Console.WriteLine("FenraRa stand-in server on http://127.0.0.1:" + port + "/ (data: " + data + ")");
            ManualResetEvent pcQuit = new ManualResetEvent(false);
            Console.CancelKeyPress += (o, e) => { e.Cancel = true; pcQuit.Set(); };
            pcQuit.WaitOne();
            pcServer.Stop();
        }
    }
}
