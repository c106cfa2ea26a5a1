/*
 * Holds the shared enumerations for game data: game states, a numeric constant, error codes,
 * message ids between the client and the game server and between the main and loading threads, a
 * log event category and channel categories. The enums have no behaviour of their own. Their
 * numeric values matter where one range is built from another, as in the error-code and message-id
 * ranges below.
 */
namespace OBVOLIX.FenraRa.GameData
{
    //游戏状态
    public enum EGameState
    {
        eGameState_Init,
        eGameState_Login,
        eGameState_Main,
        eGameState_AR,
        eGameState_Coloring3D,
    }

    /// <summary>
    ///     常数
    /// </summary>
    public enum EConst
    {
        eEConst_ErrorCodeInterval = 0x10000, //65536
    }

    public enum EErrorCode
    {
        /// <summary>
        /// Failure codes start at -65536 and each following member counts up by one, so
        /// eEC_CannotFindProperLandingPoint is -65535. eEC_ConstInvalid is pinned to -1 and eNormal
        /// to 0, and the members after eNormal are positive, from eEC_OperatePending at 1 to
        /// eEC_NullUser at 5.
        /// </summary>
        eEC_Base_Begin = -(int)EConst.eEConst_ErrorCodeInterval,
        eEC_CannotFindProperLandingPoint,
        eEC_GOState_Passive,
        eEC_CanNotSwitchState,
        eEC_ZeroMoveSpeed,
        eEC_NoneTowardsFrames,
        eEC_NullGameObject,
        eEC_CannotFindTheFile,
        eEC_InvalidPos,
        eEC_InvalidCellIdx,
        eEC_InvaludCurCellIdx,
        eEC_NullIsland,
        eEC_NullPointer,
        eEC_InvalidCellNum,
        eEC_InvalidBeginPos,
        eEC_InvalidEndPos,
        eEC_TargetCellIsObstructed,
        eEC_InvalidGOState,
        eEC_NullSkillRunTimeData,
        eEC_SkillCDTime,
        eEC_InvalidSkillState,
        eEC_SkillTimeWait,
        eEC_InvaludCellNum,
        eEC_TheListIsEmpty,
        eEC_NoValidPath,
        eEC_CanNotObstructCellList,
        eEC_CannotFindAValidPath,
        eEC_Blocked,
        eEC_TheTargetInfoExist,
        eEC_TheTargetInfoDoNotExist,
        eEC_TheChanelInfoExist,
        eEC_TheChanelInfoDoNotExist,
        eEC_TheHandlerIsBusy,
        eEC_TheMessageExist,
        eEC_ConstInvalid = -1, //err恒定小于0
        eNormal = 0,
        eEC_OperatePending,
        eEC_LoadConfigFileFail,
        eEC_InvalidNetState,
        eEC_NoneNetConnector,
        eEC_InvlaidTxtResource,
        eEC_NullUser,
    }


    internal enum EMsgToGS_FromGC
    {
        /// <summary>
        /// Begin takes EMsgSerSpace's value 0x2000, which is 8192, so AskPing at 8193 is the first
        /// id after it.
        /// </summary>
        eMsgToGSToCSFromGC_Begin = (int)EMsgSerSpace.eMsgSerSpace,

        eMsgToGSToCSFromGC_AskPing = 8193,
        eMsgToGSToCSFromGC_AskRegiste = 8194,
        eMsgToGSToCSFromGC_AskLogin = 8195,
        eMsgToGSToCSFromGC_AskLogout = 8196,
        eMsgToGSToCSFromGC_AskBuyShopItem = 8197,
    }

    internal enum EMsgToGC_FromGS
    {
        //gs->gc
        eMsgToGCFromGS_Begin = 0,
        /// <summary>
        /// Unnumbered members follow Begin at 0, so PingRet is 1 and End is 7.
        /// </summary>
        eMsgToGCFromGS_PingRet,
        eMsgToGCFromGS_NotifyUserBaseInfo,
        eMsgToGCFromGS_NotifySystemAnnounce,
        eMsgToGCFromGS_NotifyNetClash,
        eMsgToGCFromGS_AskRet,
        eMsgToGCFromGS_NotifyServerUTCMilsec,

        eMsgToGCFromGS_End,
    }


    internal enum EMsgToMainThread
    {
        eMsgToMainThread_Begin = 0,
        eMsgToMainThread_LoadFramesCfgRet,
        eMsgToMainThread_End
    }

    internal enum EMsgToLoadingThread
    {
        eMsgToLoadingThread_Begin = 0,
        eMsgToLoadingThread_LoadFramesCfg,
        eMsgToLoadingThread_End
    }

    internal enum ELogEventCate
    {
        eLogEventCate_MoveObj = 0
    }

    internal enum EMsgSerSpace
    {
        eMsgSerSpace = 0x2000,
    }

    public enum EChanelCate
    {
        //无障碍模型
        eChanelCate_None = 0,
        //第一个频道
        eChanelCate_First = 1,
    }
}
