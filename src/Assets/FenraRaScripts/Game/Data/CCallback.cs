using UnityEngine;

#region 时间系统

//回调委托
public delegate void Callback();

//回调委托
public delegate void Callback<T>(T arg1);

//回调委托
public delegate void Callback<T, U>(T arg1, U arg2);

//回调委托
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

//回调委托
public delegate void Callback<T, U, V, X>(T arg1, U arg2, V arg3, X arg4);

//回调委托
public delegate void Callback<T, U, V, X, Y>(T arg1, U arg2, V arg3, X arg4, Y arg5);

//回调委托
public delegate void Callback<T, U, V, X, Y, Z>(T arg1, U arg2, V arg3, X arg4, Y arg5, Z arg6);
#endregion

//自定义事件
enum EGameEvent
{
    //出现错误
    eGameEvent_ErrorStr=1,
    //显示登录界面
    eGameEvent_ShowLoginPanel = 2,
    //显示注册界面
    eGameEvent_ShowRegisterPanel = 3,
    //显示找回密码界面
    eGameEvent_ShowFindPWDPanel = 4,
    //显示主界面
    eGameEvent_ShowMainPanel = 5,
    //显示健康界面
    eGameEvent_ShowAntiFatiguePanel = 6,
    //显示频道界面
    eGameEvent_ShowChannelPanel = 7,
    //显示AR频道界面
    eGameEvent_ShowARChannelPanel = 8,
    //显示管理界面
    eGameEvent_ShowManagerPanel = 9,
    //显示设置界面
    eGameEvent_ShowOptionPanel = 10,
    //显示输入口令界面
    eGameEvent_ShowEnterPassWordPanel = 11,
    //显示学习界面
    eGameEvent_ShowStudyPanel = 12,
    //显示二维码界面
    eGameEvent_ShowQRScenePanel = 13,
    //显示我的主界面
    eGameEvent_ShowMinePanel = 14,
    //显示留言界面
    eGameEvent_ShowLeaveMessagePanel = 15,
    //当目标找到时
    eGameEvent_TargetFound = 16,
    //当目标丢失时
    eGameEvent_TargetLost = 17,
    //当重置按钮按下时
    eGameEvent_OnClickResetBtn=18,
    //当缩放按钮被按下时
    eGameEvent_ZoomTarget=19,
    //当缩放按钮被按下时
    eGameEvent_ShrinkTarget=20,
    //当设置模型的大小时
    eGameEvent_SetModelSize=21,
    //当旋转模型的时候
    eGameEvent_RatateModel=22,
    //当设置模型的位置的时候
    eGameEvent_OnSliderValueChanged=23,
    //复位target
    eGameEvent_ResetTarget=24,
    //频道列表参考
    eGameEvent_ChannelList=25,
    //频道分类列表刷新
    eGameEvent_ChannelTypeList=26,
    //激活频道信息返回
    eGameEvent_ActiveChannelRet=27,
    //当上传图片到服务器成功之后
    eGameEvent_UploadChannelImageComplete=28,
    //当上传频道信息到服务器成功之后
    eGameEvent_UploadChannelComplet=29,
    //显示激活频道信息panel（点击新增频道按钮）
    eGameEvent_ShowActiveChannelInfoPanel=30,
    //当退出激活频道
    eGameEvent_ExitActiveChannelPanel=31,
    //显示错误信息panel
    eGameEvent_ShowErrorPanel=32,
    //当查看详情被点击的时候
    eGameEvent_ViewDetailed=33,
    //当加载开始
    eGameEvent_StartLoad=34,
    //当单个频道加载成功
    eGameEvent_LoadOneCompplete=35,
    //当所有频道加载成功
    eGameEvent_LoadAllCompplete=36,
    //当二维码下载成功后
    eGameEvent_DownQrCodeComplete=37,
    //当重置密码返回结果时
    eGameEvent_ResetPWDRet=38,
    //当获取验证码返回结果时
    eGameEvent_VerifyPhoneRet=39,
    //当上传频道信息成功后
    eGameEvent_UploadTargetStart=40,
    //当上传一个频道信息成功后
    eGameEvent_UploadTargetOne=41,

    //为了离线功能而增加的3种消息
    //当加载ARChannel成功时发的消息，通知编辑器版本刷新 频道信息
    eGameEvent_UpdateChannelResource=42,
    //当退出Ar界面时触发的时间
    eGameEvent_ExitARSceen=43,
    //当添加频道触发事件
    eGameEvent_AddChannel= 44,
    //添加频道返回事件
    eGameEvent_AddChannelRet=45,
    /// <summary>
    /// Every member has an explicit value, running from 1 to 114 with no gaps or repeats. A new
    /// event should take 115 so that existing values keep their meaning.
    /// </summary>
    eGameEvent_DelChannelRet = 46,
    //清空频道结果
    eGameEvent_CleanChannelRet=47,
    
    //当 类型按钮被点击的时候
    eGameEvent_OnClickChannelTypeBtn = 48,
    
    /// <summary>
    /// Channel click and its cancel use the consecutive values 49 and 50.
    /// </summary>
    eGameEvent_OnClickChannnel = 49,
    eGameEvent_OnClickChannnelCancel = 50,

