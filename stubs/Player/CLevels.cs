// Stand-in of the Unity player: the four scenes (Init, Login, Main, AR) built in code, each one
// only the objects, names, components and inspector fields that the scripts look up.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class CLevels
{
    //---- helpers
    public static GameObject Go(Transform pcParent, string pszName, bool bActive = true)
    {
        GameObject pcGO = new GameObject(pszName);
        if (null != pcParent) pcGO.transform.SetParent(pcParent, false);
        if (!bActive) pcGO.SetActive(false);
        return pcGO;
    }

    public static Text Txt(Transform pcParent, string pszName, string pszText, bool bActive = true)
    {
        Text pcText = Go(pcParent, pszName, bActive).AddComponent<Text>();
        pcText.text = pszText;
        return pcText;
    }

    public static Image Img(Transform pcParent, string pszName, bool bActive = true)
    {
        Image pcImage = Go(pcParent, pszName, bActive).AddComponent<Image>();
        pcImage.sprite = Blank();
        return pcImage;
    }

    //a Button with an Image and, if pszCaption is set, a child Text "Text"
    public static Button Btn(Transform pcParent, string pszName, string pszCaption, bool bActive = true)
    {
        Image pcImage = Img(pcParent, pszName, bActive);
        Button pcButton = pcImage.gameObject.AddComponent<Button>();
        pcButton.targetGraphic = pcImage;
        if (null != pszCaption) Txt(pcImage.transform, "Text", pszCaption);
        return pcButton;
    }

    public static InputField Field(Transform pcParent, string pszName)
    {
        return Img(pcParent, pszName).gameObject.AddComponent<InputField>();
    }

    //a dialog: pszName / Image / Text, Yes, No
    public static Transform Dialog(Transform pcParent, string pszName, string pszText, string pszYes, string pszNo)
    {
        Transform pcPanel = Go(pcParent, pszName, false).transform;
        Transform pcImage = Img(pcPanel, "Image").transform;
        Txt(pcImage, "Text", pszText);
        Btn(pcImage, "Yes", pszYes);
        Btn(pcImage, "No", pszNo);
        return pcPanel;
    }

    public static Sprite Blank(string pszName = "")
    {
        Sprite pcSprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        pcSprite.name = pszName;
        return pcSprite;
    }

    static List<Sprite> Blanks(int n32Count)
    {
        List<Sprite> pcList = new List<Sprite>();
        for (int i = 0; i < n32Count; i++) pcList.Add(Blank());
        return pcList;
    }

    static T Add<T>(GameObject pcGO) where T : Component { return pcGO.AddComponent<T>(); }

    static void EventSystemRoot()
    {
        Add<EventSystem>(Go(null, "EventSystem"));
    }

    //a path of plain children, returns the last
    static Transform Chain(Transform pcParent, params string[] aszNames)
    {
        foreach (string psz in aszNames) pcParent = Go(pcParent, psz).transform;
        return pcParent;
    }

    //---- Init
    public static void BuildInit()
    {
        GameObject pcPrefab = CEngineHost.CreatePrefab("ImageTarget");
        Add<EasyAR.EasyImageTargetBehaviour>(pcPrefab);
        Add<CGLCtrl_GameLogic>(Go(null, "GameLogic")).ImageTargetPrefab = pcPrefab;

        GameObject pcInit = Go(null, "InitPanel");
        Img(pcInit.transform, "Logo");
        Add<CUICtrl_InitPanel>(pcInit);
        Dialog(pcInit.transform, "TipPanel", "发现新版本，是否更新？", "更新", "取消");
    }

    //---- Login
    public static void BuildLogin()
    {
        GameObject pcRoot = Go(null, "LSUIRoot");
        Add<CGOCtrl_LSUIRoot>(pcRoot);

        Transform pcLogin = Go(pcRoot.transform, "LoginPanel").transform;
        Add<CUICtrl_LoginPanel>(pcLogin.gameObject);
        Field(pcLogin, "Phone");
        Field(pcLogin, "Password");
        Btn(pcLogin, "Remember", "记住密码");
        Txt(pcLogin, "ErrorText", "");
        Btn(pcLogin, "Login", "登录");
        Btn(pcLogin, "Register", "注册");
        Btn(pcLogin, "Forget", "忘记密码");
        Btn(pcLogin, "Guest", "游客登录");

        Transform pcRegister = Go(pcRoot.transform, "RegisterPanel", false).transform;
        Add<CUICtrl_RegisterPanel>(pcRegister.gameObject);
        Field(pcRegister, "Phone");
        Field(pcRegister, "Password");
        Field(pcRegister, "Name");
        Txt(pcRegister, "ErrorText", "");
        Btn(pcRegister, "Register", "注册");
        Btn(pcRegister, "Back", "返回");

        Transform pcFind = Go(pcRoot.transform, "FindPWDPanel", false).transform;
        Add<CUICtrl_FindPWDPanel>(pcFind.gameObject);
        Transform pcImage = Img(pcFind, "Image").transform;
        Btn(pcImage, "BackBtn", "返回");
        Field(pcImage, "Tel");
        Btn(pcImage, "Send", "发送验证码");
        Field(pcImage, "Code");
        Field(pcImage, "NewPWD");
        Btn(pcImage, "Reset", "重置密码");
        Transform pcError = Img(Go(pcFind, "ErrorPanel", false).transform, "Image").transform;
        Txt(pcError, "ErrorText", "");
        Btn(pcError, "Confirm", "确定");

        EventSystemRoot();
    }

    //---- Main
    static GameObject ChannelItemPrefab()
    {
        GameObject pcItem = CEngineHost.CreatePrefab("ChannelItem");
        Add<Image>(pcItem).sprite = Blank();
        Add<Button>(pcItem);
        CUICtrl_ChannelItem pcCtrl = Add<CUICtrl_ChannelItem>(pcItem);
        pcCtrl.m_pcDownloadSprite = Blank("Download");
        pcCtrl.m_pcNeedUpdataSprite = Blank("NeedUpdata");
        Txt(pcItem.transform, "Name", "");
        Img(pcItem.transform, "Image");
        Img(Go(pcItem.transform, "StatePanel", false).transform, "Icon");
        Btn(pcItem.transform, "Delete", "×", false);
        Txt(pcItem.transform, "Text", "", false);
        return pcItem;
    }

    static GameObject ARChannelItemPrefab()
    {
        GameObject pcItem = CEngineHost.CreatePrefab("ARChannelItem");
        Add<LayoutElement>(pcItem);
        Add<CUICtrl_ARChannelItem>(pcItem);
        Img(pcItem.transform, "Image");
        Txt(pcItem.transform, "MingZi", "");
        Txt(pcItem.transform, "BeiZhu", "");
        Txt(pcItem.transform, "RenQi", "");
        Btn(pcItem.transform, "Button", "添加");
        return pcItem;
    }

    static GameObject TypeBtnPrefab()
    {
        GameObject pcBtn = CEngineHost.CreatePrefab("TypeBtn");
        TypeBtn(pcBtn, "");
        return pcBtn;
    }

    //a channel type button: Text and Button on itself, GetChild(0) the "selected" marker
    static void TypeBtn(GameObject pcBtn, string pszName)
    {
        Add<Text>(pcBtn).text = pszName;
        Add<Button>(pcBtn);
        Add<CUICtrl_TypeBtnItem>(pcBtn);
        Img(pcBtn.transform, "Selected", false);
    }

    static GameObject MessageItemPrefab()
    {
        GameObject pcItem = CEngineHost.CreatePrefab("MessageItem");
        Add<Image>(pcItem).sprite = Blank();
        Add<Button>(pcItem);
        Add<LayoutElement>(pcItem);
        Add<CUICtrl_MessageItem>(pcItem);
        Txt(pcItem.transform, "Tital", "");
        Txt(pcItem.transform, "Time", "");
        return pcItem;
    }

    public static void BuildMain()
    {
        GameObject pcRoot = Go(null, "MSUIRoot");
        Add<AudioSource>(pcRoot);
        Add<CUICtrl_MSUIRoot>(pcRoot);
        Transform pcR = pcRoot.transform;

        //my AR channels
        Transform pcChannel = Go(pcR, "ChannelPanel").transform;
        Add<CUICtrl_ChannelPanel>(pcChannel.gameObject).m_pcChannelItemPrefab = ChannelItemPrefab();
        Transform pcContent = Chain(Img(pcChannel, "Image").transform, "ScrollRect", "ViewPoint", "ChannelContent");
        Add<GridLayoutGroup>(pcContent.gameObject);
        Btn(pcContent, "AddChannelBtn", "+ 添加AR");
        Transform pcTop = Go(pcChannel, "Top").transform;
        Txt(pcTop, "Title", "我的AR");
        Txt(pcTop, "Number", "0");
        Button pcDelete = Btn(pcTop, "Delete", null);
        pcDelete.GetComponent<Image>().sprite.name = "删除";
        Txt(pcDelete.transform, "Done", "完成", false);
        Dialog(pcChannel, "TipPanel", "", "删除", "取消");

        //the store
        Transform pcAR = Go(pcR, "ARPanel", false).transform;
        CUICtrl_ARPanel pcARCtrl = Add<CUICtrl_ARPanel>(pcAR.gameObject);
        pcARCtrl.m_pcARChannelItemPrefab = ARChannelItemPrefab();
        pcARCtrl.m_pcChannelTypeBtnPrefab = TypeBtnPrefab();
        pcARCtrl.m_pcPlaySprite = Blank("SoundOn");
        pcARCtrl.m_pcNoPlaySprite = Blank("SoundOff");
        GameObject pcLunBo = Go(pcAR, "LunBo");
        Add<RawImage>(pcLunBo);
        LunBo pcLunBoCtrl = Add<LunBo>(pcLunBo);
        pcLunBoCtrl.TextureList = new List<Texture> { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
        Transform pcTypeList = Go(pcAR, "TypeList").transform;
        Chain(pcTypeList, "ScrollView", "Viewport", "Layout", "Content");
        TypeBtn(Go(pcTypeList, "All"), "全部");
        Chain(Go(pcAR, "ChannelList").transform, "ScrollView", "Viewport", "Content");
        Btn(pcAR, "Sound", null);
        Btn(pcAR, "Help", "帮助");
        Dialog(pcAR, "TipPanel", "是否立即下载资源", "下载", "取消");

        //me
        Transform pcMine = Go(pcR, "MinePanel", false).transform;
        Add<CUICtrl_MinePanel>(pcMine.gameObject);
        Txt(pcMine, "Name", "");
        Btn(pcMine, "Message", "我的留言");
        Btn(pcMine, "Activate", "防伪验证");
        Btn(pcMine, "Password", "管理密码");
        Add<CUICtrl_UIBackBtnControl>(Btn(pcMine, "Back", "返回").gameObject);

        //messages
        Transform pcMsg = Go(pcR, "LeaveMessagePanel", false).transform;
        CUICtrl_MessagePanel pcMsgCtrl = Add<CUICtrl_MessagePanel>(pcMsg.gameObject);
        pcMsgCtrl.m_pcMessageItem = MessageItemPrefab();
        pcMsgCtrl.m_pcLeftSprite = Blank();
        pcMsgCtrl.m_pcRightSprite = Blank();
        Img(pcMsg, "BackImage");
        Btn(pcMsg, "CheckMessageBtn", "我的留言");
        Btn(pcMsg, "LeaveMessageBtn", "我要留言");
        Btn(pcMsg, "ReturnBtn", "返回");
        pcMsgCtrl.m_pcMessageArea = Chain(Go(pcMsg, "LeaveMessageList").transform, "ScrollView", "Viewport", "Content");
        Transform pcInfo = Go(pcMsg, "LeaveMessageInfo", false).transform;
        foreach (string psz in new[] { "Date", "Department", "Tital", "Content", "Reply" }) Txt(pcInfo, psz, "");
        Btn(pcInfo, "CloseBtn", "关闭");
        Transform pcSend = Go(pcMsg, "SendLeaveMessage", false).transform;
        Dropdown pcDropdown = Add<Dropdown>(Img(pcSend, "Dropdown").gameObject);
        pcDropdown.captionText = Txt(pcDropdown.transform, "Label", "意见反馈");
        Transform pcArea = Go(pcSend, "InputArea").transform;
        Field(pcArea, "Tital");
        Field(pcArea, "Content");
        Btn(pcSend, "SubmitBtn", "提交");

        //product code check: the camera scans a QR code, or the code is typed
        Transform pcActive = Go(pcR, "ActiveChannelPanel", false).transform;
        Add<CUICtrl_ActiveChannelPanel>(pcActive.gameObject);
        Btn(pcActive, "BackBtn", "返回");
        Add<EasyAR.ARIsEasyBehaviour>(Go(pcActive, "EasyAR"));
        Add<xuliezhen>(Img(pcActive, "Scan").gameObject).TextureList = Blanks(3);
        Field(pcActive, "CodeInput");
        Btn(pcActive, "ActiveBtn", "验证");
        Transform pcMsgBox = Img(pcActive, "MessagePanel", false).transform;
        Txt(pcMsgBox, "MessageText", "");
        Btn(pcMsgBox, "ConfirmBtn", "确定");
        Btn(pcMsgBox, "CancelBtn", "取消");

        //manager password
        Transform pcPwd = Go(pcR, "EnterPasswordPanel", false).transform;
        Add<CUICtrl_EnterPasswordPanel>(pcPwd.gameObject);
        Transform pcPwdContent = Go(pcPwd, "PasswordContent").transform;
        foreach (string psz in new[] { "FirstInput", "SecondInput", "ThirdInput", "FourthInput" }) Field(pcPwdContent, psz);
        Txt(pcPwdContent, "Text", "");
        Transform pcKeys = Go(pcPwd, "KeyBoard").transform;
        foreach (string psz in new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "Del", "0", "OK" }) Btn(pcKeys, psz, psz);
        Btn(pcPwd, "Back", "返回");

        Transform pcQR = Go(pcR, "QRScanPanel", false).transform;
        Add<CUICtrl_QRScanPanel>(pcQR.gameObject);
        Txt(pcQR, "Text", "扫描二维码");

        Transform pcLoad = Go(pcR, "LoadPanel", false).transform;
        Add<CUICtrl_LoadingPanel>(pcLoad.gameObject).m_pcSpriteList = Blanks(4);
        Img(pcLoad, "Image");
        Txt(pcLoad, "Text", "加载中...");

        //download prompt: the whole screen closes it, GetChild(1) is the dialog
        Transform pcUpdata = Btn(pcR, "UpdataTip", null, false).transform;
        Img(pcUpdata, "Mask");
        Transform pcUpdataImage = Img(pcUpdata, "Image").transform;
        Txt(pcUpdataImage, "Text", "是否下载资源？");
        Btn(pcUpdataImage, "Yes", "立即下载");
        Btn(pcUpdataImage, "No", "取消下载");

        //tab bar: GetChild(1) of each is the "selected" marker
        Transform pcTab = Go(pcR, "Tab").transform;
        string[] aszTabs = { "ARStroe", "AR商店", "MyAR", "我的AR", "Me", "我" };
        for (int i = 0; i < aszTabs.Length; i += 2)
        {
            Button pcTabBtn = Btn(pcTab, aszTabs[i], aszTabs[i + 1]);
            Img(pcTabBtn.transform, "Selected", false);
        }

        Dialog(pcR, "OutlinePanel", "您的账号已离线，是否重新登录？", "重新登录", "退出");
        Dialog(pcR, "LoginTipPanel", "", "登录", "取消");

        //help: the scene wires its own button to close it
        Button pcOperation = Btn(pcR, "OperationPanel", null, false);
        Txt(pcOperation.transform, "Text", "将摄像头对准识别图即可看到3D模型（点击关闭）");
        pcOperation.onClick.AddListener(() => pcOperation.gameObject.SetActive(false));

        EventSystemRoot();
    }

    //---- AR
    public static void BuildAR()
    {
        GameObject pcCamera = Go(null, "Main Camera");
        pcCamera.tag = "MainCamera";
        Add<Camera>(pcCamera);
        Add<size01>(pcCamera);
        Go(pcCamera.transform, "Cube");
        Go(pcCamera.transform, "RealityPlane").transform.localPosition = new Vector3(0, 0, 495);

        GameObject pcEasyAR = Go(null, "EasyAR");
        EasyAR.ARIsEasyBehaviour pcARIsEasy = Add<EasyAR.ARIsEasyBehaviour>(pcEasyAR);
        Add<EasyAR.EasyImageTrackerBehaviour>(Go(pcEasyAR.transform, "ImageTracker"));

        GameObject pcRoot = Go(null, "ASUIRoot");
        Add<GraphicRaycaster>(pcRoot);
        Add<CUICtrl_ASUIRoot>(pcRoot);
        Transform pcStudy = Go(pcRoot.transform, "StudyPanel").transform;
        Add<CUICtrl_StudyPanel>(pcStudy.gameObject);
        Btn(pcStudy, "BackBtn", "返回");
        Btn(pcStudy, "ChangeViewBtn", "切换视角");
        Btn(pcStudy, "PlayVoiceBtn", "播放语音");
        Btn(pcStudy, "TakePhoto", "拍照");
        Btn(pcStudy, "ChangeCamera", "切换摄像头");
        Btn(pcStudy, "Reset", "复位");
        Txt(pcStudy, "LoadingText", "模型加载中...");
        Txt(Img(pcStudy, "IdentifyBox").transform, "Text", "请将摄像头对准识别图");
        Add<Slider>(Go(Go(pcStudy, "Slider").transform, "Slider"));
        //the photo taken: the scene wires a tap on it to close it
        GameObject pcPhoto = Go(pcStudy, "Photo", false);
        Add<RawImage>(pcPhoto);
        Add<Button>(pcPhoto).onClick.AddListener(() => pcPhoto.SetActive(false));
        Dialog(pcRoot.transform, "OutlinePanel", "您的账号已离线，是否重新登录？", "重新登录", "退出");
        Transform pcProtect = Img(pcRoot.transform, "ProtectPanel", false).transform;
        Add<CUICtrl_AntiPanel>(pcProtect.gameObject);
        Txt(pcProtect, "EnterAnimation", "休息一下，保护眼睛");
        Txt(pcProtect, "LopAnimation", "休息一下，保护眼睛", false);

        Add<CGOCtrl_ASObjMgr>(Go(null, "ASObjMgr")).m_pcARIsEasy = pcARIsEasy;
        EventSystemRoot();
    }
}
