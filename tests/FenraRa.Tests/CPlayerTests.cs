// The app's jobs played through the player stand-in (stubs/Player) against the server stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace FenraRa.Tests;

public class CPlayerTests
{
    /// <summary>
    /// Panel path prefixes that later segments are appended to; Find nests one level deeper than
    /// FindPwd, so Find + "Tel" resolves as "LSUIRoot/FindPWDPanel/Image/Tel", one name per segment
    /// from a scene root.
    /// </summary>
    const string Login = "LSUIRoot/LoginPanel/", Register = "LSUIRoot/RegisterPanel/", FindPwd = "LSUIRoot/FindPWDPanel/", Find = FindPwd + "Image/";
    /// <summary>
    /// MyItems is the parent object whose "(Clone)" children Items lists; the non-clone
    /// AddChannelBtn also lives there and is reached by its own path.
    /// </summary>
    const string MyAR = "MSUIRoot/ChannelPanel/", MyItems = MyAR + "Image/ScrollRect/ViewPoint/ChannelContent";
    const string Store = "MSUIRoot/ARPanel/", StoreItems = Store + "ChannelList/ScrollView/Viewport/Content";
    const string StoreTypes = Store + "TypeList/ScrollView/Viewport/Layout/Content";
    const string Mine = "MSUIRoot/MinePanel/", Msg = "MSUIRoot/LeaveMessagePanel/", MsgList = Msg + "LeaveMessageList/ScrollView/Viewport/Content", Active = "MSUIRoot/ActiveChannelPanel/";
    /// <summary>
    /// Tip already ends in "Image/", so Tip + "Yes" and Tip + "Text" name the login tip's buttons
    /// and text directly.
    /// </summary>
    const string Pwd = "MSUIRoot/EnterPasswordPanel/", Tab = "MSUIRoot/Tab/", Tip = "MSUIRoot/LoginTipPanel/Image/";

    //a command that must be carried out; a tap lands on what a frame has shown (opened panels have had Start)
    static string Do(string pszLine)
    {
        string pszOut = CPlayer.Command(pszLine);
        // The pattern is anchored to the start of the output, so any refusal such as "cannot click
        // ..." fails the test with the command and its output; steps that expect a refusal call
        // CPlayer.Command directly instead of Do.
        Assert.False(Regex.IsMatch(pszOut, "^(cannot|error|unknown)"), pszLine + ": " + pszOut);
        return pszOut;
    }

    static void Click(string pszPath) { Do("click " + pszPath); }

    /// <summary>
    /// The text goes after one space, so Type(Login + "Phone", "13800000000") sends "type
    /// LSUIRoot/LoginPanel/Phone 13800000000"; an empty text leaves a trailing space, which the
    /// register and find-password tests use to clear a field.
    /// </summary>
    static void Type(string pszPath, string pszText) { Do("type " + pszPath + " " + pszText); }

    //wait until the condition holds, else fail showing the screen
    static void Sure(Func<bool> pcCondition, float fSeconds = 30)
    {
        // fSeconds is 30 unless given; the failure message carries the "show" output so a timeout
        // shows what was on screen at that moment.
        if (!CEngineHost.RunUntil(pcCondition, fSeconds)) Assert.Fail("timed out, the screen:\n" + CPlayer.Command("show"));
    }

    /// <summary>
    /// Scene names used here are "Login", "Main" and "AR".
    /// </summary>
    static bool Level(string pszName) { return Application.loadedLevelName == pszName; }

    //the object at a path, active or not; "Name#2" is the second sibling of that name
    static GameObject Obj(string pszPath)
    {
        // The search starts from CEngineHost.Roots, the top-level objects, so every path begins
        // with a root name such as "MSUIRoot".
        IEnumerable<Transform> pcLevel = CEngineHost.Roots.Select(g => g.transform);
        Transform pcFound = null;
        foreach (string pszPart in pszPath.Split('/'))
        {
            // "TypeBtn(Clone)#2" splits into the name and 2, so Skip(1) passes the first match and
            // takes the second; a segment without '#' takes the first match, and a non-numeric
            // suffix makes int.Parse throw.
            string[] asz = pszPart.Split('#');
            pcFound = pcLevel.Where(t => t.name == asz[0]).Skip(asz.Length > 1 ? int.Parse(asz[1]) - 1 : 0).FirstOrDefault();
            // Any segment with no match makes the whole path null, which On reports as off and Txt
            // does not handle.
            if (null == pcFound) return null;
            // The next segment is matched only against direct children of the object just found.
            pcLevel = Kids(pcFound);
        }
        return pcFound.gameObject;
    }

    /// <summary>
    /// Children in index order, inactive ones included, which lets Obj find hidden panels.
    /// </summary>
    static Transform[] Kids(Transform pcParent) { return Enumerable.Range(0, pcParent.childCount).Select(i => pcParent.GetChild(i)).ToArray(); }

    /// <summary>
    /// activeInHierarchy is false when the object or any parent is inactive, and a missing path
    /// also counts as off.
    /// </summary>
    static bool On(string pszPath) { GameObject pcGO = Obj(pszPath); return null != pcGO && pcGO.activeInHierarchy; }

