// Stand-in of the EasyAR SDK: image targets, the image tracker, the camera device and the QR scanner.
// There is no camera here: what the camera sees is set by the host, a picture file or a QR code's text.
// A tracker finds a loaded target whose picture file has the same bytes as the picture seen.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace EasyAR
{
    public enum StorageType { App, Assets, Absolute }

    public enum CameraDeviceType { Back, Front }

    public static class CameraDevice
    {
        public static CameraDeviceType Type = CameraDeviceType.Back;
        internal static byte[] SeenPicture;

        public static void See(string pszPicturePath)
        {
            SeenPicture = pszPicturePath == null ? null : File.ReadAllBytes(pszPicturePath);
        }

        public static void SeeQRCode(string pszText)
        {
            SeenPicture = null;
            BarCodeScanner.Raise(pszText);
        }
    }

    public static class BarCodeScanner
    {
        public static event Action<string> TextMessage;

        internal static void Raise(string pszText)
        {
            if (TextMessage != null) TextMessage(pszText);
        }
    }

    public class ImageTargetBaseBehaviour : MonoBehaviour
    {
        public event Action<ImageTargetBaseBehaviour> TargetFound;
        public event Action<ImageTargetBaseBehaviour> TargetLost;
        public event Action<ImageTargetBaseBehaviour, ImageTrackerBaseBehaviour, bool> TargetLoad;
        public event Action<ImageTargetBaseBehaviour, ImageTrackerBaseBehaviour, bool> TargetUnload;

        public Vector2 Size = Vector2.one;
        internal string Path;
        internal bool Found;
        List<ImageTrackerBaseBehaviour> m_pcLoaders = new List<ImageTrackerBaseBehaviour>();
        ImageTrackerBaseBehaviour m_pcBindTracker;

        public List<ImageTrackerBaseBehaviour> Loaders { get { return m_pcLoaders; } }

        protected virtual void Awake() { }
        protected virtual void Start() { }

        public bool SetupWithImage(string pszPath, StorageType eStorageType, string pszName)
        {
            Path = pszPath;
            return true;
        }

        public bool Bind(ImageTrackerBaseBehaviour pcTracker)
        {
            m_pcBindTracker = pcTracker;
            return pcTracker != null;
        }

        internal void OnLoad(ImageTrackerBaseBehaviour pcTracker, bool bStatus)
        {
            if (bStatus && !m_pcLoaders.Contains(pcTracker)) m_pcLoaders.Add(pcTracker);
            if (TargetLoad != null) TargetLoad(this, pcTracker, bStatus);
        }

        internal void OnFound(bool bFound)
        {
            Found = bFound;
            Action<ImageTargetBaseBehaviour> pcEvent = bFound ? TargetFound : TargetLost;
            if (pcEvent != null) pcEvent(this);
        }
    }

    public class ImageTargetBehaviour : ImageTargetBaseBehaviour
    {
    }

    public class ImageTrackerBaseBehaviour : MonoBehaviour
    {
        Dictionary<ImageTargetBaseBehaviour, byte[]> m_pcTargets = new Dictionary<ImageTargetBaseBehaviour, byte[]>();

        protected virtual void Start() { }

        public void LoadImageTargetBehaviour(ImageTargetBaseBehaviour pcTarget)
        {
            bool bStatus = pcTarget.Path != null && File.Exists(pcTarget.Path);
            if (bStatus) m_pcTargets[pcTarget] = File.ReadAllBytes(pcTarget.Path);
            pcTarget.OnLoad(this, bStatus);
        }

        protected virtual void Update()
        {
            byte[] pbySeen = CameraDevice.SeenPicture;
            foreach (KeyValuePair<ImageTargetBaseBehaviour, byte[]> pair in new List<KeyValuePair<ImageTargetBaseBehaviour, byte[]>>(m_pcTargets))
            {
                if (pair.Key == null) { m_pcTargets.Remove(pair.Key); continue; }
                bool bSeen = pbySeen != null && pbySeen.AsSpan().SequenceEqual(pair.Value);
                if (bSeen != pair.Key.Found) pair.Key.OnFound(bSeen);
            }
        }
    }

    public class ImageTrackerBehaviour : ImageTrackerBaseBehaviour
    {
    }

    //从摄像头图像给模型上色：这里没有渲染，什么也不做
    public class Coloring3DBehaviour : MonoBehaviour
    {
    }
}
