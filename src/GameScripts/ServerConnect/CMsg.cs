/*
 * CMsg adds a protocol ID, fixed at construction, to CMemBuffer_Normal; CNetConnector only holds a
 * message queue, which Close empties before returning 0.
 */
using System.Collections;

namespace OBVOLIX.FenraRa.Tools
{
	//带协议号的消息
	public class CMsg : CMemBuffer_Normal
	{
		int m_n32ProtocalID;

		public CMsg(int n32ProtocalID)
		{
			m_n32ProtocalID = n32ProtocalID;
		}

		public int GetProtocalID() { return m_n32ProtocalID; }
	}

	//服务器连接：代码里没有打开连接的地方，只有消息队列和关闭
	public class CNetConnector
	{
		Queue m_pcMsgQueue = new Queue();

		public Queue MsgQueue { get { return m_pcMsgQueue; } }

		public int Close()
		{
			m_pcMsgQueue.Clear();
			return 0;
		}
	}
}
