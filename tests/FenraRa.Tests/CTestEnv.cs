// The tests' shared set-up: a fresh engine, a fresh persistent data folder, the server stand-in on a free
// 127.0.0.1 port (or none, for "the server is down") and the three address settings pointing at it.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using FenraRaServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenraRa.Tests
{
    /// <summary>
    /// Each instance owns one temporary data folder and at most one server, and Dispose undoes
    /// both. Environment variables and the engine host are process-wide, which is why the assembly
    /// attribute turns off parallel test runs.
    /// </summary>
    public class CTestEnv : IDisposable
    {
        public readonly CServer Server;
        public readonly string DataPath;
        public readonly string ServerDataPath;

        /// <summary>
        /// With bWithServer false, Server stays null but the three addresses still point at the
        /// chosen port, where nothing is listening.
        /// </summary>
        public CTestEnv(bool bWithServer = true, string pszServerDataPath = null)
        {
            // Resetting first keeps engine state from an earlier test out of this one.
            CEngineHost.Reset();
            // The "N" format gives 32 hex digits with no dashes, so each instance gets its own
            // folder.
            DataPath = Path.Combine(Path.GetTempPath(), "fenrara-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
            // A null argument falls back to a "data" folder beside the test binaries.
            ServerDataPath = pszServerDataPath ?? Path.Combine(AppContext.BaseDirectory, "data");
            int n32Port = FreePort();
            if (bWithServer)
            {
                Server = new CServer(ServerDataPath);
                Server.Start(n32Port);
            }
            string pszBase = "http://127.0.0.1:" + n32Port + "/";
            Environment.SetEnvironmentVariable("FENRARA_SERVER_URL", pszBase + "FenraRa/");
            Environment.SetEnvironmentVariable("FENRARA_ACTIVATION_URL", pszBase + "index.php");
            Environment.SetEnvironmentVariable("FENRARA_SMS_URL", pszBase + "v5/tlssmssvr/sendsms");
            foreach (string pszLevel in new[] { "Init", "Login", "Main", "AR" })
            {
                CEngineHost.RegisterLevel(pszLevel, () => { });
            }
        }

        static int FreePort()
        {
            // Binding port 0 lets the operating system pick an unused port, and stopping the
            // listener frees that port for the server.
            TcpListener pcListener = new TcpListener(IPAddress.Loopback, 0);
            pcListener.Start();
            int n32Port = ((IPEndPoint)pcListener.LocalEndpoint).Port;
            pcListener.Stop();
            return n32Port;
        }

        // GameLogic as the Init level holds it: a GameObject with the component, its Start run
        public CGLCtrl_GameLogic StartGameLogic()
        {
            GameObject pcGameLogic = new GameObject("GameLogic");
            CGLCtrl_GameLogic pcLogic = pcGameLogic.AddComponent<CGLCtrl_GameLogic>();
            // A single step of 1/30 second.
            CEngineHost.Step(1f / 30);
            return pcLogic;
        }

        public static bool RunUntil(Func<bool> pcCondition, float fMaxSeconds = 20)
        {
            return CEngineHost.RunUntil(pcCondition, fMaxSeconds);
        }

        public string ReadData(string pszName)
        {
            string pszPath = Path.Combine(DataPath, pszName);
            // A missing file gives null instead of an exception.
            return File.Exists(pszPath) ? File.ReadAllText(pszPath) : null;
        }

        public void Dispose()
        {
            CEngineHost.Reset();
            if (Server != null) Server.Stop();
            // Only IOException is swallowed, so a file still in use does not fail teardown.
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