    static string Txt(string pszPath)
    {
        GameObject pcGO = Obj(pszPath);
        // An InputField's text wins over a Text component, so typed fields read back what was
        // typed; an object with neither component makes this fail.
        return null != pcGO.GetComponent<InputField>() ? pcGO.GetComponent<InputField>().text : pcGO.GetComponent<Text>().text;
    }

    /// <summary>
    /// pszChild may be a relative path such as "Button/Text".
    /// </summary>
    static string Txt(Transform pcItem, string pszChild) { return pcItem.Find(pszChild).GetComponent<Text>().text; }

    //the active clones in a list
    static Transform[] Items(string pszList) { return Kids(Obj(pszList).transform).Where(t => t.name.EndsWith("(Clone)") && t.gameObject.activeSelf).ToArray(); }

    /// <summary>
    /// Order follows sibling order, which the store ordering assertions rely on.
    /// </summary>
    static string[] Names(string pszList, string pszChild) { return Items(pszList).Select(t => Txt(t, pszChild)).ToArray(); }

    /// <summary>
    /// Null when no listed item has that Name text.
    /// </summary>
    static Transform MyItem(string pszName) { return Items(MyItems).FirstOrDefault(t => Txt(t, "Name") == pszName); }

    static string ItemPath(string pszList, string pszChild, string pszName)
    {
        Transform[] apc = Items(pszList);
        // The index is counted over the active clones only; for the third listed item named
        // "ChannelItem(Clone)" the path becomes ".../ChannelItem(Clone)#3", which Obj resolves by
        // skipping two same-named siblings.
        int n32 = Array.FindIndex(apc, t => Txt(t, pszChild) == pszName);
        // Fails here with the missing name rather than handing back a path that would fail later
        // with less to go on.
        Assert.True(n32 >= 0, pszName + " is not listed");
        return pszList + "/" + apc[n32].name + "#" + (n32 + 1);
    }

    static void Start()
    {
        // Set on every start, including the restarts that several tests make in the middle of a
        // run.
        CPlayer.RealTime = false;
        CPlayer.Boot();
    }

    static void Boot()
    {
        Start();
        // Boot is used wherever a test needs the login screen; calling it again restarts the app
        // within the same environment, so saved files are read back.
        Sure(() => Level("Login"));
    }

    static void LogIn()
    {
        // This account is expected to be user 1 on the server; LogIn restarts through Boot, so
        // calling it twice in a test is a fresh start and login.
        Boot();
        Type(Login + "Phone", "13800000000");
        Type(Login + "Password", "123456");
        Click(Login + "Login");
        InMain();
    }

    //Main is up and has the channel list
    static void InMain() { Sure(() => Level("Main") && CGLCtrl_GameLogic.Instance.ChannelDic.Count > 0 && !On("MSUIRoot/LoadPanel")); }

    static void OpenStore()
    {
        // "ARStroe" is the tab's name as it stands in the scene.
        Click(Tab + "ARStroe");
        // Waits for both lists to fill: three store items and two type buttons, the counts the
        // server's data gives.
        Sure(() => Items(StoreItems).Length == 3 && Items(StoreTypes).Length == 2);
    }

    //in the store: add a channel and answer the download tip
    static void Add(string pszName, bool bDownload)
    {
        // "MingZi" is the store item's name text; the item is found by that text, not by position.
        string pszItem = ItemPath(StoreItems, "MingZi", pszName);
        Click(pszItem + "/Button");
        // The tip opens only after the click has taken effect, and by then the button's label has
        // already switched to the added text.
        Sure(() => On(Store + "TipPanel"));
        Assert.Equal("已添加", Txt(pszItem + "/Button/Text"));
        // Answering the tip closes it, so the next Add can click another item.
        Click(Store + "TipPanel/Image/" + (bDownload ? "Yes" : "No"));
    }

    //a My AR item's state: the state icon, or "n/m" while downloading, or ready
    static string State(string pszName)
    {
        Transform pcItem = MyItem(pszName);
        if (null == pcItem) return null;
        // Checks in this order: an active "Text" child gives its progress text, e.g. "3/9"; else
        // an active StatePanel gives its icon sprite name, e.g. "NeedUpdata" or "Download"; else
        // the item counts as "ready"; no item gives null.
        if (pcItem.Find("Text").gameObject.activeSelf) return Txt(pcItem, "Text");
        return pcItem.Find("StatePanel").gameObject.activeSelf ? pcItem.Find("StatePanel/Icon").GetComponent<Image>().sprite.name : "ready";
    }