    // 显示更新对话框
    eGameEvent_ShowUpdataTip = 51,
    // 显示提示
    eGameEvent_ShowTipPanel = 52,
    // 掉线提示
    eGameEvent_Outline = 53,
    // 系统提示
    eGameEvent_ShowLoginTipPanel = 54,
    eGameEvent_NotifyVersion = 55,

    /// <summary>
    /// Result events pass their payload through the listener's Callback type. Adding and removing a
    /// listener must name the same type arguments, as the study panel does for TargetFound with
    /// uint, AssetBundle and Transform.
    /// </summary>
    eGameEvent_LoginRet = 56,
    eGameEvent_RegisterRet = 57,
    eGameEvent_UpdateUserRet = 58,
    //当在校园手机踩中目标
    eGameEvent_TouchTarget = 59,
    //上传留言结果
    eGameEvent_SubmitMessageRet = 60,
    //关闭加载动画
    eGameEvent_CloseLoadingPanel = 61,

    eGameEvent_UpdateApp = 62,
    //播放语音
    eGameEvent_PlayVoice=63,
    //播放动画
    eGameEvent_PlayAnimation=64,

    //换摄像头
    eGameEvent_ChangeCamera=65,
    //切换视角
    eGameEvent_ChangeView=66,
    //重置
    eGameEvent_Reset=67,
    //初始化目标开始，开始加载模型
    eGameEvent_InitTargetStart=68,
    //初始化目标完成，结束加载模型
    eGameEvent_InitTargetComplete=69,

    //进入守护模式
    eGameEvent_EnterProtect = 70,

    /// <summary>
    /// This is the last member before the coloring-scene group, which starts at ClearMemory = 72.
    /// </summary>
    eGameEvent_VerifySetPWD = 71,



    //进入涂色场景的自定义事件
    //清空内存
    eGameEvent_ClearMemory=72,
    //开始盒子拖动地貌
    eGameEvent_BeginDragTerrain=73,
    //结束盒子拖动地貌
    eGameEvent_EndDragTerrain=74,
    //选中部队
    eGameEvent_SelectGU=75,
    //通知游戏对象行军到目标点
    eGameEvent_DeliverTroop=76,
    //地形文件加载成功
    eGameEvent_LoadingFileSuccess=77,
    //集结点
    eGameEvent_RallyPoint=78,
    //选中对象改变
    eGameEvent_SelectBrush=79,

    //开始选中笔
    eGameEvent_BeginBrushGrid=80,
    //停止选中笔
    eGameEvent_EndBrushGrid=81,
    //创建网格
    eGameEvent_CreateGrid=82,

    /// <summary>
    /// Paired with OpenPlanes at 84; the two take consecutive values.
    /// </summary>
    eGameEvent_SavePlanes=83,
    //载入平面
    eGameEvent_OpenPlanes=84,
    //游戏对象死亡
    eGameEvent_GameObjectDied=85,
    //游戏胜败
    eGameEvent_FightOver=86,
    //当战斗界面全部战斗完毕后
    eGmaeEvent_Fade=87,
    //向战舰上传兵
    eGameEvent_DeliverBattleShip=88,
    //显示选择关卡面板
    eGameEvent_ShowSelectedLevelPanel=89,
    //刷新用户界面
    eGameEvent_RefreshUserPanel=90,
    //加载地图
    eGameEvent_LoadMap=91,

    //显示开始地图
    eGameEvent_ShowMap=92,
    //选中OGCtrlGameObject对象
    eGameEvent_SelectAGOCtrlGameObject=93,
    //颜色改变
    eGameEvent_SelectColorChange=94,
    //拖拽移动AGOCtrlGameObject对象
    eGameEvent_DragMoveAGOCtrlGameObject=95,
    //交换AGOCtrlGameObject
    eGameEvent_SwapAGOCtrlGameObject=96,
    //添加AGo对象
    eGameEvent_AddAGOCtrlGameObject=97,
    //移除AGo对象
    eGameEvent_RemoveAGOCtrlGameObject=98,

    //播放动画
    eGameEvent_PlayEffect=99,

    //关闭按钮面板
    eGameEvent_CloseButtonPanel=100,
    //关闭信息弹出面板
    eGameEvent_ClosePopInformationPanel=101,
    //关闭某个ui面板
    eGameEvent_ClostUIPanel=102,
    //检测资源状态
    eGameEvent_CheckResourceState=103,
    //用户界面播放特效
    eGameEvent_UserPanelPlayEffect=104,
    //战舰能量发生改变
    eGameEvent_BattleShipEngryChange=105,
    //点击建筑
    eGameEvent_SelectBuild=106,
    //摄像机震动
    eGameEvent_ShakeCamera=107,
    //选中场景对象
    eGameEvent_SelectGOCtrlGameObjectInInvestigationScene=108,
    //刷新批量按钮
    eGameEvent_RefreshBatchButton=109,
    //游戏状态发生改变
    eGameEvent_GameStateChanged=110,
    //进入世界地图
    eGameEvent_EnterWorldMap =111,
    //选中关卡
    eGameEvent_SelectLevel =112,
    //拖动
    eGameEvent_DragMove=113,
    //敌人召唤战舰
    eGameEvent_FightBack =114,

}
