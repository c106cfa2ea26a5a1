/*
 * Exercises the scene components inside a CTestEnv started without a server (the false argument).
 * Time is driven with CEngineHost.Step for one frame and CEngineHost.Run for a span of frames. The
 * tests then read back what the components wrote into images, transforms, meshes, cameras and
 * panel activity. Each test builds its GameObjects from scratch and adds any named children before
 * the component under test. Child and Sprites are the shared helpers: one parents a named child,
 * the other makes sprites whose distinct textures let a test tell frames apart by reference.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace FenraRa.Tests
{
    public class CComponentTests
    {
        /// <summary>
        /// Creates a GameObject with the given name, parents it under pcParent's transform and
        /// returns it, so the caller can chain AddComponent on the child.
        /// </summary>
        static GameObject Child(GameObject pcParent, string pszName)
        {
            GameObject pcChild = new GameObject(pszName);
            pcChild.transform.SetParent(pcParent.transform);
            return pcChild;
        }

        /// <summary>
        /// Makes n32Count sprites, each over its own new 4x4 texture, with a rect covering the
        /// whole texture and a zero pivot. Because every texture is a separate object, a displayed
        /// texture maps back to exactly one sprite index.
        /// </summary>
        static Sprite[] Sprites(int n32Count)
        {
            return Enumerable.Range(0, n32Count).Select(i => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero)).ToArray();
        }

        [Fact]
        public void FramesPlayerPlaysForwardBackwardLoopAndStops()
        {
            using (new CTestEnv(false))
            {
                GameObject pcGO = new GameObject("Frames");
                RawImage pcImage = Child(pcGO, "RawImage").AddComponent<RawImage>();
                CGOCtrl_FramesPlayer pcPlayer = pcGO.AddComponent<CGOCtrl_FramesPlayer>();
                Sprite[] paSprites = Sprites(4);
                // Advances n32Steps frames of 1/16 s (62.5 ms) each. After every frame it appends
                // the index of the sprite whose texture the RawImage shows, giving one character
                // per frame.
                System.Func<int, string> pcPlay = n32Steps =>
                {
                    string pszFrames = "";
                    for (int i = 0; i < n32Steps; i++)
                    {
                        CEngineHost.Step(1f / 16);
                        pszFrames += System.Array.FindIndex(paSprites, s => s.texture == pcImage.texture);
                    }
                    return pszFrames;
                };

                // With 125 ms per frame and 62.5 ms steps, each sprite stays for two steps. The
                // first frame is already shown before any step.
                pcPlayer.StartPlayAnimation(paSprites, 125, 0, 3, false, false);
                Assert.Same(paSprites[0].texture, pcImage.texture);
                // Trace: 62.5 ms shows 0, 125 and 187.5 ms show 1, 250 and 312.5 ms show 2, and
                // from 375 ms on it holds 3 because nothing repeats.
                Assert.Equal("0112233333", pcPlay(10));

                // Playing from 3 down to 0 follows the same timing in reverse. Setting the last
                // argument to true leaves the object mirrored, seen as a localScale.x of -1.
                pcPlayer.StartPlayAnimation(paSprites, 125, 3, 0, false, true);
                Assert.Equal("3221100000", pcPlay(10));
                Assert.Equal(-1f, pcGO.transform.localScale.x);

                // With the fifth argument true the range repeats. Six steps cover 0 to 3 once, and
                // the next ten steps still contain an 11223 run, which only a wrap back to 0 can
                // produce.
                pcPlayer.StartPlayAnimation(paSprites, 125, 0, 3, true, false);
                Assert.Equal("011223", pcPlay(6));
                Assert.Matches("11223", pcPlay(10));
                // TryStopPlayAnimation(false) does not jump at once. Within ten more steps play
                // settles on the last frame and stays there, so the string ends in four 3s.
                pcPlayer.TryStopPlayAnimation(false);
                Assert.EndsWith("3333", pcPlay(10));

                pcPlayer.StartPlayAnimation(paSprites, 125, 0, 3, true, false);
                Assert.Equal("01", pcPlay(2));
                // TryStopPlayAnimation(true) shows the last frame immediately, with no step in
                // between, and later steps do not move it.
                pcPlayer.TryStopPlayAnimation(true);
                Assert.Same(paSprites[3].texture, pcImage.texture);
                Assert.Equal("3333", pcPlay(4));
            }
        }

        [Fact]
        public void XuliezhenAndLunBoCycleImages()
        {
            using (new CTestEnv(false))
            {
                Sprite[] paSprites = Sprites(3);
                GameObject pcGO = new GameObject("xuliezhen");
                // TextureList is assigned while the object is inactive, and the object is
                // activated only afterwards, so the list is in place before the component runs.
                pcGO.SetActive(false);
                Image pcImage = pcGO.AddComponent<Image>();
                pcGO.AddComponent<xuliezhen>().TextureList = new List<Sprite>(paSprites);
                pcGO.SetActive(true);

                GameObject pcLunBoGO = new GameObject("LunBo");
                pcLunBoGO.SetActive(false);
                RawImage pcRawImage = pcLunBoGO.AddComponent<RawImage>();
                // The RawImage starts on texture 0, which is what the carousel checks expect
                // before it first changes.
                pcRawImage.texture = paSprites[0].texture;
                pcLunBoGO.AddComponent<LunBo>().TextureList = paSprites.Select(s => (Texture)s.texture).ToList();
                pcLunBoGO.SetActive(true);

                Assert.Same(paSprites[0], pcImage.sprite);
                // Each Run call goes in 0.25 s frames. xuliezhen still shows sprite 0 at 0.75 s
                // and moves to sprite 1 at 1 s. Each further second moves it on by one, wrapping
                // from 2 back to 0.
                CEngineHost.Run(0.75f, 0.25f);
                Assert.Same(paSprites[0], pcImage.sprite);
                CEngineHost.Run(0.25f, 0.25f);
                Assert.Same(paSprites[1], pcImage.sprite);
                CEngineHost.Run(1f, 0.25f);
                Assert.Same(paSprites[2], pcImage.sprite);
                CEngineHost.Run(1f, 0.25f);
                Assert.Same(paSprites[0], pcImage.sprite);

                // LunBo has run alongside for 3 s without changing. It changes at 4 s, 8 s and 12
                // s of total time (0, 1, 2, back to 0), and is still on 1 at 7.75 s.
                Assert.Same(paSprites[0].texture, pcRawImage.texture);
                CEngineHost.Run(1f, 0.25f);
                Assert.Same(paSprites[1].texture, pcRawImage.texture);
                CEngineHost.Run(3.75f, 0.25f);
                Assert.Same(paSprites[1].texture, pcRawImage.texture);
                CEngineHost.Run(0.25f, 0.25f);
                Assert.Same(paSprites[2].texture, pcRawImage.texture);
                CEngineHost.Run(4f, 0.25f);
                Assert.Same(paSprites[0].texture, pcRawImage.texture);
            }
        }

        [Fact]
        public void LoadingPanelClosesWhenAllLoadsAreCounted()
        {
            using (new CTestEnv(false))
            {
                GameObject pcPanel = new GameObject("LoadingPanel");
                Child(pcPanel, "Image").AddComponent<Image>();
                Child(pcPanel, "Text").AddComponent<Text>();
                pcPanel.AddComponent<CUICtrl_LoadingPanel>();
                // One frame is stepped so the panel component is running before any load event is
                // broadcast.
                CEngineHost.Step(1f / 30);
                int n32AllComplete = 0;
                Callback pcOnAll = () => n32AllComplete++;
                CGameEvent.AddListener(EGameEvent.eGameEvent_LoadAllCompplete, pcOnAll);
                try
                {
                    // StartLoad with 2 sets how many LoadOneCompplete broadcasts to wait for.
                    // LoadAllCompplete fires on the second one, not the first.
                    CGameEvent.Broadcast(EGameEvent.eGameEvent_StartLoad, 2);
                    CGameEvent.Broadcast(EGameEvent.eGameEvent_LoadOneCompplete);
                    Assert.Equal(0, n32AllComplete);
                    CGameEvent.Broadcast(EGameEvent.eGameEvent_LoadOneCompplete);
                    Assert.Equal(1, n32AllComplete);
                    // The panel is still active 0.4 s after the last load and inactive by 0.6 s,
                    // so it hides between those times.
                    CEngineHost.Run(0.4f);
                    Assert.True(pcPanel.activeSelf);
                    CEngineHost.Run(0.2f);
                    Assert.False(pcPanel.activeSelf);
                    // An extra LoadOneCompplete after the count was reached raises no second
                    // LoadAllCompplete.
                    CGameEvent.Broadcast(EGameEvent.eGameEvent_LoadOneCompplete);
                    Assert.Equal(1, n32AllComplete);

                    pcPanel.SetActive(true);
                    // A count of 0 reports completion within the StartLoad broadcast itself, and
                    // the panel again closes within 0.6 s.
                    CGameEvent.Broadcast(EGameEvent.eGameEvent_StartLoad, 0);
                    Assert.Equal(2, n32AllComplete);
                    CEngineHost.Run(0.6f);
                    Assert.False(pcPanel.activeSelf);
                }
                finally
                {
                    // Removed in finally, so a failed assertion does not leave this listener to be
                    // called by broadcasts in later tests.
                    CGameEvent.RemoveListener(EGameEvent.eGameEvent_LoadAllCompplete, pcOnAll);
                }
            }
        }

        [Fact]
        public void AntiPanelSwitchesToLoopAfter17Seconds()
        {
            using (new CTestEnv(false))
            {
                GameObject pcPanel = new GameObject("AntiPanel");
                GameObject pcEnter = Child(pcPanel, "EnterAnimation");
                GameObject pcLoop = Child(pcPanel, "LopAnimation");
                // The loop child starts inactive, and the enter child starts active.
                pcLoop.SetActive(false);
                pcPanel.AddComponent<CUICtrl_AntiPanel>();
                // At 1.6 s the enter child is still shown. By 1.8 s the component has deactivated
                // it and activated the loop child, so the switch lies between the two.
                CEngineHost.Run(1.6f);
                Assert.True(pcEnter.activeSelf);
                Assert.False(pcLoop.activeSelf);
                CEngineHost.Run(0.2f);
                Assert.False(pcEnter.activeSelf);
                Assert.True(pcLoop.activeSelf);
            }
        }

        [Fact]
        public void GameObjectMovesAfterBeginMove()
        {
            using (new CTestEnv(false))
            {
                GameObject pcGO = new GameObject("Ball");
                CGOCtrl_GameObject pcCtrl = pcGO.AddComponent<CGOCtrl_GameObject>();
                // Without BeginMove the object stays at the origin, and BeginMove(-1) leaves it
                // there too. After BeginMove(2) one second moves it 2 units along x (checked to 3
                // decimals) with y unchanged.
                CEngineHost.Run(1f);
                Assert.Equal(Vector3.zero, pcGO.transform.position);
                pcCtrl.BeginMove(-1);
                CEngineHost.Run(1f);
                Assert.Equal(Vector3.zero, pcGO.transform.position);
                pcCtrl.BeginMove(2);
                CEngineHost.Run(1f);
                Assert.Equal(2f, pcGO.transform.position.x, 3);
                Assert.Equal(0f, pcGO.transform.position.y);
            }
        }

        [Fact]
        public void TestMeshBuildsTheFaceMesh()
        {
            using (new CTestEnv(false))
            {
                // The face MeshFilter exists before CGOCtrl_TestMesh is added, and one frame later
                // its sharedMesh holds the built mesh.
                MeshFilter pcFilter = new GameObject("face").AddComponent<MeshFilter>();
                new GameObject("TestMesh").AddComponent<CGOCtrl_TestMesh>();
                CEngineHost.Step(1f / 30);
                Mesh pcMesh = pcFilter.sharedMesh;
                // Six vertices form a strip of two unit quads along x. Triangles 0-1-2 and 3-2-1
                // cover the first quad, and 2-3-4 and 5-4-3 the second.
                Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0),
                    new Vector3(2, 0, 0), new Vector3(2, 1, 0) }, pcMesh.vertices);
                Assert.Equal(new[] { 0, 1, 2, 3, 2, 1, 2, 3, 4, 5, 4, 3 }, pcMesh.triangles);
            }
        }

        [Fact]
        public void Size01ClampsFieldOfViewOnScrollWheel()
        {
            using (new CTestEnv(false))
            {
                GameObject pcGO = new GameObject("Camera");
                // The MainCamera tag is set before size01 is added.
                pcGO.tag = "MainCamera";
                Camera pcCamera = pcGO.AddComponent<Camera>();
                pcGO.AddComponent<size01>();
                // The camera starts at Unity's default field of view of 60. Each frame seems to
                // add 10 times the axis value: 60 + 10 = 70, and later 90 - 5 = 85. Holding the
                // axis then stops at 90 going up and at 15 going down.
                Input.SetAxis("Mouse ScrollWheel", 1);
                CEngineHost.Step(1f / 30);
                Assert.Equal(70f, pcCamera.fieldOfView);
                CEngineHost.Run(1f);
                Assert.Equal(90f, pcCamera.fieldOfView);
                Input.SetAxis("Mouse ScrollWheel", -0.5f);
                CEngineHost.Step(1f / 30);
                Assert.Equal(85f, pcCamera.fieldOfView);
                CEngineHost.Run(1f);
                Assert.Equal(15f, pcCamera.fieldOfView);
            }
        }
    }
}