    //the server's data with a newer client version
    static string NewerVersionData()
    {
        string pszFrom = Path.Combine(AppContext.BaseDirectory, "data");
        // A new GUID folder per call keeps copies from colliding; the caller deletes it when done.
        string pszTo = Path.Combine(Path.GetTempPath(), "fenrara-data-" + Guid.NewGuid().ToString("N"));
        foreach (string pszFile in Directory.GetFiles(pszFrom, "*", SearchOption.AllDirectories))
        {
            // GetRelativePath keeps subfolders, so "data/1/x" lands at "<copy>/1/x".
            string pszDest = Path.Combine(pszTo, Path.GetRelativePath(pszFrom, pszFile));
            Directory.CreateDirectory(Path.GetDirectoryName(pszDest));
            File.Copy(pszFile, pszDest);
        }
        // Overwrites the copied ClientInfo.json with VersionInfo "beta2.0", where the shipped data
        // names "beta1.0", so the app sees a newer version on start.
        File.WriteAllText(Path.Combine(pszTo, "ClientInfo.json"), "{\"Id\": 1, \"AboutUs\": \"x\", \"VersionInfo\": \"beta2.0\"}");
        return pszTo;
    }

    //---- 1. start
    [Fact]
    public void Start_SameVersion_GoesToLogin()
    {
        using (CTestEnv env = new CTestEnv())
        {
            Start();
            // Waits for either outcome, so a wrongly shown update tip ends the wait at once and
            // the next assert names the failure instead of a timeout.
            Sure(() => Level("Login") || On("InitPanel/TipPanel"));
            Assert.True(Level("Login"));
            // The saved client info still names beta1.0 after a start with matching versions.
            Assert.Contains("beta1.0", env.ReadData("ClientInfo.json"));
        }
    }

    [Fact]
    public void Start_NewerVersion_TipNoGoesToLogin_YesDownloadsPackage_NoNetworkSkipsCheck()
    {
        string pszData = NewerVersionData();
        // The update package is expected at this path once the tip is answered Yes.
        string pszApk = "/sdcard/aolebeta2.0.apk";
        try
        {
            using (CTestEnv env = new CTestEnv(true, pszData))
            {
                Start();
                Sure(() => On("InitPanel/TipPanel"));
                Click("InitPanel/TipPanel/Image/No");
                Sure(() => Level("Login"));

                // The folder must exist and any old package be gone, so the wait below sees only
                // this run's download.
                Directory.CreateDirectory("/sdcard");
                File.Delete(pszApk);
                Start();
                Sure(() => On("InitPanel/TipPanel"));
                Click("InitPanel/TipPanel/Image/Yes");
                // Comparing against the size of the served FenraRa.apk keeps a partly written file
                // from passing.
                long n64Size = new FileInfo(Path.Combine(pszData, "FenraRa.apk")).Length;
                Sure(() => File.Exists(pszApk) && new FileInfo(pszApk).Length == n64Size);
                Sure(() => Level("Login"));

                // With ClientInfo.json deleted and the network cut after Start, the app must still
                // reach Login and must not write the file back, which the null from ReadData
                // proves.
                File.Delete(Path.Combine(env.DataPath, "ClientInfo.json"));
                Start();
                Application.internetReachability = NetworkReachability.NotReachable;
                Sure(() => Level("Login") || On("InitPanel/TipPanel"));
                Assert.True(Level("Login"));
                Assert.Null(env.ReadData("ClientInfo.json"));
            }
        }
        finally
        {
            // Cleanup runs even when an assertion fails; the temp data is deleted recursively.
            File.Delete(pszApk);
            Directory.Delete(pszData, true);
        }
    }

    //---- 2. log in
    [Fact]
    public void LogIn_RightPassword_ReachesMain()
    {
        using (CTestEnv env = new CTestEnv())
        {
            LogIn();
            // The seeded account is user 1, and a logged-in user sees the My AR count.
            Assert.Equal(1, CGLCtrl_GameLogic.Instance.CurUser.ID);
            Assert.True(On(MyAR + "Top/Number"));
            string pszConf = env.ReadData("UserConf.xml");
            Assert.Contains("<Phone>13800000000</Phone>", pszConf);
            // Without Remember the phone is saved but no Password element is written.
            Assert.DoesNotContain("<Password>", pszConf);
        }
    }

    [Fact]
    public void LogIn_EmptyWrongOrServerDown_SaysWhyAndStays()
    {
        using (CTestEnv env = new CTestEnv())
        {
            Boot();
            Type(Login + "Phone", "13800000000");
            Click(Login + "Login");
            // Checked with Assert rather than Sure: the empty-field message appears in the same
            // step, before any server reply.
            Assert.Equal("手机号码和密码不能为空！", Txt(Login + "ErrorText"));

            Type(Login + "Password", "654321");
            Click(Login + "Login");
            // A wrong password needs the server's answer, so the test waits for the message.
            Sure(() => Txt(Login + "ErrorText") == "手机号码或密码错误！");

            // With the server stopped the right password gets the network error, and a second
            // later the app is still on Login.
            env.Server.Stop();
            Type(Login + "Password", "123456");
            Click(Login + "Login");
            Sure(() => Txt(Login + "ErrorText") == "网络连接失败，请检查网络！");
            Do("wait 1");
            Assert.True(Level("Login"));
        }
    }

