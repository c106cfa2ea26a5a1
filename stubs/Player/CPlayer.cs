// Stand-in of the Unity player: the host that boots the engine stand-in, registers the levels,
// steps frames in real time and turns lines of standard input into touches, clicks, typing,
// the camera's view and the back key.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class CPlayer
{
    const float FrameTime = 1f / 30;
    //frames keep to real time (30 a second); tests may turn it off to step as fast as they can
    public static bool RealTime = true;
    static Stopwatch s_pcClock = Stopwatch.StartNew();
    static double s_dNextFrame;

    public static void Boot()
    {
        //the previous session (if any) ends as Unity ends it: every object gets OnDisable/OnDestroy
        foreach (GameObject pcRoot in CEngineHost.Roots) UnityEngine.Object.DestroyImmediate(pcRoot);
        CEngineHost.Reset();
        EasyAR.CameraDevice.See(null);
        EasyAR.CameraDevice.Type = EasyAR.CameraDeviceType.Back;
        CEngineHost.RegisterLevel("Init", CLevels.BuildInit);
        CEngineHost.RegisterLevel("Login", CLevels.BuildLogin);
        CEngineHost.RegisterLevel("Main", CLevels.BuildMain);
        CEngineHost.RegisterLevel("AR", CLevels.BuildAR);
        CEngineHost.LoadLevelNow("Init");
    }

    //one frame; in real time it waits for the frame's turn
    static void Frame()
    {
        if (RealTime)
        {
            double dNow = s_pcClock.Elapsed.TotalSeconds;
            if (s_dNextFrame > dNow) Thread.Sleep(TimeSpan.FromSeconds(s_dNextFrame - dNow));
            s_dNextFrame = Math.Max(s_dNextFrame, dNow) + FrameTime;
        }
        // Every frame advances the engine by a fixed 1/30 s even when a command or the sleep ran
        // over. Unity's delta time instead follows the measured time between frames.
        CEngineHost.Run(FrameTime, FrameTime);
    }

    static void Frames(float fSeconds)
    {
        int n32Frames = Math.Max(1, (int)Math.Round(fSeconds / FrameTime));
        for (int i = 0; i < n32Frames && !CEngineHost.QuitRequested; i++) Frame();
    }

    public static string Command(string pszLine)
    {
        string pszCmd = (pszLine ?? "").Trim();
        if (pszCmd.Length == 0 || pszCmd.StartsWith("#")) return "";
        string pszArg = "";
        int n32Space = pszCmd.IndexOf(' ');
        if (n32Space > 0)
        {
            pszArg = pszCmd.Substring(n32Space + 1).Trim();
            pszCmd = pszCmd.Substring(0, n32Space);
        }
        try
        {
            switch (pszCmd)
            {
                case "show": return Show();
                case "click": return Click(pszArg);
                case "type": return Type(pszArg);
                case "slide": return Slide(pszArg);
                case "drag": return Drag(Numbers(pszArg, 4));
                case "pinch": return Pinch(Numbers(pszArg, 1)[0]);
                case "scroll": return Scroll(Numbers(pszArg, 1)[0]);
                case "see":
                    EasyAR.CameraDevice.See(pszArg.Length == 0 ? null : pszArg);
                    return pszArg.Length == 0 ? "the camera sees nothing" : "the camera sees " + pszArg;
                case "see-qr":
                    EasyAR.CameraDevice.SeeQRCode(pszArg);
                    return "the camera sees the QR code " + pszArg;
                case "wait":
                    Frames(Numbers(pszArg, 1)[0]);
                    return "waited " + pszArg + "s, level " + Application.loadedLevelName;
                case "back":
                    Input.SetKeyDown(KeyCode.Escape);
                    Frame();
                    return CEngineHost.QuitRequested ? "back: the game quits" : "back";
                default:
                    return "unknown command " + pszCmd + " (show, click, type, slide, drag, pinch, scroll, see, see-qr, wait, back)";
            }
        }
        catch (Exception e)
        {
            return "error: " + pszCmd + ": " + e.Message;
        }
    }

    static float[] Numbers(string pszArg, int n32Count)
    {
        string[] aszParts = pszArg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (aszParts.Length < n32Count) throw new ArgumentException("needs " + n32Count + " number(s)");
        return aszParts.Take(n32Count).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
    }

    //---- the scene's objects: a path segment "Name#2" is the second sibling of that name
    static string Segment(Transform pcTransform)
    {
        IEnumerable<Transform> pcSiblings = null == pcTransform.parent
            ? CEngineHost.Roots.Select(g => g.transform)
            : Children(pcTransform.parent);
        int n32Index = 1;
        foreach (Transform pcSibling in pcSiblings)
        {
            if (pcSibling == pcTransform) break;
            if (pcSibling.name == pcTransform.name) n32Index++;
        }
        return n32Index > 1 ? pcTransform.name + "#" + n32Index : pcTransform.name;
    }

    static IEnumerable<Transform> Children(Transform pcParent)
    {
        for (int i = 0; i < pcParent.childCount; i++) yield return pcParent.GetChild(i);
    }

    static GameObject Find(string pszPath)
    {
        IEnumerable<Transform> pcLevel = CEngineHost.Roots.Select(g => g.transform);
        Transform pcFound = null;
        foreach (string pszPart in pszPath.Split('/'))
        {
            string pszName = pszPart;
            int n32Index = 1, n32Hash = pszPart.LastIndexOf('#');
            if (n32Hash > 0 && int.TryParse(pszPart.Substring(n32Hash + 1), out n32Index)) pszName = pszPart.Substring(0, n32Hash);
            else n32Index = 1;
            pcFound = pcLevel.Where(t => t.name == pszName).Skip(n32Index - 1).FirstOrDefault();
            if (null == pcFound) return null;
            pcLevel = Children(pcFound);
        }
        return null == pcFound ? null : pcFound.gameObject;
    }

    static T Target<T>(string pszPath, out string pszWhy) where T : Component
    {
        GameObject pcGO = Find(pszPath);
        T pcComponent = null == pcGO ? null : pcGO.GetComponent<T>();
        pszWhy = null == pcGO ? "no object " + pszPath
            : null == pcComponent ? pszPath + " has no " + typeof(T).Name
            : !pcGO.activeInHierarchy ? pszPath + " is not active"
            : null;
        return null == pszWhy ? pcComponent : null;
    }

    //---- show
    static string Show()
    {
        StringBuilder pcOut = new StringBuilder("level " + Application.loadedLevelName + "\n");
        foreach (GameObject pcRoot in CEngineHost.Roots) ShowTree(pcRoot.transform, "", pcOut);
        return pcOut.ToString().TrimEnd('\n');
    }

    static void ShowTree(Transform pcTransform, string pszParent, StringBuilder pcOut)
    {
        if (!pcTransform.gameObject.activeSelf) return;
        string pszPath = pszParent + Segment(pcTransform);
        string pszInfo = Describe(pcTransform.gameObject);
        if (null != pszInfo) pcOut.Append(pszPath).Append(pszInfo).Append('\n');
        foreach (Transform pcChild in Children(pcTransform)) ShowTree(pcChild, pszPath + "/", pcOut);
    }

    static string Describe(GameObject pcGO)
    {
        Text pcText = pcGO.GetComponent<Text>();
        InputField pcField = pcGO.GetComponent<InputField>();
        Button pcButton = pcGO.GetComponent<Button>();
        Image pcImage = pcGO.GetComponent<Image>();
        RawImage pcRaw = pcGO.GetComponent<RawImage>();
        Slider pcSlider = pcGO.GetComponent<Slider>();
        if (null != pcGO.transform.Find("Model_0") || null != pcGO.transform.Find("Model_1")) return " [3D model]";
        if (null != pcSlider) return " [slider " + pcSlider.value.ToString(CultureInfo.InvariantCulture) + "]";
        if (null == pcText && null == pcField && null == pcButton && null == pcImage && null == pcRaw) return null;
        string pszInfo = "";
        if (null != pcRaw) pszInfo += " [raw image]";
        if (null != pcButton) pszInfo += " [button" + (pcButton.interactable && pcButton.enabled ? "" : " (disabled)") + "]";
        if (null != pcField) pszInfo += " [input" + (pcField.interactable ? "" : " (disabled)") + "] " + Quote(pcField.text);
        else if (null != pcText) pszInfo += " " + Quote(pcText.text);
        else if (null == pcButton && null == pcRaw) pszInfo += " [image]";
        if (null != pcImage && pcImage.enabled && null != pcImage.sprite && !string.IsNullOrEmpty(pcImage.sprite.name)) pszInfo += " <" + pcImage.sprite.name + ">";
        return pszInfo;
    }

    static string Quote(string psz)
    {
        return "\"" + (psz ?? "").Replace("\n", "\\n") + "\"";
    }

    //---- the touch screen
    static string Click(string pszPath)
    {
        Frame();  //a finger lands a frame after the screen it taps was shown
        string pszWhy;
        Button pcButton = Target<Button>(pszPath, out pszWhy);
        if (null == pcButton) return "cannot click: " + pszWhy;
        if (!pcButton.interactable || !pcButton.enabled) return "cannot click: " + pszPath + " is not interactable";
        // Invokes onClick directly, so a button covered by another UI element still reacts. In
        // Unity, a tap reaches a Button only through the EventSystem's raycast, which hits the
        // topmost graphic.
        pcButton.onClick.Invoke();
        return "clicked " + pszPath;
    }

    static string Type(string pszArg)
    {
        int n32Space = pszArg.IndexOf(' ');
        string pszPath = n32Space < 0 ? pszArg : pszArg.Substring(0, n32Space);
        string pszText = n32Space < 0 ? "" : pszArg.Substring(n32Space + 1);
        string pszWhy;
        InputField pcField = Target<InputField>(pszPath, out pszWhy);
        if (null == pcField) return "cannot type: " + pszWhy;
        if (!pcField.interactable) return "cannot type: " + pszPath + " is not interactable";
        // Replaces the whole text at once. Unity's InputField text setter raises onValueChanged
        // but not onEndEdit, so code that waits for the player to finish editing and leave the
        // field is not reached here.
        pcField.text = pszText;
        return "typed into " + pszPath;
    }

    static string Slide(string pszArg)
    {
        int n32Space = pszArg.LastIndexOf(' ');
        if (n32Space < 0) return "slide PATH VALUE";
        string pszPath = pszArg.Substring(0, n32Space), pszWhy;
        Slider pcSlider = Target<Slider>(pszPath, out pszWhy);
        if (null == pcSlider) return "cannot slide: " + pszWhy;
        // Unlike Click and Type, this does not check interactable, so a slider that a player could
        // not drag in Unity still moves here.
        pcSlider.value = float.Parse(pszArg.Substring(n32Space + 1), CultureInfo.InvariantCulture);
        return "slid " + pszPath + " to " + pcSlider.value.ToString(CultureInfo.InvariantCulture);
    }

    static Vector2 Gui(Vector2 vec2Screen)
    {
        return new Vector2(vec2Screen.x, Screen.height - vec2Screen.y);
    }

    //one finger: mouse down, drag in a few steps, up (a touch and the mouse, as a phone reports it)
    static string Drag(float[] afCoords)
    {
        Vector2 vec2From = new Vector2(afCoords[0], afCoords[1]), vec2To = new Vector2(afCoords[2], afCoords[3]), vec2Last = vec2From;
        const int n32Steps = 5;
        Input.SetMousePosition(vec2From);
        Input.SetMouseButton(0, true);
        Input.SetTouches(new Touch(0, vec2From, TouchPhase.Began));
        CEngineHost.QueueEvent(new Event(EventType.MouseDown, Gui(vec2From)) { button = 0, clickCount = 1 });
        Frame();
        for (int i = 1; i <= n32Steps; i++)
        {
            Vector2 vec2Step = Vector2.Lerp(vec2From, vec2To, (float)i / n32Steps);
            Input.SetMousePosition(vec2Step);
            Input.SetTouches(new Touch(0, vec2Step, TouchPhase.Moved, vec2Step - vec2Last));
            CEngineHost.QueueEvent(new Event(EventType.MouseDrag, Gui(vec2Step)) { delta = Gui(vec2Step) - Gui(vec2Last) });
            vec2Last = vec2Step;
            Frame();
        }
        Input.SetTouches(new Touch(0, vec2To, TouchPhase.Ended));
        Input.SetMouseButton(0, false);
        CEngineHost.QueueEvent(new Event(EventType.MouseUp, Gui(vec2To)) { button = 0 });
        Frame();
        Input.SetTouches();
        return "dragged from " + vec2From + " to " + vec2To;
    }

    //two fingers around the screen's centre moving apart by fDistance (negative: closing)
    static string Pinch(float fDistance)
    {
        const int n32Steps = 4;
        const float fStart = 300f;
        Vector2 vec2Centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        for (int i = 0; i <= n32Steps + 1; i++)
        {
            float fGap = Math.Max(10f, fStart + fDistance * Math.Min(i, n32Steps) / n32Steps);
            TouchPhase ePhase = i == 0 ? TouchPhase.Began : i > n32Steps ? TouchPhase.Ended : TouchPhase.Moved;
            Input.SetTouches(new Touch(0, vec2Centre - new Vector2(fGap / 2, 0), ePhase),
                             new Touch(1, vec2Centre + new Vector2(fGap / 2, 0), ePhase));
            Frame();
        }
        Input.SetTouches();
        return "pinched " + fDistance.ToString(CultureInfo.InvariantCulture);
    }

    static string Scroll(float fDelta)
    {
        Input.SetAxis("Mouse ScrollWheel", fDelta);
        Frame();
        Input.SetAxis("Mouse ScrollWheel", 0);
        Camera pcCamera = Camera.main;
        return "scrolled " + fDelta.ToString(CultureInfo.InvariantCulture)
            + (null == pcCamera ? "" : ", field of view " + pcCamera.fieldOfView.ToString(CultureInfo.InvariantCulture));
    }

    //---- the real-time loop
    public static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        BlockingCollection<string> pcLines = new BlockingCollection<string>();
        Thread pcReader = new Thread(() =>
        {
            string pszLine;
            while (null != (pszLine = Console.In.ReadLine())) pcLines.Add(pszLine);
            pcLines.CompleteAdding();
        });
        pcReader.IsBackground = true;

        Boot();
        s_dNextFrame = s_pcClock.Elapsed.TotalSeconds;
        pcReader.Start();
        int n32TailFrames = 30;
        while (!CEngineHost.QuitRequested)
        {
            string pszLine;
            if (pcLines.TryTake(out pszLine))
            {
                string pszOut = Command(pszLine);
                if (pszOut.Length > 0) Console.WriteLine("> " + pszLine.Trim() + "\n" + pszOut);
            }
            else if (pcLines.IsCompleted && --n32TailFrames <= 0)
            {
                break;
            }
            Frame();
        }
        Console.Out.Flush();
        return 0;
    }
}
