// CGLCtrl_GameLogic's jobs, asked the way the UI asks them (OnUIAsk_*), answered through CGameEvent broadcasts,
// against the server stand-in on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using OBVOLIX.FenraRa.GameData;
using UnityEngine;
using Xunit;

namespace FenraRa.Tests
{
    public class CGameLogicTests
    {
        // what one event broadcast, in order; Next() waits for the next one
        sealed class CHeard : IDisposable
        {
            /// <summary>
            /// One array per broadcast, in arrival order. A no-argument event records an empty
            /// array.
            /// </summary>
            public readonly List<object[]> Args = new List<object[]>();
            /// <summary>
            /// RemoveListener needs the very delegate instance that was added, so each Of overload
            /// captures its own pcOn here.
            /// </summary>
            Action m_pcRemove;
            /// <summary>
            /// Index of the next entry Next returns. Entries before it have already been handed
            /// out.
            /// </summary>
            int m_n32Read;

            /// <summary>
            /// The Of overloads differ only in delegate arity. The type arguments must match what
            /// the event is broadcast with, since CGameEvent refuses a second signature on one
            /// event.
            /// </summary>
            public static CHeard Of(EGameEvent eEvent)
            {
                CHeard pcHeard = new CHeard();
                Callback pcOn = () => pcHeard.Args.Add(new object[0]);
                CGameEvent.AddListener(eEvent, pcOn);
                pcHeard.m_pcRemove = () => CGameEvent.RemoveListener(eEvent, pcOn);
                return pcHeard;
            }

            public static CHeard Of<T>(EGameEvent eEvent)
            {
                CHeard pcHeard = new CHeard();
                Callback<T> pcOn = a => pcHeard.Args.Add(new object[] { a });
                CGameEvent.AddListener(eEvent, pcOn);
                pcHeard.m_pcRemove = () => CGameEvent.RemoveListener(eEvent, pcOn);
                return pcHeard;
            }

            public static CHeard Of<T, U>(EGameEvent eEvent)
            {
                CHeard pcHeard = new CHeard();
                Callback<T, U> pcOn = (a, b) => pcHeard.Args.Add(new object[] { a, b });
                CGameEvent.AddListener(eEvent, pcOn);
                pcHeard.m_pcRemove = () => CGameEvent.RemoveListener(eEvent, pcOn);
                return pcHeard;
            }

            /// <summary>
            /// Runs until a broadcast beyond those already read arrives, or until fMaxSeconds pass,
            /// and fails with "no broadcast came" on timeout. Broadcasts that arrived together are
            /// handed out one per call.
            /// </summary>
            public object[] Next(float fMaxSeconds = 20)
            {
                Assert.True(CTestEnv.RunUntil(() => Args.Count > m_n32Read, fMaxSeconds), "no broadcast came");
                return Args[m_n32Read++];
            }

            /// <summary>
            /// Removes the listener, so broadcasts after the using block do not land in this list.
            /// </summary>
            public void Dispose() { m_pcRemove(); }
        }

        /// <summary>
        /// Logs in through the UI path and asserts that LoginRet carries the expected user id and
        /// 0.
        /// </summary>
        static void LogIn(CGLCtrl_GameLogic pcLogic, string pszPhone, string pszPwd, int n32Id)
        {
            using (CHeard pcRet = CHeard.Of<int, int>(EGameEvent.eGameEvent_LoginRet))
            {
                pcLogic.OnUIAsk_Login(new CUser(0, pszPhone, pszPwd));
                Assert.Equal(new object[] { n32Id, 0 }, pcRet.Next());
            }
        }

        // OnUIAsk_DownClientInfo with the server up, then at a start with the server down and the ClientInfo.json it left
        static CClientInfo[] ClientInfoOnlineThenOffline()
        {
            // Slot 0 holds the info read with the server up, slot 1 the info read with it down.
            CClientInfo[] pcInfos = new CClientInfo[2];
            string pszLocal = null;
            // The server-up pass runs first, so the ClientInfo.json it saved can seed the offline
            // pass.
            foreach (bool bServer in new[] { true, false })
            {
                using (CTestEnv pcEnv = new CTestEnv(bServer))
                using (CHeard pcVersion = CHeard.Of(EGameEvent.eGameEvent_NotifyVersion))
                {
                    // Each CTestEnv has its own DataPath, so the first pass's file is written in
                    // by hand before the logic starts.
                    if (!bServer) File.WriteAllText(Path.Combine(pcEnv.DataPath, "ClientInfo.json"), pszLocal);
                    CGLCtrl_GameLogic pcLogic = pcEnv.StartGameLogic();
                    pcLogic.OnUIAsk_DownClientInfo();
                    // NotifyVersion arrives in both passes, online and offline.
                    pcVersion.Next();
                    pcInfos[bServer ? 0 : 1] = pcLogic.CurClientInfo;
                    pszLocal = pcEnv.ReadData("ClientInfo.json");
                }
            }
            return pcInfos;
        }

