/*
 * HandleMsg reads a CMsg's protocol id and switches on it, but the switch has no cases and both
 * OnMsg handlers are empty, so every message passes through with no effect.
 */
using OBVOLIX.FenraRa.Tools;
namespace OBVOLIX.FenraRa.GameData
{
public class CProtendServerMsgHandler
{
    public CProtendServerMsgHandler()
    {
    }
    
    public void HandleMsg(CMsg pcMsg)
    {
        int n32MsgId = pcMsg.GetProtocalID();
        switch (n32MsgId)
        {
        }
    }

    public void OnMsg_UserAskBaseInfo(CMsg pcMsg)
    {
    }

    
    public void OnMsg_UserLogin(CMsg pcMsg)
    {
    }

};
}