    [Fact]
    public void LogIn_Remember_SavesPasswordAndFillsItInNextTime()
    {
        using (CTestEnv env = new CTestEnv())
        {
            Boot();
            Click(Login + "Remember");
            // One click switches the label to the checked form.
            Assert.Equal("√ 记住密码", Txt(Login + "Remember/Text"));
            Type(Login + "Phone", "13800000000");
            Type(Login + "Password", "123456");
            Click(Login + "Login");
            Sure(() => Level("Main"));
            string pszConf = env.ReadData("UserConf.xml");
            Assert.Contains("<Password>123456</Password>", pszConf);
            // Remember writes the password in plain text and records the login type.
            Assert.Contains("<LastLoginType>4</LastLoginType>", pszConf);

            // A restart in the same environment reads the saved config back into the fields and
            // the Remember label.
            Boot();
            Assert.Equal("13800000000", Txt(Login + "Phone"));
            Assert.Equal("123456", Txt(Login + "Password"));
            Assert.Equal("√ 记住密码", Txt(Login + "Remember/Text"));
        }
    }

    //---- 3. register
    [Fact]
    public void Register_NewUserIsLoggedInAndReachesMain()
    {
        using (CTestEnv env = new CTestEnv())
        {
            Boot();
            Click(Login + "Register");
            Type(Register + "Phone", "13900000001");
            Type(Register + "Password", "abc123");
            Type(Register + "Name", "Tom");
            Click(Register + "Register");
            Sure(() => Level("Main"));
            Assert.Equal("13900000001", CGLCtrl_GameLogic.Instance.CurUser.UserPhone);
            // A new user gets an ID above 1, the seeded account's ID.
            Assert.True(CGLCtrl_GameLogic.Instance.CurUser.ID > 1);
        }
    }

    [Fact]
    public void Register_BadPhoneEmptyPasswordOrTakenPhone_SaysWhy()
    {
        using (CTestEnv env = new CTestEnv())
        {
            Boot();
            Click(Login + "Register");
            Type(Register + "Phone", "1390000");
            Type(Register + "Password", "abc123");
            Click(Register + "Register");
            // A 7-digit phone is refused at once, before any server call.
            Assert.Equal("请输入正确的手机号码！", Txt(Register + "ErrorText"));

            Type(Register + "Phone", "13900000001");
            Type(Register + "Password", "");
            Click(Register + "Register");
            Assert.Equal("密码不能为空！", Txt(Register + "ErrorText"));

            Type(Register + "Phone", "13800000000");
            Type(Register + "Password", "abc123");
            Click(Register + "Register");
            // A phone that is already registered needs the server's answer, so this one waits.
            Sure(() => Txt(Register + "ErrorText") == "该手机号码已注册！");
            Do("wait 1");
            // The register panel lives in the Login scene, so staying means the level is still
            // Login.
            Assert.True(Level("Login"));

            Click(Register + "Back");
            Assert.False(On(Register + "Phone"));
            Assert.True(On(Login + "Phone"));
        }
    }

    //---- 4. find the password
    static void FindError(string pszText)
    {
        // Used for success messages too; the panel must be dismissed before the next step can
        // click beneath it.
        Sure(() => On(FindPwd + "ErrorPanel"));
        Assert.Equal(pszText, Txt(FindPwd + "ErrorPanel/Image/ErrorText"));
        Click(FindPwd + "ErrorPanel/Image/Confirm");
    }

    [Fact]
    public void FindPassword_SmsCodeResetsIt()
    {
        using (CTestEnv env = new CTestEnv())
        {
            Boot();
            Click(Login + "Forget");
            Type(Find + "Tel", "13800000000");
            Click(Find + "Send");
            FindError("验证码已发送！");
            // Takes the first 6-digit run from the last SMS the server recorded.
            string pszCode = Regex.Match(env.Server.LastSms, @"\d{6}").Value;
            Assert.Equal(6, pszCode.Length);
            // The phone field is locked once a code has been sent.
            Assert.False(Obj(Find + "Tel").GetComponent<InputField>().interactable);
            Do("wait 2");
            // Two seconds after sending, the Send label shows a countdown in the fifties and the
            // button refuses clicks.
            Assert.Matches(@"^5\d秒$", Txt(Find + "Send/Text"));
            Assert.StartsWith("cannot click", CPlayer.Command("click " + Find + "Send"));

            Type(Find + "Code", pszCode);
            Type(Find + "NewPWD", "654321");
            Click(Find + "Reset");
            FindError("重置密码成功！");
            // A successful reset closes the panel and returns to login; reopening it unlocks the
            // phone field again.
            Assert.False(On(Find + "Tel"));
            Assert.True(On(Login + "Phone"));
            Click(Login + "Forget");
            Assert.True(Obj(Find + "Tel").GetComponent<InputField>().interactable);
            Click(Find + "BackBtn");

            // The new password now logs in, proving the reset reached the server.
            Type(Login + "Phone", "13800000000");
            Type(Login + "Password", "654321");
            Click(Login + "Login");
            Sure(() => Level("Main"));
        }
    }

