/*
 * Checks the core helpers without a scene environment. It covers CGameEvent's per-event listener
 * registry and its single-signature rule, and CTools' XML value getters with their fallbacks of
 * zero, null or false. It also covers the angle and distance helpers, and a mesh written to a
 * CMemBuffer_Normal and read back. Every listener the event test adds is removed again, so its
 * event ends with none.
 */
using System;
using System.Globalization;
using System.Xml;
using OBVOLIX.FenraRa.Tools;
using UnityEngine;
using Xunit;

namespace FenraRa.Tests
{
    public class CCoreTests
    {
        [Fact]
        public void GameEventAddBroadcastRemove()
        {
            EGameEvent eEvent = EGameEvent.eGameEvent_ZoomTarget;
            string pszGot = "";
            Callback pcA = () => pszGot += "a";
            Callback pcB = () => pszGot += "b";
            Callback<int> pc1 = (a) => pszGot += a;
            Callback<int, string> pc2 = (a, b) => pszGot += a + b;
            Callback<int, string, bool> pc3 = (a, b, c) => pszGot += a + b + c;

            // Broadcasting with no listener is ignored, whatever arguments are passed.
            CGameEvent.Broadcast(eEvent);
            CGameEvent.Broadcast(eEvent, 1, "x", true);
            Assert.Equal("", pszGot);

            // Listeners of one event run in the order they were added, which gives "ab".
            CGameEvent.AddListener(eEvent, pcA);
            CGameEvent.AddListener(eEvent, pcB);
            CGameEvent.Broadcast(eEvent);
            Assert.Equal("ab", pszGot);
            // Adding a Callback<int> while no-argument callbacks are registered throws Exception.
            // An event keeps a single delegate signature while it has listeners.
            Assert.Throws<Exception>(() => CGameEvent.AddListener(eEvent, pc1));
            CGameEvent.RemoveListener(eEvent, pcA);
            CGameEvent.Broadcast(eEvent);
            Assert.Equal("abb", pszGot);
            // Once the last listener is removed, the event accepts a different signature, as pc1
            // shows below.
            CGameEvent.RemoveListener(eEvent, pcB);
            CGameEvent.Broadcast(eEvent);
            Assert.Equal("abb", pszGot);

            pszGot = "";
            CGameEvent.AddListener(eEvent, pc1);
            CGameEvent.Broadcast(eEvent, 7);
            // A one-argument event likewise refuses a two-argument callback until pc1 is gone.
            Assert.Throws<Exception>(() => CGameEvent.AddListener(eEvent, pc2));
            CGameEvent.RemoveListener(eEvent, pc1);
            CGameEvent.AddListener(eEvent, pc2);
            CGameEvent.Broadcast(eEvent, 8, "x");
            CGameEvent.RemoveListener(eEvent, pc2);
            CGameEvent.AddListener(eEvent, pc3);
            CGameEvent.Broadcast(eEvent, 9, "y", true);
            CGameEvent.RemoveListener(eEvent, pc3);
            // After pc3 is removed this broadcast adds nothing. The expected string is 7, then 8
            // and x, then 9, y and True, the last from bool's ToString.
            CGameEvent.Broadcast(eEvent, 9, "y", true);
            Assert.Equal("78x9yTrue", pszGot);
        }

