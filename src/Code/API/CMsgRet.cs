/*
 * Plain reply holder with result code, error text, ext, sid and fee as public fields.
 */
namespace OBVOLIX.FenraRa.GameData
{
	public class CMsgRet 
	{
		public int result;
		public string errmsg;
		public string ext;
		public string sid;
		public int fee;
	}
}