    [Fact]
    public void FindPassword_BadPhoneUnknownPhoneNoCodeOrWrongCode_SaysWhy()
    {
        using (CTestEnv env = new CTestEnv())
        {
            Boot();
            Click(Login + "Forget");
            Type(Find + "Tel", "1380000");
            Click(Find + "Send");
            FindError("请输入正确的手机号码！");

            Type(Find + "Tel", "13900000009");
            Click(Find + "Send");
            // An unregistered phone gets its own message and no SMS is recorded.
            FindError("手机号码未注册！");
            Assert.Null(env.Server.LastSms);
            Type(Find + "Code", "123456");
            Type(Find + "NewPWD", "654321");
            Click(Find + "Reset");
            // Resetting before any code was requested is refused.
            FindError("请先获取验证码！");

            // Waits until the Send label is back to its first text before the next send.
            Sure(() => Txt(Find + "Send/Text") == "发送验证码");
            Type(Find + "Tel", "13800000000");
            Click(Find + "Send");
            FindError("验证码已发送！");
            string pszCode = Regex.Match(env.Server.LastSms, @"\d{6}").Value;
            Type(Find + "Code", "");
            Click(Find + "Reset");
            // An empty code is refused before the server is asked.
            FindError("请输入验证码！");
            // Picks a code sure to differ from the real one: 222222 if the real code is 111111,
            // else 111111.
            Type(Find + "Code", pszCode == "111111" ? "222222" : "111111");
            Click(Find + "Reset");
            FindError("验证码错误！");
            // A wrong code keeps the panel open.
            Assert.True(On(Find + "Tel"));
        }
    }

    //---- 5. my AR
    static void WriteLocalChannel(CTestEnv env, uint un32Id, uint un32Version)
    {
        // Writes a channel folder named by id, e.g. (1, 2) gives "1/ver.json" holding
        // {"ChannelId":1,"CurVersion":2} beside an empty targetInfo.json.
        string pszDir = Path.Combine(env.DataPath, un32Id.ToString());
        Directory.CreateDirectory(pszDir);
        File.WriteAllText(Path.Combine(pszDir, "targetInfo.json"), "[]");
        File.WriteAllText(Path.Combine(pszDir, "ver.json"), "{\"ChannelId\":" + un32Id + ",\"CurVersion\":" + un32Version + "}");
    }

    [Fact]
    public void MyAR_ListsChannelsWithState_TabsSwitch_DeleteRemovesOne()
    {
        using (CTestEnv env = new CTestEnv())
        {
            // Channel 1 (Animal Park) at version 2 is expected to need an update, channel 2 (Ocean
            // World) at version 1 to be ready, and ABC Cards, with no folder, to need a download.
            WriteLocalChannel(env, 1, 2);
            WriteLocalChannel(env, 2, 1);
            LogIn();
            // Local folders alone list nothing; the count stays 0 until channels are added in the
            // store.
            Assert.Equal("0", Txt(MyAR + "Top/Number"));
            Assert.True(On(Tab + "MyAR/Selected"));
            Click(MyItems + "/AddChannelBtn");
            Sure(() => Items(StoreItems).Length == 3);
            Assert.True(On(Tab + "ARStroe/Selected"));
            Assert.False(On(MyAR + "Top"));
            Add("Animal Park", false);
            Add("Ocean World", false);
            Add("ABC Cards", false);
            Click(Tab + "Me");
            Assert.True(On(Mine + "Name"));
            // Switching to Me hides the store, its sound button included.
            Assert.False(On(Store + "Sound"));

            Click(Tab + "MyAR");
            // Also waits for the load panel to close, since items can appear before it does.
            Sure(() => Items(MyItems).Length == 3 && !On("MSUIRoot/LoadPanel"));
            Assert.False(On(Mine + "Name"));
            Assert.Equal("3", Txt(MyAR + "Top/Number"));
            Assert.Equal(new[] { "NeedUpdata", "ready", "Download" }, new[] { "Animal Park", "Ocean World", "ABC Cards" }.Select(State));
            CGLCtrl_GameLogic.Instance.OnUIAsk_ChannelManager_ChannelPanel(); // no manager panel: My AR stays
            Assert.True(On(MyAR + "Top"));

            Click(MyAR + "Top/Delete");
            Assert.True(On(MyAR + "Top/Delete/Done"));
            // Delete mode shows every item's Delete button and makes the items themselves
            // unclickable.
            Assert.All(Items(MyItems), t => Assert.True(t.Find("Delete").gameObject.activeSelf));
            Assert.All(Items(MyItems), t => Assert.False(t.GetComponent<Button>().interactable));
            Click(ItemPath(MyItems, "Name", "Ocean World") + "/Delete");
            Assert.True(On(MyAR + "TipPanel"));
            Click(MyAR + "TipPanel/Image/Yes");
            Sure(() => Items(MyItems).Length == 2);
            Assert.Null(MyItem("Ocean World"));
            Assert.Equal("2", Txt(MyAR + "Top/Number"));
            // Confirming removes the item, lowers the count, and deletes the channel's folder and
            // its user-channel entry.
            Assert.False(Directory.Exists(Path.Combine(env.DataPath, "2")));
            Assert.False(CGLCtrl_GameLogic.Instance.SelfUserChannelInfoDic.ContainsKey(2));
        }
    }