        [Fact]
        public void XmlGetters()
        {
            XmlDocument pcDoc = new XmlDocument();
            // The values cover a valid int, a negative, a number past Int32.MaxValue (2147483647),
            // a decimal, text and an empty element. They also cover mixed-case TRUE, a 1, a
            // three-part vector and two malformed vectors.
            pcDoc.LoadXml("<r><n>42</n><neg>-7</neg><big>5000000000</big><f>1.5</f><s>abc</s><e></e>"
                + "<t>TRUE</t><one>1</one><v>1,2.5,-3</v><v2>1,2</v2><vx>a,b,c</vx></r>");
            XmlNode pcRoot = pcDoc.DocumentElement;

            // A child name selects below the node. With null, the node itself is read.
            Assert.Equal(42, CTools.GetInt32FromXMLNode(pcRoot, "n"));
            Assert.Equal(42, CTools.GetInt32FromXMLNode(pcRoot.SelectSingleNode("n"), null));
            // A missing, empty, non-numeric or out-of-range value gives 0 rather than throwing.
            Assert.Equal(0, CTools.GetInt32FromXMLNode(pcRoot, "none"));
            Assert.Equal(0, CTools.GetInt32FromXMLNode(pcRoot, "e"));
            Assert.Equal(0, CTools.GetInt32FromXMLNode(pcRoot, "s"));
            Assert.Equal(0, CTools.GetInt32FromXMLNode(pcRoot, "big"));
            Assert.Equal(42u, CTools.GetUInt32FromXMLNode(pcRoot, "n"));
            // The unsigned getters give 0 for -7, and the 64-bit getters take 5000000000.
            Assert.Equal(0u, CTools.GetUInt32FromXMLNode(pcRoot, "neg"));
            Assert.Equal(0u, CTools.GetUInt32FromXMLNode(pcRoot, "none"));
            Assert.Equal(5000000000L, CTools.GetInt64FromXMLNode(pcRoot, "big"));
            Assert.Equal(0L, CTools.GetInt64FromXMLNode(pcRoot, "s"));
            Assert.Equal(-7L, CTools.GetLongFromXMLNode(pcRoot, "neg"));
            Assert.Equal(0L, CTools.GetLongFromXMLNode(pcRoot, "e"));
            Assert.Equal(5000000000UL, CTools.GetUInt64FromXMLNode(pcRoot, "big"));
            Assert.Equal(0UL, CTools.GetUInt64FromXMLNode(pcRoot, "neg"));
            Assert.Equal(1.5f, CTools.GetFloatFromXMLNode(pcRoot, "f"));
            Assert.Equal(0f, CTools.GetFloatFromXMLNode(pcRoot, "s"));
            Assert.Equal(1.5, CTools.GetDoubleFromXMLNode(pcRoot, "f"));
            Assert.Equal(0.0, CTools.GetDoubleFromXMLNode(pcRoot, "s"));

            // An empty element reads as null, the same as a missing one.
            Assert.Equal("abc", CTools.GetStringFromXMLNode(pcRoot, "s"));
            Assert.Null(CTools.GetStringFromXMLNode(pcRoot, "e"));
            Assert.Null(CTools.GetStringFromXMLNode(pcRoot, "none"));

            // TRUE is matched regardless of case and 1 also counts as true. Other text, empty and
            // missing all give false.
            Assert.True(CTools.GetBoolFromXMLNode(pcRoot, "t"));
            Assert.True(CTools.GetBoolFromXMLNode(pcRoot, "one"));
            Assert.False(CTools.GetBoolFromXMLNode(pcRoot, "s"));
            Assert.False(CTools.GetBoolFromXMLNode(pcRoot, "e"));
            Assert.False(CTools.GetBoolFromXMLNode(pcRoot, "none"));

            // A vector needs exactly three comma-separated numbers. Two parts, non-numbers or a
            // missing node give Vector3.zero.
            Assert.Equal(new Vector3(1, 2.5f, -3), CTools.GetVector3FromXMLNode(pcRoot, "v"));
            Assert.Equal(Vector3.zero, CTools.GetVector3FromXMLNode(pcRoot, "v2"));
            Assert.Equal(Vector3.zero, CTools.GetVector3FromXMLNode(pcRoot, "vx"));
            Assert.Equal(Vector3.zero, CTools.GetVector3FromXMLNode(pcRoot, "none"));

            // on a phone whose language writes 1,5 the files' 1.5 reads the same
            CultureInfo pcCulture = CultureInfo.CurrentCulture;
            // Under de-DE the vector's parts must still split on commas while each part parses
            // with a dot.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(1.5f, CTools.GetFloatFromXMLNode(pcRoot, "f"));
                Assert.Equal(1.5, CTools.GetDoubleFromXMLNode(pcRoot, "f"));
                Assert.Equal(new Vector3(1, 2.5f, -3), CTools.GetVector3FromXMLNode(pcRoot, "v"));
            }
            finally
            {
                // Restored in finally, so a failing assertion cannot leave later tests running
                // under de-DE.
                CultureInfo.CurrentCulture = pcCulture;
            }
        }