        [Fact]
        public void ClientInfo_DownloadedSavedAndReadBackWhenServerDown()
        {
            CClientInfo[] pcInfos = ClientInfoOnlineThenOffline();
            // Both passes report the same version. The offline AboutUs keeps its quotes and
            // newline, so the saved JSON round-trips escaped characters.
            Assert.Equal("beta1.0", pcInfos[0].VersionInfo);
            Assert.Equal("beta1.0", pcInfos[1].VersionInfo);
            Assert.Equal("FenraRa \"AR\" learning cards\n(stand-in server).", pcInfos[1].AboutUs);
        }

        [Fact]
        public void Login_RightWrongAndServerDown()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            using (CHeard pcMessages = CHeard.Of(EGameEvent.eGameEvent_ShowLeaveMessagePanel))
            using (CHeard pcRet = CHeard.Of<int, int>(EGameEvent.eGameEvent_LoginRet))
            {
                CGLCtrl_GameLogic pcLogic = pcEnv.StartGameLogic();
                // A wrong password answers LoginRet with id 0 and writes no UserConf.xml.
                pcLogic.OnUIAsk_Login(new CUser(0, "13800000000", "000000"));
                Assert.Equal(new object[] { 0, 0 }, pcRet.Next());
                Assert.Null(pcEnv.ReadData("UserConf.xml"));

                // The right password returns id 1 and saves the phone. Without RememberPWD, no
                // Password element is written.
                pcLogic.OnUIAsk_Login(new CUser(0, "13800000000", "123456"));
                Assert.Equal(new object[] { 1, 0 }, pcRet.Next());
                Assert.Equal(1, pcLogic.CurUser.ID);
                Assert.Contains("<Phone>13800000000</Phone>", pcEnv.ReadData("UserConf.xml"));
                Assert.DoesNotContain("<Password>", pcEnv.ReadData("UserConf.xml"));
                // a session-bound call: the server answers 403 (and nothing is broadcast) without the session
                pcLogic.OnUIAsk_ShowLeaveMessagePanel();
                // Receiving this broadcast shows that the login left a session the request used.
                pcMessages.Next();

                // With RememberPWD set before the login, the password itself appears in the
                // Password element.
                pcLogic.RememberPWD = true;
                pcLogic.OnUIAsk_Login(new CUser(0, "13800000000", "123456"));
                Assert.Equal(new object[] { 1, 0 }, pcRet.Next());
                Assert.Contains("<Password>123456</Password>", pcEnv.ReadData("UserConf.xml"));

                // With the server stopped, the login answers -3 and ErrorInfo.txt names the failed
                // AskLogin request.
                pcEnv.Server.Stop();
                pcLogic.OnUIAsk_Login(new CUser(0, "13800000000", "123456"));
                Assert.Equal(new object[] { -3, 0 }, pcRet.Next());
                Assert.Contains("AskLogin", pcEnv.ReadData("ErrorInfo.txt"));
            }
        }