    //---- 6. the store
    [Fact]
    public void Store_AddsChannel_AndDownloadsItWithProgress()
    {
        using (CTestEnv env = new CTestEnv())
        {
            LogIn();
            OpenStore();
            // Before any add, the store lists channels in server order, all with the add label.
            Assert.Equal(new[] { "Animal Park", "Ocean World", "ABC Cards" }, Names(StoreItems, "MingZi"));
            Assert.Equal(new[] { "添加", "添加", "添加" }, Names(StoreItems, "Button/Text"));
            Add("Animal Park", true);
            // Answering Yes closes the tip, but its text stays readable.
            Assert.False(On(Store + "TipPanel"));
            Assert.Equal("是否立即下载资源", Txt(Store + "TipPanel/Image/Text"));
            // An added channel's button refuses further clicks.
            Assert.Contains("cannot click", CPlayer.Command("click " + ItemPath(StoreItems, "MingZi", "Animal Park") + "/Button"));

            Click(Tab + "MyAR");
            List<string> pcStates = new List<string>();
            // Every check records the state, so a progress value seen on the way to ready can be
            // asserted afterwards.
            Sure(() => { pcStates.Add(State("Animal Park")); return pcStates.Last() == "ready"; });
            // Matches a single digit over 9; State can be null before the item appears, hence the
            // empty-string fallback.
            Assert.Contains(pcStates, psz => Regex.IsMatch(psz ?? "", @"^\d/9$"));
            Assert.True(File.Exists(Path.Combine(env.DataPath, "1", "targetInfo.json")));
            // The download leaves both the target list and the asset bundle in folder "1".
            Assert.True(File.Exists(Path.Combine(env.DataPath, "1", "lion.assetbundle")));
        }
    }

    [Fact]
    public void Store_ListsAddedChannelsLast_AndTypeButtonsFilter()
    {
        using (CTestEnv env = new CTestEnv())
        {
            LogIn();
            OpenStore();
            Add("Animal Park", false);
            // Logging in again restarts the app, after which the added channel is listed last with
            // the added label.
            LogIn();
            OpenStore();
            Assert.Equal(new[] { "Ocean World", "ABC Cards", "Animal Park" }, Names(StoreItems, "MingZi"));
            Assert.Equal(new[] { "添加", "添加", "已添加" }, Names(StoreItems, "Button/Text"));

            string pszTypes = StoreTypes + "/TypeBtn(Clone)";
            // The second type button is "Letters"; it keeps only ABC Cards and shows its own
            // Selected mark.
            Assert.Equal("Letters", Txt(pszTypes + "#2"));
            Click(pszTypes + "#2");
            Assert.Equal(new[] { "ABC Cards" }, Names(StoreItems, "MingZi"));
            Assert.True(On(pszTypes + "#2/Selected"));
            // All brings back all three items.
            Click(Store + "TypeList/All");
            Assert.Equal(3, Items(StoreItems).Length);
        }
    }

    [Fact]
    public void Store_OnMobileData_AsksBeforeDownloading()
    {
        using (CTestEnv env = new CTestEnv())
        {
            LogIn();
            // Mobile data is set after login and before the store opens, so the download tip uses
            // the mobile-network wording.
            Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
            OpenStore();
            Add("ABC Cards", false);
            Assert.Contains("移动网络", Txt(Store + "TipPanel/Image/Text"));
            Click(Tab + "MyAR");
            Sure(() => null != MyItem("ABC Cards") && !On("MSUIRoot/LoadPanel"));
            // ABC Cards is the only item, so the first ChannelItem clone is it.
            Click(MyItems + "/ChannelItem(Clone)");
            Assert.True(On("MSUIRoot/UpdataTip"));
            Assert.Equal("立即下载", Txt("MSUIRoot/UpdataTip/Image/Yes/Text"));
            Do("wait 1");
            // After a second with the tip unanswered, nothing has started downloading.
            Assert.Equal("Download", State("ABC Cards"));
            Click("MSUIRoot/UpdataTip/Image/Yes");
            // Yes closes the tip and starts the download.
            Assert.False(On("MSUIRoot/UpdataTip"));
            Sure(() => State("ABC Cards") == "ready");
        }
    }

    [Fact]
    public void Store_SoundButton_TogglesMusicAndIsSaved()
    {
        using (CTestEnv env = new CTestEnv())
        {
            LogIn();
            OpenStore();
            // The sound button starts in its on state, as the "show" output names its sprite.
            Assert.Contains("<SoundOn>", Do("show"));
            Click(Store + "Sound");
            Assert.Equal("SoundOff", Obj(Store + "Sound").GetComponent<Image>().sprite.name);
            // Turning sound off disables the AudioSource on MSUIRoot and saves the choice.
            Assert.False(Obj("MSUIRoot").GetComponent<AudioSource>().enabled);
            Assert.Contains("<IsPlaySound>False</IsPlaySound>", env.ReadData("UserConf.xml"));
            LogIn();
            // After a restart and login the saved choice keeps music off.
            Assert.False(Obj("MSUIRoot").GetComponent<AudioSource>().enabled);
        }
    }

