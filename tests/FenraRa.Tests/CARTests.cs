// The AR level through the player: entering a channel, seeing its pictures, the controls on the model,
// the eye protection, the forgotten session and leaving.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EasyAR;
using OBVOLIX.FenraRa.GameData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace FenraRa.Tests
{
    /// <summary>
    /// Every test makes its own CTestEnv in a using block and calls EnterAR first. The tests then
    /// drive the game through CPlayer text commands and GameLogic's OnUIAsk_ methods.
    /// </summary>
    public class CARTests
    {
        //boots the player, logs in, downloads channel 1 through GameLogic and enters its AR level
        static CGLCtrl_GameLogic EnterAR(CTestEnv pcEnv)
        {
            // CPlayer is static, so this is set again on each entry rather than trusting what an
            // earlier test left behind.
            CPlayer.RealTime = false;
            CPlayer.Boot();
            Assert.True(CTestEnv.RunUntil(() => Application.loadedLevelName == "Login"));
            CPlayer.Command("type LSUIRoot/LoginPanel/Phone 13800000000");
            CPlayer.Command("type LSUIRoot/LoginPanel/Password 123456");
            CPlayer.Command("click LSUIRoot/LoginPanel/Login");
            Assert.True(CTestEnv.RunUntil(() => Application.loadedLevelName == "Main"));
            CGLCtrl_GameLogic pcLogic = CGLCtrl_GameLogic.Instance;
            // Adding the channel and asking for its target info starts the downloads. The wait
            // below ends only when targetInfo.json is on disk, DownladTargetNumberDic has no
            // pending targets left and channel 1 is in ChannelDic, so EnterChannel receives a
            // complete channel.
            pcLogic.OnUIAsk_AddChannel(1);
            pcLogic.OnUIAsk_UpdateChannelTargetInfoData(1);
            Assert.True(CTestEnv.RunUntil(() => File.Exists(Path.Combine(pcEnv.DataPath, "1", "targetInfo.json"))
                && pcLogic.DownladTargetNumberDic.Count == 0 && pcLogic.ChannelDic.ContainsKey(1)));
            pcLogic.OnUIAsk_EnterChannel(pcLogic.ChannelDic[1]);
            // The wait also requires ASUIRoot, because Ui() looks everything up under that root
            // and throws if it is missing.
            Assert.True(CTestEnv.RunUntil(() => Application.loadedLevelName == "AR" && null != GameObject.Find("ASUIRoot")));
            // Gives the newly loaded AR scene 0.2 s of engine time before a test acts on it.
            CEngineHost.Run(0.2f);
            return pcLogic;
        }

        static GameObject Ui(string pszPath)
        {
            // The tests use this to read ProtectPanel and OutlinePanel while those panels are
            // still hidden.
            return GameObject.Find("ASUIRoot").transform.Find(pszPath).gameObject;
        }

        static EasyImageTargetBehaviour Target(string pszPicture)
        {
            // The "/1/" prefix ties the match to channel 1's folder and to the whole file name.
            // Single throws unless exactly one target matches.
            return UnityEngine.Object.FindObjectsOfType<EasyImageTargetBehaviour>().Single(t => t.RecognitionPictureName.EndsWith("/1/" + pszPicture));
        }

        //the camera sees the picture; returns the target's model once it is shown
        static Transform See(CTestEnv pcEnv, string pszPicture, string pszModel)
        {
            // The reply must begin with "the camera sees". After that the model has to be waited
            // for, because it is shown only once its bundle is set up.
            Assert.StartsWith("the camera sees", CPlayer.Command("see " + pcEnv.DataPath + "/1/" + pszPicture));
            Transform pcTarget = Target(pszPicture).transform;
            // The null check comes first because the model child does not exist under the target
            // until it is loaded.
            Assert.True(CTestEnv.RunUntil(() => null != pcTarget.Find(pszModel) && pcTarget.Find(pszModel).gameObject.activeSelf));
            return pcTarget.Find(pszModel);
        }

        static void AssertRotation(Quaternion qExpected, Transform pcTransform)
        {
            // Allows half a degree of difference in local rotation. The failure message carries
            // the actual Euler angles.
            Assert.True(Quaternion.Angle(qExpected, pcTransform.localRotation) < 0.5f, "rotation " + pcTransform.localRotation.eulerAngles);
        }

        [Fact]
        public void Entering_MakesOneLoadedImageTargetPerRecognitionPicture()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            {
                EnterAR(pcEnv);
                EasyImageTargetBehaviour[] apcTargets = UnityEngine.Object.FindObjectsOfType<EasyImageTargetBehaviour>();
                string pszDir = pcEnv.DataPath + "/1/";
                // Five pictures give five targets, and every target is loaded by the single
                // ImageTracker. lion.png and lion2.png both name target Lion, and lion2.png
                // reports id 101.
                Assert.Equal(new[] { "elephant.png", "giraffe.png", "lion.png", "lion2.png", "panda.png" },
                    apcTargets.Select(t => t.RecognitionPictureName.Replace(pszDir, "")).OrderBy(s => s));
                Assert.Equal(new[] { "Lion", "Lion" }, new[] { Target("lion.png").TargetName, Target("lion2.png").TargetName });
                Assert.Equal(101u, Target("lion2.png").TargetInfo.Id);
                ImageTrackerBaseBehaviour pcTracker = GameObject.Find("EasyAR/ImageTracker").GetComponent<EasyImageTrackerBehaviour>();
                Assert.All(apcTargets, t => Assert.Equal(new[] { pcTracker }, t.Loaders));
            }
        }

        [Fact]
        public void Seeing_ShowsTheModelFromTheBundleAndAFourthBundleDropsTheFirst()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            {
                CGLCtrl_GameLogic pcLogic = EnterAR(pcEnv);
                List<string> pcFound = new List<string>();
                AssetBundle pcLionBundle = null;
                Callback<uint, AssetBundle, Transform> pcOnFound = (id, pcBundle, pcModel) =>
                {
                    // Id 101 is the lion's target. Its bundle is kept so the test can check later
                    // that it was unloaded.
                    if (101 == id) pcLionBundle = pcBundle;
                    // Records the UI at the moment the event fires. The expected record shows the
                    // loading text still on and the identify box off while the lion is being
                    // found.
                    pcFound.Add(id + " " + pcModel.name + " " + (null != pcBundle) + " loading " + Ui("StudyPanel/LoadingText").activeSelf
                        + " box " + Ui("StudyPanel/IdentifyBox").activeSelf);
                };
                // CGameEvent is static, so the listener would outlive this test. The finally block
                // removes it even when an assert fails.
                CGameEvent.AddListener(EGameEvent.eGameEvent_TargetFound, pcOnFound);
                try
                {
                    Transform pcLion = See(pcEnv, "lion.png", "Lion");
                    Assert.Equal(new[] { "101 Lion True loading True box False" }, pcFound);
                    // The bundle passed to the event is the one GameLogic keeps under id 101.
                    Assert.Same(pcLionBundle, pcLogic.TargetIdAssetbundleDic[101]);
                    Assert.NotNull(pcLion.Find("Model_0").GetComponent<Animation>());
                    Assert.Same(Target("lion.png").gameObject, pcLogic.CurTarget);
                    Assert.False(Ui("StudyPanel/LoadingText").activeSelf);
                    Assert.False(Ui("StudyPanel/IdentifyBox").activeSelf);

                    Transform pcElephant = See(pcEnv, "elephant.png", "Elephant");
                    // Seeing another target hides the previous model.
                    Assert.False(pcLion.gameObject.activeSelf);
                    Assert.Same(Target("elephant.png").gameObject, pcLogic.CurTarget);
                    See(pcEnv, "giraffe.png", "Giraffe");
                    Assert.False(pcElephant.gameObject.activeSelf);
                    See(pcEnv, "panda.png", "Panda");
                    // Lets deferred destruction and unloading take place before the checks run.
                    CEngineHost.Run(0.1f);
                    // Four targets were seen: lion 101, elephant, giraffe and panda. Only 102 to
                    // 104 remain, so the oldest bundle was dropped.
                    Assert.Equal(new uint[] { 102, 103, 104 }, pcLogic.TargetIdAssetbundleDic.Keys.OrderBy(k => k));
                    // Unity's overloaded == reports a destroyed object as null. The elephant,
                    // which is hidden but not dropped, still compares non-null.
                    Assert.True(null == pcLion, "the lion's model is destroyed");
                    Assert.True(null == pcLionBundle, "the lion's bundle is unloaded");
                    Assert.True(null != pcElephant);
                }
                finally
                {
                    CGameEvent.RemoveListener(EGameEvent.eGameEvent_TargetFound, pcOnFound);
                }
            }
        }

        [Fact]
        public void SecondPicture_ShowsTheSameTargetsModelFromTheKeptBundle()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            {
                CGLCtrl_GameLogic pcLogic = EnterAR(pcEnv);
                Transform pcLion = See(pcEnv, "lion.png", "Lion");
                AssetBundle pcBundle = pcLogic.TargetIdAssetbundleDic[101];
                // lion2.png is a second picture of target Lion (id 101), so the model comes from
                // the bundle already kept rather than a new load. The first picture's model is
                // hidden.
                See(pcEnv, "lion2.png", "Lion");
                Assert.False(pcLion.gameObject.activeSelf);
                Assert.Same(pcBundle, pcLogic.TargetIdAssetbundleDic[101]);
                Assert.Same(Target("lion2.png").gameObject, pcLogic.CurTarget);
            }
        }

        [Fact]
        public void LosingThePicture_KeepsTheModelBeforeTheCameraAndFindingItAgainResetsIt()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            {
                CGLCtrl_GameLogic pcLogic = EnterAR(pcEnv);
                Transform pcLion = See(pcEnv, "lion.png", "Lion");
                // Zooming first makes it possible to see, once the picture is found again, that
                // the scale is put back to one.
                pcLogic.OnUIAsk_ZoomTarget();
                // "see" with no picture makes the camera lose the lion.
                CPlayer.Command("see");
                Transform pcCube = Camera.main.transform.Find("Cube");
                Assert.True(CTestEnv.RunUntil(() => pcLion.parent == pcCube));
                Assert.True(pcLion.gameObject.activeSelf);
                // The lost model hangs in front of the camera: its Cube sits 1.5 units ahead, and
                // the model sits at the Cube's origin with no rotation.
                Assert.Equal(new Vector3(0, 0, 1.5f), pcCube.localPosition);
                Assert.Equal(Vector3.zero, pcLion.localPosition);
                AssertRotation(Quaternion.identity, pcLion);

                See(pcEnv, "lion.png", "Lion");
                // Finding the picture moves the model back under its target and restores both the
                // scale and the resting rotation.
                Assert.Same(Target("lion.png").transform, pcLion.parent);
                Assert.Equal(Vector3.one, pcLion.localScale);
                AssertRotation(Quaternion.Euler(270, 0, 180), pcLion);
            }
        }

        [Fact]
        public void Size_ZoomShrinkSetAndPinchStayWithinHalfToFiveTimes()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            {
                CGLCtrl_GameLogic pcLogic = EnterAR(pcEnv);
                Transform pcLion = See(pcEnv, "lion.png", "Lion");
                pcLogic.OnUIAsk_ZoomTarget();
                // Each zoom or shrink step changes the scale by 0.1, so 1 becomes 1.1 and then 1
                // again.
                Assert.Equal(1.1f, pcLion.localScale.x, 4);
                pcLogic.OnUIAsk_ShrinkTarget();
                Assert.Equal(1f, pcLion.localScale.x, 4);
                //offsets of 150, 225, 300, 300 pixels from the first gap, each adding offset / 10000
                CPlayer.Command("pinch 300");
                // 1 + (150 + 225 + 300 + 300) / 10000 = 1 + 0.0975.
                Assert.Equal(1.0975f, pcLion.localScale.x, 4);
                pcLogic.OnUIAsk_SetModelSize(10);
                // SetModelSize clamps to the range, so 10 gives the top of 5 and -10 gives the
                // bottom of 0.5. Shrinking at 0.5 then changes nothing.
                Assert.Equal(5f, pcLion.localScale.x, 4);
                pcLogic.OnUIAsk_SetModelSize(-10);
                Assert.Equal(0.5f, pcLion.localScale.x, 4);
                pcLogic.OnUIAsk_ShrinkTarget();
                Assert.Equal(0.5f, pcLion.localScale.x, 4);
                pcLogic.OnUIAsk_SetModelSize(0.5f);
                //zooming stops at the cap (one float step past 5: the check is made before adding 0.1)
                for (int i = 0; i < 60; i++) pcLogic.OnUIAsk_ZoomTarget();
                // From 0.5, forty-five steps of 0.1 would reach 5, so sixty steps are sure to hit
                // the cap. The range of 4.9 to 5.2 allows for float drift.
                float fTop = pcLion.localScale.x;
                pcLogic.OnUIAsk_ZoomTarget();
                Assert.Equal(fTop, pcLion.localScale.x);
                Assert.InRange(fTop, 4.9f, 5.2f);
            }
        }

        [Fact]
        public void Turning_RotateDragAndChangeView()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            {
                CGLCtrl_GameLogic pcLogic = EnterAR(pcEnv);
                Transform pcLion = See(pcEnv, "lion.png", "Lion");
                Transform pcViewBtn = Ui("StudyPanel/ChangeViewBtn").transform;
                AssertRotation(Quaternion.Euler(270, 0, 180), pcLion);
                CPlayer.Command("click ASUIRoot/StudyPanel/ChangeViewBtn");
                // Each ChangeView click swaps the model between two fixed rotations and turns the
                // button a quarter turn about z, then back.
                AssertRotation(Quaternion.Euler(180, 0, 180), pcLion);
                AssertRotation(Quaternion.Euler(0, 0, 90), pcViewBtn);
                CPlayer.Command("click ASUIRoot/StudyPanel/ChangeViewBtn");
                AssertRotation(Quaternion.Euler(270, 0, 180), pcLion);
                AssertRotation(Quaternion.identity, pcViewBtn);

                //five drag steps of 60 pixels to the right, each turning the model by -60 degrees about its own y
                CPlayer.Command("drag 300 900 600 900");
                // Multiplying on the right applies the turn about the model's own y axis, after
                // its resting rotation.
                AssertRotation(Quaternion.Euler(270, 0, 180) * Quaternion.Euler(0, -300, 0), pcLion);
                pcLogic.OnUIAsk_RotateModel(30);
                // RotateModel sets the rotation outright, replacing the resting rotation rather
                // than adding to it.
                AssertRotation(Quaternion.Euler(0, 30, 0), pcLion);
            }
        }

        [Fact]
        public void Slider_MovesTheRealityPlaneAndHoldsTurningUntilTheFingerIsUp()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            {
                CGLCtrl_GameLogic pcLogic = EnterAR(pcEnv);
                Transform pcLion = See(pcEnv, "lion.png", "Lion");
                CPlayer.Command("slide ASUIRoot/StudyPanel/Slider/Slider 0.4");
                // 495 − 245 × 0.4 = 397, so slider values from 0 to 1 move the plane from 495 down
                // to 250.
                Assert.Equal(new Vector3(0, 0, 495 - 245 * 0.4f), Camera.main.transform.Find("RealityPlane").localPosition);
                pcLogic.OnUIAsk_RotateModel(30);
                CPlayer.Command("drag 300 900 600 900");
                // Neither the first RotateModel call nor the drag turned the model while the slide
                // held turning. The next call below does apply, because the drag has lifted the
                // finger.
                AssertRotation(Quaternion.Euler(270, 0, 180), pcLion);
                pcLogic.OnUIAsk_RotateModel(30);
                AssertRotation(Quaternion.Euler(0, 30, 0), pcLion);
            }
        }

        [Fact]
        public void Buttons_VoiceInOrderAndReset()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            {
                CGLCtrl_GameLogic pcLogic = EnterAR(pcEnv);
                Transform pcLion = See(pcEnv, "lion.png", "Lion");
                Transform pcMusic = pcLion.Find("Music");
                // Joins the names of whichever of the three voice objects are active, so exactly
                // one name is expected each time.
                Func<string> pcActive = () => string.Join(",", new[] { "Init", "Button_0/A", "Button_0/B" }.Where(p => pcMusic.Find(p).gameObject.activeSelf));
                Assert.Equal("Init", pcActive());
                // After Init, clicks alternate A, B, A, and the object shown each time has its
                // AudioSource enabled.
                foreach (string pszExpected in new[] { "Button_0/A", "Button_0/B", "Button_0/A" })
                {
                    CPlayer.Command("click ASUIRoot/StudyPanel/PlayVoiceBtn");
                    Assert.Equal(pszExpected, pcActive());
                    Assert.True(pcMusic.Find(pszExpected).GetComponent<AudioSource>().enabled);
                }

                // Reset returns the panel to its waiting state: the model is hidden, the identify
                // box is shown, the loading text is off and no target is current.
                Assert.Equal("clicked ASUIRoot/StudyPanel/Reset", CPlayer.Command("click ASUIRoot/StudyPanel/Reset"));
                Assert.False(pcLion.gameObject.activeSelf);
                Assert.True(Ui("StudyPanel/IdentifyBox").activeSelf);
                Assert.False(Ui("StudyPanel/LoadingText").activeSelf);
                Assert.True(null == pcLogic.CurTarget);
            }
        }

        [Fact]
        public void Camera_ChangeCameraPhotoAndScroll()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            {
                CGLCtrl_GameLogic pcLogic = EnterAR(pcEnv);
                See(pcEnv, "lion.png", "Lion");
                // Each click toggles between the front and back camera.
                CPlayer.Command("click ASUIRoot/StudyPanel/ChangeCamera");
                Assert.Equal(CameraDeviceType.Front, CameraDevice.Type);
                CPlayer.Command("click ASUIRoot/StudyPanel/ChangeCamera");
                Assert.Equal(CameraDeviceType.Back, CameraDevice.Type);

                CPlayer.Command("click ASUIRoot/StudyPanel/TakePhoto");
                GameObject pcPhoto = Ui("StudyPanel/Photo");
                Assert.True(CTestEnv.RunUntil(() => pcPhoto.activeSelf));
                string pszFile = Path.Combine(pcEnv.DataPath, "sharepic", pcLogic.PhotoName);
                // The photo name is OLY followed by 14 digits and .png. The check on the file's
                // first four bytes shows it is written as a PNG in sharepic.
                Assert.Matches("^OLY[0-9]{14}\\.png$", pcLogic.PhotoName);
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(pszFile).Take(4));
                Assert.NotNull(pcPhoto.GetComponent<RawImage>().texture);
                Assert.Equal(Vector3.zero, Ui("StudyPanel").transform.localPosition);

                // Each reply ends with the field of view after the scroll, so the three calls
                // check it going up to 90 and down to 15.
                Assert.EndsWith("field of view 70", CPlayer.Command("scroll 1"));
                Assert.EndsWith("field of view 90", CPlayer.Command("scroll 5"));
                Assert.EndsWith("field of view 15", CPlayer.Command("scroll -10"));
            }
        }

        //the protect time is Conf.xml's, whether or not there is a UserConf.xml
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Protect_ShowsOnceTheMinutesArePlayedAndLoopsAfter1point7Seconds(bool bUserConf)
        {
            using (CTestEnv pcEnv = new CTestEnv())
            {
                // Joins year, month and day with no separators or padding, so LastData names the
                // current day.
                string pszToday = string.Empty + DateTime.Now.Year + DateTime.Now.Month + DateTime.Now.Day;
                // ProtectTime is 1 minute, so the panel should appear once 60 s of engine time
                // have passed. The wait allows up to 70.
                File.WriteAllText(Path.Combine(pcEnv.DataPath, "Conf.xml"), "<?xml version=\"1.0\"?><Conf><ProtectTime>1</ProtectTime><LastData>"
                    + pszToday + "</LastData><ProtectTimer>0</ProtectTimer><HighPWD></HighPWD></Conf>");
                // The empty UserConf.xml in one case checks that it does not override Conf.xml's
                // protect time.
                if (bUserConf) File.WriteAllText(Path.Combine(pcEnv.DataPath, "UserConf.xml"), "<?xml version=\"1.0\"?><Conf></Conf>");
                EnterAR(pcEnv);
                GameObject pcProtect = Ui("ProtectPanel");
                Assert.False(pcProtect.activeSelf);
                Assert.True(CTestEnv.RunUntil(() => pcProtect.activeSelf, 70));
                Assert.True(Time.time >= 60, "shown at " + Time.time);
                Assert.True(pcProtect.transform.Find("EnterAnimation").gameObject.activeSelf);
                Assert.False(pcProtect.transform.Find("LopAnimation").gameObject.activeSelf);
                // The enter animation is still on at 1.5 s and has given way to the loop by 1.8 s,
                // which brackets the 1.7 s switch.
                CEngineHost.Run(1.5f);
                Assert.True(pcProtect.transform.Find("EnterAnimation").gameObject.activeSelf);
                CEngineHost.Run(0.3f);
                Assert.False(pcProtect.transform.Find("EnterAnimation").gameObject.activeSelf);
                Assert.True(pcProtect.transform.Find("LopAnimation").gameObject.activeSelf);
            }
        }

        [Fact]
        public void ForgottenSession_ShowsTheOutlinePanelAndYesGoesToLogin()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            {
                CGLCtrl_GameLogic pcLogic = EnterAR(pcEnv);
                // The server drops the login made in EnterAR, and the next check the game makes
                // finds the session gone.
                pcEnv.Server.ForgetSessions();
                GameObject pcOutline = Ui("OutlinePanel");
                Assert.True(CTestEnv.RunUntil(() => pcOutline.activeSelf, 70));
                // The outline panel shows over the AR level without leaving it.
                Assert.Equal("AR", Application.loadedLevelName);
                CPlayer.Command("click ASUIRoot/OutlinePanel/Image/Yes");
                // Clicking Yes sets the Login state at once, and the level then follows.
                Assert.Equal(EGameState.eGameState_Login, pcLogic.CurGameState);
                Assert.True(CTestEnv.RunUntil(() => Application.loadedLevelName == "Login"));
            }
        }

        [Fact]
        public void BackToMainScene_UnloadsTheBundlesAndLoadsMain()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            {
                CGLCtrl_GameLogic pcLogic = EnterAR(pcEnv);
                See(pcEnv, "lion.png", "Lion");
                AssetBundle pcBundle = pcLogic.TargetIdAssetbundleDic[101];
                pcLogic.OnUIAsk_BackToMainScene();
                // Going back unloads every kept bundle. The == check relies on Unity's null
                // comparison for unloaded objects.
                Assert.True(null == pcBundle, "the bundle is unloaded");
                Assert.Empty(pcLogic.TargetIdAssetbundleDic);
                Assert.True(CTestEnv.RunUntil(() => Application.loadedLevelName == "Main"));
            }
        }

        [Fact]
        public void StudyPanelBack_QuitsTheApp()
        {
            using (CTestEnv pcEnv = new CTestEnv())
            {
                EnterAR(pcEnv);
                Assert.False(CEngineHost.QuitRequested);
                // The study panel's back button asks the engine to quit instead of returning to
                // Main.
                CPlayer.Command("click ASUIRoot/StudyPanel/BackBtn");
                Assert.True(CEngineHost.QuitRequested);
            }
        }
    }
}