        [Fact]
        public void Register_NewPhoneLogsInTakenPhoneRefused()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            using (CHeard pcRegister = CHeard.Of<int>(EGameEvent.eGameEvent_RegisterRet))
            using (CHeard pcLogin = CHeard.Of<int, int>(EGameEvent.eGameEvent_LoginRet))
            {
                CGLCtrl_GameLogic pcLogic = pcEnv.StartGameLogic();
                // The password contains a quote and a backslash, so it must survive the request
                // encoding. A new phone answers RegisterRet 2 and is logged in as user 2 with type
                // 0.
                pcLogic.OnUIAsk_Register(new CUser(0, "13900000001", "a\"b\\c"));
                Assert.Equal(new object[] { 2 }, pcRegister.Next());
                Assert.Equal(new object[] { 2, 0 }, pcLogin.Next());
                Assert.Equal("13900000001", pcLogic.CurUser.UserPhone);

                // 13800000000 already exists as user 1, so registering it answers 0.
                pcLogic.OnUIAsk_Register(new CUser(0, "13800000000", "abc123"));
                Assert.Equal(new object[] { 0 }, pcRegister.Next());
            }
        }

        [Fact]
        public void LoginByThird_GivesIdAndRemembersLoginType()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            using (CHeard pcRet = CHeard.Of<int, int>(EGameEvent.eGameEvent_LoginRet))
            {
                CGLCtrl_GameLogic pcLogic = pcEnv.StartGameLogic();
                // The user carries an open id and login type 1. The server assigns an id above 1,
                // LoginRet's second argument carries the type, and UserConf.xml saves it as
                // LastLoginType.
                pcLogic.OnUIAsk_LoginByThird(new CUser(0, "qq-openid-1", 1));
                object[] pcArgs = pcRet.Next();
                Assert.True((int)pcArgs[0] > 1);
                Assert.Equal(1, pcArgs[1]);
                Assert.Equal((int)pcArgs[0], pcLogic.CurUser.ID);
                Assert.Contains("<LastLoginType>1</LastLoginType>", pcEnv.ReadData("UserConf.xml"));
            }
        }

        [Fact]
        public void VerifyPhoneAndResetPassword()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            using (CHeard pcVerify = CHeard.Of<int>(EGameEvent.eGameEvent_VerifyPhoneRet))
            using (CHeard pcReset = CHeard.Of<int>(EGameEvent.eGameEvent_ResetPWDRet))
            {
                CGLCtrl_GameLogic pcLogic = pcEnv.StartGameLogic();
                // VerifyPhoneRet is 1 for a registered phone and 0 for an unknown one.
                pcLogic.OnUIAsk_VerifyPhone("13800000000");
                Assert.Equal(new object[] { 1 }, pcVerify.Next());
                pcLogic.OnUIAsk_VerifyPhone("13911112222");
                Assert.Equal(new object[] { 0 }, pcVerify.Next());

                // the server resets only with the code of the last SMS to that phone, once
                pcLogic.OnUIAsk_ResetPWD("13800000000", "654321", "123456");
                // For ResetPWD the second argument is the new password and the third the code.
                // ResetPWDRet 1 is a refusal and 0 a success, as the logins that follow show.
                // Before any SMS, code 123456 is refused.
                Assert.Equal(new object[] { 1 }, pcReset.Next());
                // Sends the SMS request for code 123456 to the URL in FENRARA_SMS_URL, with the
                // JSON body GetMsgData builds. It waits until the request is done, so the server
                // knows the code before the next reset.
                WWW pcSms = new WWW(Environment.GetEnvironmentVariable("FENRARA_SMS_URL"), System.Text.Encoding.UTF8.GetBytes(CFunction.GetMsgData("13800000000", 123456)),
                    new Dictionary<string, string> { { "Content-Type", "application/json" } });
                Assert.True(CTestEnv.RunUntil(() => pcSms.isDone));
                // The wrong code 654321 is refused, and the old password 123456 still logs in.
                pcLogic.OnUIAsk_ResetPWD("13800000000", "654321", "654321");
                Assert.Equal(new object[] { 1 }, pcReset.Next());
                LogIn(pcLogic, "13800000000", "123456", 1);
                // The right code sets the password to 654321, which the next login uses.
                pcLogic.OnUIAsk_ResetPWD("13800000000", "654321", "123456");
                Assert.Equal(new object[] { 0 }, pcReset.Next());
                LogIn(pcLogic, "13800000000", "654321", 1);
                // Reusing code 123456 is refused, so 000000 is not set.
                pcLogic.OnUIAsk_ResetPWD("13800000000", "000000", "123456");
                Assert.Equal(new object[] { 1 }, pcReset.Next());
            }
        }

        [Fact]
        public void ChannelAndTypeLists_DownloadedAndLocalCopiesUsedWhenServerDown()
        {
            // Hold the files saved by the server-up pass, to seed the offline pass.
            string pszChannels = null, pszTypes = null;
            foreach (bool bServer in new[] { true, false })
            {
                using (CTestEnv pcEnv = new CTestEnv(bServer))
                using (CHeard pcList = CHeard.Of(EGameEvent.eGameEvent_ChannelList))
                using (CHeard pcTypes = CHeard.Of(EGameEvent.eGameEvent_ChannelTypeList))
                {
                    if (!bServer)
                    {
                        File.WriteAllText(Path.Combine(pcEnv.DataPath, "ChannelList.json"), pszChannels);
                        File.WriteAllText(Path.Combine(pcEnv.DataPath, "ChannelTypeList.json"), pszTypes);
                    }
                    CGLCtrl_GameLogic pcLogic = pcEnv.StartGameLogic();
                    pcLogic.OnUIAsk_UpdateChannelList();
                    pcList.Next();
                    pcLogic.OnUIAsk_UpdateChannelTypeList();
                    pcTypes.Next();
                    // Both passes must yield channels 1 to 3 and types 1 and 2 with the same
                    // fields, so the saved files carry the complete lists.
                    Assert.Equal(new uint[] { 1, 2, 3 }, pcLogic.ChannelDic.Keys.OrderBy(k => k));
                    Assert.Equal("Animal Park", pcLogic.ChannelDic[1].Name);
                    Assert.Equal(3, pcLogic.ChannelDic[1].Version);
                    Assert.Equal(new uint[] { 1, 2 }, pcLogic.ChannelTypeDic.Keys.OrderBy(k => k));
                    Assert.Equal("Letters", pcLogic.ChannelTypeDic[2].Name);
                    pszChannels = pcEnv.ReadData("ChannelList.json");
                    pszTypes = pcEnv.ReadData("ChannelTypeList.json");
                    // ErrorInfo.txt exists only in the offline pass, where the downloads fail.
                    Assert.Equal(bServer, pcEnv.ReadData("ErrorInfo.txt") == null);
                }
            }
        }

        [Fact]
        public void UserChannels_ListAddEnterDelete()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            using (CHeard pcList = CHeard.Of(EGameEvent.eGameEvent_ChannelList))
            using (CHeard pcAdd = CHeard.Of<uint>(EGameEvent.eGameEvent_AddChannelRet))
            using (CHeard pcDel = CHeard.Of<uint>(EGameEvent.eGameEvent_DelChannelRet))
            {
                // a channel added while a guest, kept on the device
                File.WriteAllText(Path.Combine(pcEnv.DataPath, "UserChannelInfo.json"), "[{\"Id\":0,\"UserId\":0,\"ChannelId\":3,\"EnterNum\":2}]");
                CGLCtrl_GameLogic pcLogic = pcEnv.StartGameLogic();
                LogIn(pcLogic, "13800000000", "123456", 1);
                pcLogic.OnUIAsk_UpdateUserChannelInfoList();
                pcList.Next();
                // After login, the guest channel 3 from the local file is the only one listed for
                // user 1.
                Assert.Equal(new uint[] { 3 }, pcLogic.SelfUserChannelInfoDic.Keys);
                // Later assertions read through this reference, so they rely on the logic updating
                // this same dictionary object rather than replacing it.
                Dictionary<uint, CUserChannelInfo> pcMine = pcLogic.SelfUserChannelInfoDic;

                pcLogic.OnUIAsk_AddChannel(1);
                Assert.Equal(new object[] { 1u }, pcAdd.Next());
                pcLogic.OnUIAsk_AddChannel(2);
                Assert.Equal(new object[] { 2u }, pcAdd.Next());
                // The added channel has been given an Id above 0.
                Assert.True(pcMine[1].Id > 0);

                pcLogic.OnUIAsk_EnterChannel(pcLogic.ChannelDic[2]);
                // EnterNum does not change within the call itself, so the test waits for it to
                // reach 1.
                Assert.True(CTestEnv.RunUntil(() => pcMine[2].EnterNum == 1));

                // Folder 1 with a file in it stands for the channel's local content. Deleting
                // channel 1 removes the folder with its file, and the dictionary entry.
                Directory.CreateDirectory(Path.Combine(pcEnv.DataPath, "1"));
                File.WriteAllText(Path.Combine(pcEnv.DataPath, "1", "lion.png"), "x");
                pcLogic.OnUIAsk_DelChannel(1);
                Assert.Equal(new object[] { 1u }, pcDel.Next());
                Assert.False(Directory.Exists(Path.Combine(pcEnv.DataPath, "1")));
                Assert.False(pcMine.ContainsKey(1));

                // a new session lists again from the server: channel 1 stays deleted
                LogIn(pcLogic, "13800000000", "123456", 1);
                pcLogic.OnUIAsk_UpdateUserChannelInfoList();
                pcList.Next();
                // Channels 2 and 3 come back from the server, and 1 does not.
                Assert.Equal(new uint[] { 2, 3 }, pcLogic.SelfUserChannelInfoDic.Keys.OrderBy(k => k));
            }
        }

        [Fact]
        public void UserChannels_GuestKeptInLocalFileOnly()
        {
            // Without a server, every change goes to UserChannelInfo.json only.
            using (CTestEnv pcEnv = new CTestEnv(false))
            using (CHeard pcAdd = CHeard.Of<uint>(EGameEvent.eGameEvent_AddChannelRet))
            using (CHeard pcDel = CHeard.Of<uint>(EGameEvent.eGameEvent_DelChannelRet))
            {
                string pszFile = Path.Combine(pcEnv.DataPath, "UserChannelInfo.json");
                // Reads the saved list back. A file that parses to null counts as an empty list.
                Func<List<CUserChannelInfo>> pcSaved = () => JsonMapper.ToObject<List<CUserChannelInfo>>(File.ReadAllText(pszFile)) ?? new List<CUserChannelInfo>();
                File.WriteAllText(pszFile, "[{\"Id\":0,\"UserId\":0,\"ChannelId\":3,\"EnterNum\":2}]");
                CGLCtrl_GameLogic pcLogic = pcEnv.StartGameLogic();
                // Without a login the current user id is 0.
                Assert.Equal(0, pcLogic.CurUser.ID);
                pcLogic.OnUIAsk_UpdateUserChannelInfoList();
                // Offline, one frame is enough for the list to be in place.
                CEngineHost.Step(1f / 30);
                Assert.Equal(new uint[] { 3 }, pcLogic.SelfUserChannelInfoDic.Keys);

                pcLogic.OnUIAsk_AddChannel(1);
                Assert.Equal(new object[] { 1u }, pcAdd.Next());
                // Entering channel 1 is saved to the file within one frame, with EnterNum 1.
                pcLogic.OnUIAsk_EnterChannel(new CChannelInfo { Id = 1 });
                CEngineHost.Step(1f / 30);
                Assert.Equal(1u, pcSaved().Single(c => c.ChannelId == 1).EnterNum);

                Directory.CreateDirectory(Path.Combine(pcEnv.DataPath, "1"));
                pcLogic.OnUIAsk_DelChannel(1);
                Assert.Equal(new object[] { 1u }, pcDel.Next());
                Assert.False(Directory.Exists(Path.Combine(pcEnv.DataPath, "1")));
                // Only channel 3 is left in the file after deleting channel 1.
                Assert.Equal(new uint[] { 3 }, pcSaved().Select(c => c.ChannelId));

                // deleting the last channel must empty the file too, or the next list brings it back
                pcLogic.OnUIAsk_DelChannel(3);
                Assert.Equal(new object[] { 3u }, pcDel.Next());
                pcLogic.OnUIAsk_UpdateUserChannelInfoList();
                CEngineHost.Step(1f / 30);
                // The list comes back empty, so channel 3 really was removed from the file.
                Assert.Empty(pcLogic.SelfUserChannelInfoDic);
            }
        }

        [Fact]
        public void DownloadChannel_AtMostTenAtOnceThenVersionAndTargetsSaved()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            using (CHeard pcList = CHeard.Of(EGameEvent.eGameEvent_ChannelList))
            using (CHeard pcStart = CHeard.Of<uint, int>(EGameEvent.eGameEvent_UploadTargetStart))
            using (CHeard pcOne = CHeard.Of<uint>(EGameEvent.eGameEvent_UploadTargetOne))
            {
                // Folder 1 gets a stray old.assetbundle and the channel picture channel1.png.
                // After the download the first must be gone and the second kept.
                string pszDir = Path.Combine(pcEnv.DataPath, "1");
                Directory.CreateDirectory(pszDir);
                File.WriteAllText(Path.Combine(pszDir, "old.assetbundle"), "stray");
                File.WriteAllText(Path.Combine(pszDir, "channel1.png"), "the channel's picture");
                CGLCtrl_GameLogic pcLogic = pcEnv.StartGameLogic();
                pcLogic.OnUIAsk_UpdateChannelList();
                pcList.Next();

                // offline nothing starts; back online at most 10 run at once
                Application.internetReachability = NetworkReachability.NotReachable;
                // Even offline, both channels announce their counts: 9 for channel 1 and 5 for
                // channel 2, 14 in all. The order is not fixed, hence the sort.
                pcLogic.OnUIAsk_UpdateChannelTargetInfoData(1);
                pcLogic.OnUIAsk_UpdateChannelTargetInfoData(2);
                pcStart.Next();
                pcStart.Next();
                Assert.Equal(new[] { "1:9", "2:5" }, pcStart.Args.Select(a => a[0] + ":" + a[1]).OrderBy(s => s));
                CEngineHost.Run(0.5f);
                // After half a second offline, all 14 downloads are still queued.
                Assert.Equal(14, pcLogic.DownloadQueue.Count);
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

                int n32MaxRunning = 0;
                // Estimates downloads in flight as 14 minus those still queued minus those
                // finished (the UploadTargetOne broadcasts), and keeps the largest value seen. It
                // reports done once all 14 have finished and DownladTargetNumberDic is empty.
                Func<bool> pcMeasure = () =>
                {
                    n32MaxRunning = Math.Max(n32MaxRunning, 14 - pcLogic.DownloadQueue.Count - pcOne.Args.Count);
                    return pcOne.Args.Count == 14 && pcLogic.DownladTargetNumberDic.Count == 0;
                };
                // Fifteen single frames sample the ramp-up before waiting for the rest.
                for (int i = 0; i < 15; i++)
                {
                    CEngineHost.Step(1f / 30);
                    pcMeasure();
                }
                Assert.True(CTestEnv.RunUntil(pcMeasure));
                // one more starts each frame, never more than 10 at once (how many run also depends on how fast answers come)
                Assert.InRange(n32MaxRunning, 2, 10);
                // Nine of the fourteen completions belong to channel 1, matching its announced
                // count.
                Assert.Equal(9, pcOne.Args.Count(a => (uint)a[0] == 1));

                // The local version for channel 1 is 3, the Version that ChannelDic gave it, with
                // targets 101 to 104 in order.
                CLocalChannelVersionInfo pcVer = pcLogic.GetLocalChannelVersion(1);
                Assert.Equal(3u, pcVer.CurVersion);
                Assert.Equal(new uint[] { 101, 102, 103, 104 }, pcVer.TarVerList.Select(t => t.TarId));
                // targetInfo.json under folder 1 lists the same four targets.
                List<CTargetInfo> pcTargets = JsonMapper.ToObject<List<CTargetInfo>>(pcEnv.ReadData("1/targetInfo.json"));
                Assert.Equal(new uint[] { 101, 102, 103, 104 }, pcTargets.Select(t => t.Id));
                // The stray bundle is gone, channel1.png is kept, and the downloaded lion2.png is
                // present.
                Assert.False(File.Exists(Path.Combine(pszDir, "old.assetbundle")));
                Assert.True(File.Exists(Path.Combine(pszDir, "channel1.png")));
                Assert.True(File.Exists(Path.Combine(pszDir, "lion2.png")));

                // Entering from the local files fills CurChannelInfo with the four targets and
                // switches the game state to AR.
                pcLogic.EnterByLocalTargetInfo(1);
                Assert.Equal(1u, pcLogic.CurChannelInfo.Id);
                Assert.Equal(new uint[] { 101, 102, 103, 104 }, pcLogic.CurChannelInfo.TargetDic.Keys.OrderBy(k => k));
                Assert.Equal(EGameState.eGameState_AR, pcLogic.CurGameState);
            }
        }

        // an update to a channel with fewer targets than before: the old, longer ver.json must be replaced, not overwritten in place
        [Fact]
        public void DownloadChannel_ReplacesLongerOldVersionFile()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            using (CHeard pcList = CHeard.Of(EGameEvent.eGameEvent_ChannelList))
            {
                // Seeds channel 3 with a version-1 ver.json listing six targets, 301 to 306, which
                // is more than the update writes.
                string pszDir = Path.Combine(pcEnv.DataPath, "3");
                Directory.CreateDirectory(pszDir);
                string pszOld = string.Join(",", Enumerable.Range(1, 6).Select(i =>
                    "{\"TarId\":" + (300 + i) + ",\"PicName1\":\"old" + i + ".png\",\"PicName2\":\"\",\"AssetName\":\"old" + i + ".assetbundle\"}"));
                File.WriteAllText(Path.Combine(pszDir, "ver.json"), "{\"ChannelId\":3,\"CurVersion\":1,\"TarVerList\":[" + pszOld + "]}");
                CGLCtrl_GameLogic pcLogic = pcEnv.StartGameLogic();
                pcLogic.OnUIAsk_UpdateChannelList();
                pcList.Next();
                pcLogic.OnUIAsk_UpdateChannelTargetInfoData(3);
                // The download counts as finished once targetInfo.json appears.
                Assert.True(CTestEnv.RunUntil(() => pcEnv.ReadData("3/targetInfo.json") != null));

                CLocalChannelVersionInfo pcVer = pcLogic.GetLocalChannelVersion(3);
                // The file now holds version 2 with only target 301. Leftover text from the
                // six-entry file would break this read.
                Assert.Equal(2u, pcVer.CurVersion);
                Assert.Equal(new uint[] { 301 }, pcVer.TarVerList.Select(t => t.TarId));
            }
        }

        [Fact]
        public void Messages_ListedPerUserAndSubmitted()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            using (CHeard pcShown = CHeard.Of(EGameEvent.eGameEvent_ShowLeaveMessagePanel))
            using (CHeard pcSubmitted = CHeard.Of(EGameEvent.eGameEvent_SubmitMessageRet))
            using (CHeard pcRegister = CHeard.Of<int>(EGameEvent.eGameEvent_RegisterRet))
            {
                CGLCtrl_GameLogic pcLogic = pcEnv.StartGameLogic();
                LogIn(pcLogic, "13800000000", "123456", 1);
                // The content carries quotes, a backslash and a newline, to exercise the request
                // encoding.
                pcLogic.OnUIAsk_SubmitMessage(new CMessage { Tital = "Hello", Content = "The \"lion\" does not move\\\nat all", Department = "Support" });
                pcSubmitted.Next();
                // After submitting, MessageDic holds just this message, with user id 1.
                Assert.Equal("Hello", pcLogic.MessageDic.Values.Single().Tital);
                Assert.Equal(1u, pcLogic.MessageDic.Values.Single().UserId);

                // another user sees none of them, the writer sees it again
                pcLogic.OnUIAsk_Register(new CUser(0, "13900000002", "abc123"));
                Assert.Equal(new object[] { 2 }, pcRegister.Next());
                // Registration logs the new user in. The wait covers the LoginRet that comes after
                // RegisterRet.
                Assert.True(CTestEnv.RunUntil(() => pcLogic.CurUser.ID == 2));
                pcLogic.OnUIAsk_ShowLeaveMessagePanel();
                pcShown.Next();
                Assert.Empty(pcLogic.MessageDic);
                LogIn(pcLogic, "13800000000", "123456", 1);
                pcLogic.OnUIAsk_ShowLeaveMessagePanel();
                pcShown.Next();
                // The content comes back from the server unchanged, escapes included.
                Assert.Equal("The \"lion\" does not move\\\nat all", pcLogic.MessageDic.Values.Single().Content);
            }
        }

        [Fact]
        public void Session_PingKeepsLiveSessionReportsLostOneAndReconnectsOnFailure()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            using (CHeard pcOutline = CHeard.Of(EGameEvent.eGameEvent_Outline))
            {
                CGLCtrl_GameLogic pcLogic = pcEnv.StartGameLogic();
                LogIn(pcLogic, "13800000000", "123456", 1);
                // Over 65 s with a live session, no Outline is broadcast and nothing is written to
                // ErrorInfo.txt.
                CEngineHost.Run(65);
                Assert.Empty(pcOutline.Args);
                Assert.Null(pcEnv.ReadData("ErrorInfo.txt"));

                // The server drops every session, and within 70 s the logic notices and broadcasts
                // Outline.
                pcEnv.Server.ForgetSessions();
                pcOutline.Next(70);

                LogIn(pcLogic, "13800000000", "123456", 1);
                // With the server stopped, ErrorInfo.txt records ServerPing and then Reconnection
                // within 70 s. Outline is not broadcast again: its single entry is the earlier
                // one.
                pcEnv.Server.Stop();
                Assert.True(CTestEnv.RunUntil(() => (pcEnv.ReadData("ErrorInfo.txt") ?? "").Contains("Reconnection"), 70));
                Assert.Contains("ServerPing", pcEnv.ReadData("ErrorInfo.txt"));
                Assert.Single(pcOutline.Args);
            }
        }

        [Fact]
        public void ProductCode_RefusedAndAskedOnlyForThreePartText()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            using (CHeard pcRet = CHeard.Of<int>(EGameEvent.eGameEvent_ActiveChannelRet))
            {
                CGLCtrl_GameLogic pcLogic = pcEnv.StartGameLogic();
                // A three-part bar code activates a channel, and ActiveChannelRet answers 1.
                pcLogic.OnUIAsk_ActiveBarCode("1_2017_0042");
                Assert.Equal(new object[] { 1 }, pcRet.Next());

                // Recognised text with two parts, four parts or no underscores sends nothing, so
                // after 2 s there is still only the first answer.
                pcLogic.OnEasyARAsk_GotText("1_2017");
                pcLogic.OnEasyARAsk_GotText("1_2017_0042_9");
                pcLogic.OnEasyARAsk_GotText("lion");
                CEngineHost.Run(2);
                Assert.Single(pcRet.Args);
                // Recognised three-part text asks the server the same way the bar code did.
                pcLogic.OnEasyARAsk_GotText("2_2017_0043");
                Assert.Equal(new object[] { 1 }, pcRet.Next());
            }
        }

        [Fact]
        public void Settings_PasswordProtectTimeAndConfFile()
        {
            // UserConf.xml for the restart passes: sound on and last login type 0.
            const string USER_CONF = "<Conf><IsPlaySound>True</IsPlaySound><LastLoginType>0</LastLoginType></Conf>";
            string pszConf;
            using (CTestEnv pcEnv = new CTestEnv())
            using (CHeard pcVerify = CHeard.Of<bool>(EGameEvent.eGameEvent_VerifySetPWD))
            using (CHeard pcProtect = CHeard.Of(EGameEvent.eGameEvent_EnterProtect))
            {
                CGLCtrl_GameLogic pcLogic = pcEnv.StartGameLogic();
                // With ProtectTime 1, EnterProtect comes after 50 s and within a further 15 s.
                pcLogic.ProtectTime = 1;
                // A five-digit entry is ignored. The first four-digit entry sets HighPWD without a
                // broadcast, and later entries are checked against it: true for 1234, false for
                // 4321.
                pcLogic.OnUIAsk_VerifySetPWD("12345");
                pcLogic.OnUIAsk_VerifySetPWD("1234");
                Assert.Empty(pcVerify.Args);
                Assert.Equal("1234", pcLogic.HighPWD);
                pcLogic.OnUIAsk_VerifySetPWD("1234");
                Assert.Equal(new object[] { true }, pcVerify.Next());
                pcLogic.OnUIAsk_VerifySetPWD("4321");
                Assert.Equal(new object[] { false }, pcVerify.Next());

                CEngineHost.Run(50);
                Assert.Empty(pcProtect.Args);
                pcProtect.Next(15);
                // Conf.xml as saved once protection began, used as the starting file for both
                // restart passes.
                pszConf = pcEnv.ReadData("Conf.xml");
            }
            // read back at the next start: the same day goes on protected, another day starts the timer again
            string pszOtherDay = System.Text.RegularExpressions.Regex.Replace(pszConf, "<LastData>\\d+</LastData>", "<LastData>19990101</LastData>");
            foreach (string pszStartConf in new[] { pszConf, pszOtherDay })
            {
                using (CTestEnv pcEnv = new CTestEnv())
                using (CHeard pcVerify = CHeard.Of<bool>(EGameEvent.eGameEvent_VerifySetPWD))
                using (CHeard pcProtect = CHeard.Of(EGameEvent.eGameEvent_EnterProtect))
                {
                    File.WriteAllText(Path.Combine(pcEnv.DataPath, "Conf.xml"), pszStartConf);
                    File.WriteAllText(Path.Combine(pcEnv.DataPath, "UserConf.xml"), USER_CONF);
                    CGLCtrl_GameLogic pcLogic = pcEnv.StartGameLogic();
                    // ProtectTime is read back from Conf.xml at start, and 1234 still verifies.
                    Assert.Equal(1, pcLogic.ProtectTime);
                    pcLogic.OnUIAsk_VerifySetPWD("1234");
                    Assert.Equal(new object[] { true }, pcVerify.Next());
                    CEngineHost.Run(1);
                    // Within 1 s, EnterProtect comes only for the same-day file. The other-day
                    // file restarts the timer, and EnterProtect then arrives within 65 s.
                    Assert.Equal(pszStartConf == pszConf, pcProtect.Args.Count > 0);
                    pcProtect.Next(65);
                }
            }
        }
    }
}