    //---- 7. enter a channel
    [Fact]
    public void EnterReadyChannel_LoadsAR()
    {
        using (CTestEnv env = new CTestEnv())
        {
            LogIn();
            OpenStore();
            Add("ABC Cards", true);
            Click(Tab + "MyAR");
            Sure(() => State("ABC Cards") == "ready");
            Click(MyItems + "/ChannelItem(Clone)");
            Sure(() => Level("AR"));
            // Entering the channel sets CurChannelInfo to ABC Cards, id 3.
            Assert.Equal(3u, CGLCtrl_GameLogic.Instance.CurChannelInfo.Id);
        }
    }

    //---- 8. me
    [Fact]
    public void Me_Messages_ListDetailAndNew()
    {
        using (CTestEnv env = new CTestEnv())
        {
            LogIn();
            Click(Tab + "Me");
            // The seeded account's name is "Tester".
            Assert.Equal("Tester", Txt(Mine + "Name"));
            Click(Mine + "Message");
            Sure(() => On(Msg + "LeaveMessageList"));
            Assert.Empty(Items(MsgList));

            Click(Msg + "LeaveMessageBtn");
            Type(Msg + "SendLeaveMessage/InputArea/Content", "It does not start");
            Click(Msg + "SendLeaveMessage/SubmitBtn");
            Do("wait 1");
            Assert.True(On(Msg + "SendLeaveMessage"));
            // Content without a title is not sent: the form stays open and no message is stored.
            Assert.Empty(CGLCtrl_GameLogic.Instance.MessageDic);

            Type(Msg + "SendLeaveMessage/InputArea/Tital", "Help");
            Click(Msg + "SendLeaveMessage/SubmitBtn");
            // With a title the message is sent and the form gives way to the list with one item.
            Sure(() => On(Msg + "LeaveMessageList") && Items(MsgList).Length == 1);
            Click(Msg + "LeaveMessageList/ScrollView/Viewport/Content/MessageItem(Clone)");
            Assert.True(On(Msg + "LeaveMessageInfo"));
            Assert.Equal("Help", Txt(Msg + "LeaveMessageInfo/Tital"));
            Assert.Equal("It does not start", Txt(Msg + "LeaveMessageInfo/Content"));
            // The detail view shows the message's department text.
            Assert.Equal("意见反馈", Txt(Msg + "LeaveMessageInfo/Department"));
            Click(Msg + "LeaveMessageInfo/CloseBtn");
            Assert.True(On(Msg + "LeaveMessageList"));
            Click(Msg + "ReturnBtn");
            Assert.True(On(Mine + "Name"));
        }
    }

    [Fact]
    public void Me_ProductCode_ShortCodeAsksForRightOne_LongCodeOrQRIsChecked()
    {
        using (CTestEnv env = new CTestEnv())
        {
            LogIn();
            Click(Tab + "Me");
            Click(Mine + "Activate");
            Assert.True(On(Active + "CodeInput"));
            Type(Active + "CodeInput", "12345");
            Click(Active + "ActiveBtn");
            Assert.True(On(Active + "MessagePanel"));
            // A 5-character code is refused at once with a local message.
            Assert.Equal("请输入正确的验证码", Txt(Active + "MessagePanel/MessageText"));
            Click(Active + "MessagePanel/ConfirmBtn");

            const string pszRefused = "您的产品防伪码验证失败，请确认您的产品是示例品牌产品！";
            Do("see-qr 1_2");
            // The first scanned code brings up no message within a second; the second is checked
            // and refused.
            Do("wait 1");
            Assert.False(On(Active + "MessagePanel"));
            Do("see-qr 1_2_3");
            Sure(() => On(Active + "MessagePanel"));
            Assert.Equal(pszRefused, Txt(Active + "MessagePanel/MessageText"));
            Click(Active + "MessagePanel/ConfirmBtn");

            Type(Active + "CodeInput", "1234567890AB");
            Click(Active + "ActiveBtn");
            Sure(() => On(Active + "MessagePanel"));
            // A 12-character typed code also goes to the check and is refused.
            Assert.Equal(pszRefused, Txt(Active + "MessagePanel/MessageText"));
            // Cancel closes the whole activate panel back to Me.
            Click(Active + "MessagePanel/CancelBtn");
            Assert.False(On(Active + "CodeInput"));
            Assert.True(On(Mine + "Name"));
        }
    }