        [Fact]
        public void AnglesAndDistances()
        {
            // WrapAngle maps into [-180, 180]: 190 - 360 = -170, -190 + 360 = 170 and 725 - 720 =
            // 5. Both ends, 180 and -180, come back unchanged.
            Assert.Equal(-170f, CTools.WrapAngle(190));
            Assert.Equal(170f, CTools.WrapAngle(-190));
            Assert.Equal(5f, CTools.WrapAngle(725));
            Assert.Equal(180f, CTools.WrapAngle(180));
            Assert.Equal(-180f, CTools.WrapAngle(-180));

            Vector3 sVec = new Vector3(1, 5, 0);
            // Rotating (1,5,0) by 90 in the XZ plane gives (0,5,1): x moves into z and y is
            // untouched. The check uses 4 decimals to absorb sine and cosine rounding.
            CTools.RotateXZBy(90, ref sVec);
            Assert.Equal(0f, sVec.x, 4);
            Assert.Equal(5f, sVec.y);
            Assert.Equal(1f, sVec.z, 4);

            Vector3 sFrom = new Vector3(1, 2, 3), sTo = new Vector3(4, -2, 1);
            // GetApproxDist sums the absolute component differences: 3 + 4 + 2 = 9. The XZ version
            // drops y: 3 + 2 = 5.
            Assert.Equal(9f, CTools.GetApproxDist(sFrom, sTo));
            Assert.Equal(5f, CTools.GetApproxDistXAndZ(sFrom, sTo));
        }

        [Fact]
        public void MeshRoundTrip()
        {
            // Every mesh channel gets distinct values, including a non-ASCII name, a HideFlags
            // value, two bind poses and uneven bone weights. A field written or read in the wrong
            // order then fails one of the equality checks.
            Mesh pcMesh = new Mesh();
            pcMesh.name = "面 face";
            pcMesh.hideFlags = HideFlags.DontSave;
            pcMesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 0, 0.5f) };
            pcMesh.normals = new[] { Vector3.forward, Vector3.back, Vector3.up };
            pcMesh.tangents = new[] { new Vector4(1, 0, 0, 1), new Vector4(0, 1, 0, -1), new Vector4(0, 0, 1, 1) };
            pcMesh.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 0) };
            pcMesh.uv2 = new[] { new Vector2(0.5f, 0.25f), new Vector2(0.75f, 1), new Vector2(1, 0.125f) };
            pcMesh.colors32 = new[] { new Color32(255, 0, 51, 204), new Color32(1, 2, 3, 4), new Color32(0, 255, 0, 255) };
            pcMesh.triangles = new[] { 0, 1, 2, 2, 1, 0 };
            pcMesh.bindposes = new[] { Matrix4x4.identity, new Matrix4x4 { m00 = 1, m10 = 2, m20 = 3, m30 = 4, m01 = 5, m11 = 6,
                m21 = 7, m31 = 8, m02 = 9, m12 = 10, m22 = 11, m32 = 12, m03 = 13, m13 = 14, m23 = 15, m33 = 16 } };
            pcMesh.boneWeights = new[] { new BoneWeight { boneIndex0 = 1, boneIndex1 = 2, boneIndex2 = 3, boneIndex3 = 4,
                weight0 = 0.5f, weight1 = 0.25f, weight2 = 0.125f, weight3 = 0.125f }, new BoneWeight(), new BoneWeight { boneIndex0 = 1, weight0 = 1 } };
            // Bounds are set after triangles because Unity recalculates bounds when triangles are
            // assigned, which would overwrite this value.
            pcMesh.bounds = new Bounds(new Vector3(1, 2, 3), new Vector3(1, 2, 4));

            CMemBuffer_Normal pcBuffer = new CMemBuffer_Normal();
            CTools.SerializeMesh(pcMesh, pcBuffer);
            Mesh pcBack = CTools.DeserializeMesh(pcBuffer);

            // After reading back, the read position equals the message size: the reader consumed
            // every byte the writer produced.
            Assert.Equal(pcBuffer.GetMsgSize(), pcBuffer.GetReadPos());
            Assert.Equal(pcMesh.name, pcBack.name);
            Assert.Equal(pcMesh.hideFlags, pcBack.hideFlags);
            Assert.Equal(pcMesh.vertices, pcBack.vertices);
            Assert.Equal(pcMesh.normals, pcBack.normals);
            Assert.Equal(pcMesh.tangents, pcBack.tangents);
            Assert.Equal(pcMesh.uv, pcBack.uv);
            Assert.Equal(pcMesh.uv2, pcBack.uv2);
            // The float colors are compared as well as colors32, so the colors derived from the
            // stored bytes must also match.
            Assert.Equal(pcMesh.colors, pcBack.colors);
            Assert.Equal(pcMesh.colors32, pcBack.colors32);
            Assert.Equal(pcMesh.triangles, pcBack.triangles);
            Assert.Equal(pcMesh.subMeshCount, pcBack.subMeshCount);
            Assert.Equal(pcMesh.bindposes, pcBack.bindposes);
            Assert.Equal(pcMesh.boneWeights, pcBack.boneWeights);
            Assert.Equal(pcMesh.bounds, pcBack.bounds);
        }
    }
}
