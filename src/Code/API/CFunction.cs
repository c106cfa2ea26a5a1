/*
 * Static helpers for the client. GetMsgData builds the JSON body of an SMS verification request
 * and signs it through StrToHash, which takes a SHA-256 digest of text and renders it as lowercase
 * hex with ByteArrayToHex. InstallAPK opens an APK file with Android's package installer through
 * Unity's Java bridge and reports the outcome as a bool. Nothing is kept between calls.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace OBVOLIX.FenraRa.GameData
{
	public class CFunction
	{
		public delegate void OnCallBack();
		public CFunction()
		{
			
		}
		/// <summary>
		/// 获取短信在网络传输的数据(sha256 Hash)
		/// </summary>
		/// <returns>The message data.</returns>
		/// <param name="phoneNumber">Phone number.</param>
		/// <param name="random">Random.</param>
		public static string GetMsgData(string phoneNumber,int random)
		{
			//时间就用int
			int utime = (int)((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds);
			// The body is built by concatenation. The random code appears both in the message text
			// and in the signed string, and utime (whole Unix seconds) feeds both the sig and the
			// time field, so the two always match.
			string json = "{\"tel\": {\"nationcode\": \"86\",\"mobile\": \"" + phoneNumber + "\"},\"type\": 0,\"msg\": \"【星河科技】本次验证码用于星河科技账号验证手机:";
			json = json + random + "（仅可使用一次，请勿外泄）\",\"sig\": \"" ;
			json = json +  StrToHash(string.Format("appkey=YOUR_APP_KEY&random={0}&time={1}&mobile={2}",random,utime,phoneNumber)) + "\",\"time\":";
			json = json + utime + ",\"extend\": \"\",\"ext\": \"\"}";
			return json;
		}

		private static string StrToHash(string str)
		{
			SHA256 mySHA256 = SHA256.Create();

			byte[] hashValue = mySHA256.ComputeHash(Encoding.UTF8.GetBytes(str));
			return ByteArrayToHex(hashValue);
		}
		private static string ByteArrayToHex(byte[] byteArray)
		{
			string hex_str = string.Empty;
			if (byteArray != null)
			{
				for (int i = 0; i < byteArray.Length; i++)
				{
					// Each byte becomes two lowercase hex digits, so a 32-byte SHA-256 digest
					// gives 64 characters; a null array gives an empty string.
					hex_str += byteArray[i].ToString("x2");
				}
			}
			return hex_str;
		}
		
		/// <summary>
		/// 安装apk 
		/// </summary>
		public static bool InstallAPK(string path,bool bReTry)
		{
			try
			{
				AndroidJavaClass intenttClass = new AndroidJavaClass("android.content.Intent");
			    string ACTION_VIEW = intenttClass.GetStatic<string>("ACTION_VIEW");
			    int FLAG_ACTIVITY_NEW_TASK = intenttClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");
				AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", new object[] { ACTION_VIEW });

				AndroidJavaObject file = new AndroidJavaObject("java.io.File", new object[] { path });

				AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
				AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("fromFile", file);
				intent.Call<AndroidJavaObject>("setDataAndType", uri, "application/vnd.android.package-archive");
			    // With bReTry false, the intent also gets FLAG_ACTIVITY_NEW_TASK and names a fixed
			    // installer activity; with true, both are left off and Android chooses the
			    // handler.
			    if (!bReTry)
			    {
                    intent.Call<AndroidJavaObject>("addFlags",FLAG_ACTIVITY_NEW_TASK);	
			        intent.Call<AndroidJavaObject>("setClassName", "com.android.packageinstaller", "com.android.packageinstaller.PackageInstallerActivity");
			    }

                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
				jo.Call("startActivity", intent);
                Debug.Log("Install New Apk Ok");
				return true;
			}
			catch (Exception e)
			{
			    // Any exception from the Java calls is logged together with bReTry and reported as
			    // false.
			    Debug.LogError("Error Install APK:" + e.Message + " -- " + e.StackTrace + "  bRetry=" + bReTry);
				return false;
			}
		}
		       

	}
}