    [Fact]
    public void Me_ParentalPassword_SetThenWrongThenRight()
    {
        using (CTestEnv env = new CTestEnv())
        {
            LogIn();
            Click(Tab + "Me");
            Click(Mine + "Password");
            // A short wait lets the panel open and show its first-time text.
            Do("wait 0.1");
            Assert.Equal("请设置新密码", Txt(Pwd + "PasswordContent/Text"));
            foreach (string psz in new[] { "1", "2", "3", "4" }) Click(Pwd + "KeyBoard/" + psz);
            // With no password set, four digits set it at once, saved as HighPWD in Conf.xml.
            Assert.Contains("<HighPWD>1234</HighPWD>", env.ReadData("Conf.xml"));
            for (int i = 0; i < 4; i++) Click(Pwd + "KeyBoard/Del");
            Assert.Equal("", Txt(Pwd + "PasswordContent/FirstInput"));

            // A wrong fourth digit shows the error text; one Del hides it and removes only that
            // digit.
            foreach (string psz in new[] { "1", "2", "3", "5" }) Click(Pwd + "KeyBoard/" + psz);
            Assert.True(On(Pwd + "PasswordContent/Text"));
            Assert.Equal("密码错误", Txt(Pwd + "PasswordContent/Text"));
            Click(Pwd + "KeyBoard/Del");
            Assert.False(On(Pwd + "PasswordContent/Text"));
            Assert.Equal("3", Txt(Pwd + "PasswordContent/ThirdInput"));
            Assert.Equal("", Txt(Pwd + "PasswordContent/FourthInput"));
            Click(Pwd + "KeyBoard/4");
            // The right fourth digit closes the panel.
            Assert.False(On(Pwd + "KeyBoard"));

            Click(Tab + "Me");
            Click(Mine + "Password");
            Assert.True(On(Pwd + "KeyBoard"));
            // Reopening starts with empty inputs, and Back closes it.
            Assert.Equal("", Txt(Pwd + "PasswordContent/FirstInput"));
            Click(Pwd + "Back");
            Assert.False(On(Pwd + "KeyBoard"));
        }
    }

    [Fact]
    public void Guest_EntersMain_MeAsksToLogIn()
    {
        using (CTestEnv env = new CTestEnv())
        {
            Boot();
            Click(Login + "Guest");
            InMain();
            // A guest has user ID 0.
            Assert.Equal(0, CGLCtrl_GameLogic.Instance.CurUser.ID);
            Click(Tab + "Me");
            Assert.True(On("MSUIRoot/LoginTipPanel"));
            Assert.Equal("建议注册登录以获得更准确的宝宝行为数据", Txt(Tip + "Text"));
            Click(Tip + "No");
            Assert.False(On("MSUIRoot/LoginTipPanel"));
            // Declining the tip keeps the guest on Me.
            Assert.True(On(Mine + "Name"));

            Click(Mine + "Message");
            Assert.True(On("MSUIRoot/LoginTipPanel"));
            // Messages need a login; Yes on that tip returns to the Login scene.
            Assert.Equal("该操作需登录后才能进行", Txt(Tip + "Text"));
            Click(Tip + "Yes");
            Sure(() => Level("Login"));
        }
    }

    //a guest's next start with no network: My AR and the store from the saved lists, the downloaded channel entered
    [Fact]
    public void Guest_Offline_SavedListsShownAndDownloadedChannelEntered()
    {
        using (CTestEnv env = new CTestEnv())
        {
            Boot();
            Click(Login + "Guest");
            InMain();
            OpenStore();
            // The first run, online, adds and downloads ABC Cards so the offline start has
            // something saved.
            Add("ABC Cards", true);
            Click(Tab + "MyAR");
            Sure(() => State("ABC Cards") == "ready");

            Start();
            // The network is cut after the restart and before the waits, so the guest run relies
            // on saved data.
            Application.internetReachability = NetworkReachability.NotReachable;
            Sure(() => Level("Login"));
            Click(Login + "Guest");
            InMain();
            Assert.Equal("1", Txt(MyAR + "Top/Number"));
            Assert.Equal("ready", State("ABC Cards"));
            OpenStore();
            // The offline store still marks ABC Cards as added and the type filter still works.
            Assert.Equal("已添加", Txt(ItemPath(StoreItems, "MingZi", "ABC Cards") + "/Button/Text"));
            Do("wait 1");
            Click(StoreTypes + "/TypeBtn(Clone)#2");
            Assert.Equal(new[] { "ABC Cards" }, Names(StoreItems, "MingZi"));
            Click(Tab + "MyAR");
            Click(MyItems + "/ChannelItem(Clone)");
            Sure(() => Level("AR"));
            // Shows the app channel 3's own letter_a.png image; entering AR must then spawn the
            // matching model under an ImageTarget clone.
            Do("see " + Path.Combine(env.DataPath, "3", "letter_a.png"));
            Sure(() => Do("show").Contains("ImageTarget(Clone)/Letter A [3D model]"));
        }
    }

    //---- 9. a forgotten session
    [Fact]
    public void ForgottenSession_OutlinePanel_YesGoesToLogin()
    {
        using (CTestEnv env = new CTestEnv())
        {
            LogIn();
            env.Server.ForgetSessions();
            // The server forgets the session, and the app is given up to 90 seconds, above the
            // usual 30, to show the offline panel.
            Sure(() => On("MSUIRoot/OutlinePanel"), 90);
            Click("MSUIRoot/OutlinePanel/Image/Yes");
            Sure(() => Level("Login"));
        }
    }
}
