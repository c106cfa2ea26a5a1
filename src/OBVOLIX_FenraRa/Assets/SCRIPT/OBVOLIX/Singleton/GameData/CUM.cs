using System;
using System.Security.Cryptography;
using System.Timers;
using UnityEngine;
using LitJson;

namespace OBVOLIX.FenraRa.GameData
{    
    /// <summary>
    /// Holds one user's profile and login data. Each constructor fills a different subset of fields
    /// and leaves the rest at their defaults. ToJsonData turns most of the fields into one JSON
    /// object.
    /// </summary>
    public class CUser
    {
        //用户ID
        private int m_n32Id = 0;
        //登陆账号
        private string m_psUserAccount = null;        
        //密码
        private string m_psUserPassword = null;        
        //用户姓名
        private string m_psUserName = null;        
        //手机号码
        private string m_psUserPhone = null;
        //性别
        private bool m_bSex = false;       
        //出生日期           
        private int m_n32Birthday = 0;        
        //地区
        private string m_psArea = null;
        //登陆天数
        private int m_n32GameDay = 0;
        //登陆次数
        private int m_n32GameNum = 0;
        /// <summary>
        /// Set only by the third-party constructor or the UserID setter. It is kept apart from
        /// m_n32Id: this string is sent under "userID", while the integer goes under "t_id".
        /// </summary>
        private string m_psUserID = null;
        //第三方登陆类型
        private int m_n32Type = 0;
        //头像网络地址
        private string m_pszHeadimageUrl = null;
        //头像
        private Texture m_pcHeadimage = null;
        //MAC地址
        private string m_pszMacAddress = null;

        //本地登录注册
        public CUser(int id, string psPhone, string psPassword)        
        {                 
            // Local login and registration set only the id, phone and password. Account, name,
            // area and the other strings stay null, so ToJsonData writes them as empty strings.
            m_n32Id = id;              
            m_psUserPassword = psPassword;            
            m_psUserPhone = psPhone;        
        }

        //第三方登录
        public CUser(int id, string psUserID, int n32Type)
        {
            // Third-party login sets only the id, the third-party id string and the type. Phone,
            // password and the other profile strings stay null, and they serialize as "".
            m_n32Id = id;
            m_psUserID = psUserID;
            m_n32Type = n32Type;
        }

        public CUser(string psAccount, string psPassword,string psName,string psPhone, bool bSex,int n32birthday, string psarea)
        {
            // The full-profile constructor takes no id and sets it to 0. It is the only
            // constructor that sets the account, name, sex, birthday and area.
            m_n32Id = 0;              
            m_psUserPassword = psPassword;
            m_psUserAccount = psAccount;   
            m_psUserName = psName;
            m_psUserPhone = psPhone;                   
            m_bSex = bSex;                    
            m_n32Birthday = n32birthday; 
            m_psArea = psarea;          
        }

        /// <summary>
        /// Only stored here. ToJsonData does not write the head image URL.
        /// </summary>
        public string HeadimageUrl
        {
            set
            {
                m_pszHeadimageUrl = value;
            }
            
            get
            {
                return m_pszHeadimageUrl;
            }
        }

        /// <summary>
        /// Holds the loaded head image as a Unity Texture. It is never serialized, so it exists
        /// only in memory.
        /// </summary>
        public Texture HeadImage
        {
            set
            {
                m_pcHeadimage = value;
            }

            get
            {
                return m_pcHeadimage;
            }
        }

        //用户ID
        public int ID
        {
            set
            {
                m_n32Id = value;
            }
            get
            {
                return m_n32Id;
            }
        }

        //第三方登陆类型
        public int Type
        {
            set
            {
                m_n32Type = value;
            }

            get
            {
                return m_n32Type;
            }
        }

        //第三方ID获取
        public string UserID
        {
            set
            {
                m_psUserID = value;
            }
            get
            {
                return m_psUserID;
            }
        }

        //密码
        public string Password
        {
            set
            {
                m_psUserPassword = value;
            }
            get
            {
                return m_psUserPassword;
            }
        }

        //用户账号
        public string Account
        {
            set
            {
                m_psUserAccount = value;
            }
            get
            {
                return m_psUserAccount;
            }
        }

        //用户手机号
        public string UserPhone
        {
            set
            {
                m_psUserPhone = value;
            }
            get
            {
                return m_psUserPhone;
            }
        }

        //用户姓名
        public string UserName
        {
            set
            {
                m_psUserName = value;
            }
            get
            {
                return m_psUserName;
            }
        }

        //性别
        public bool Sex
        {
            set
            {
                m_bSex = value;
            }
            get
            {
                return m_bSex;
            }
        }

        //出生日期
        public int Birthday
        {
            set
            {
                m_n32Birthday = value;
            }
            get
            {
                return m_n32Birthday;
            }
        }

        //地区
        public string Area
        {
            set
            {
                m_psArea = value;
            }
            get
            {
                return m_psArea;
            }
        }

        //登陆天数
        public int GameDay
        {
            // Not written by ToJsonData. It changes only through this setter.
            set
            {
                m_n32GameDay = value;
            }
            get
            {
                return m_n32GameDay;
            }
        }

        //登陆次数
        public int GameNum
        {
            // Like GameDay, it is never serialized.
            set
            {
                m_n32GameNum = value;
            }
            get
            {
                return m_n32GameNum;
            }
        }

        //MAC地址
        public string MacAddress
        {
            set
            {
                m_pszMacAddress = value;
            }
            get
            {
                return m_pszMacAddress;
            }
        }


        /// <summary>
        /// Builds the JSON text by string concatenation with a fixed key order. Integers are
        /// appended unquoted. Each string field goes through LitJson's JsonMapper.ToJson, which
        /// quotes and escapes it. For example, a CUser(5, "138", "pw") produces
        /// {"t_id":5,"t_longin":"","t_pwd1":"pw","t_phone":"138","t_name":"","userID":"","birthday":0,"type":0,"area":"","macAddress":"","sex":0}.
        /// </summary>
        public string ToJsonData()
        {
            //序列化
            string pszJson = "{" + "\"t_id\":";
            // Reads through the ID property. That property returns m_n32Id unchanged, so the id
            // comes out as a bare number.
            pszJson += this.ID;          
            // The key is spelled "t_longin" and carries the account field. The name differs from
            // the property, so match the receiver's spelling when editing.
            pszJson += ",\"t_longin\":";
            if (this.m_psUserAccount != null)
            {
                pszJson += JsonMapper.ToJson(this.m_psUserAccount);
            }
            else
            {
                // A null string becomes an empty quoted string rather than JSON null or a missing
                // key. Every key is therefore always present with a string value.
                pszJson += "\"" + "\"";
            }
            pszJson += ",\"t_pwd1\":";
            if (this.m_psUserPassword != null)
            {
                 pszJson += JsonMapper.ToJson(this.m_psUserPassword);
            }
            else
            {
                pszJson += "\"" + "\"";
            }
            pszJson += ",\"t_phone\":";
            if (this.m_psUserPhone != null)
            {
                 pszJson += JsonMapper.ToJson(this.m_psUserPhone);
            }
            else
            {
                pszJson += "\"" + "\"";
            }
            pszJson += ",\"t_name\":";
            if (this.m_psUserName != null)
            {
                 pszJson += JsonMapper.ToJson(this.m_psUserName);
            }
            else
            {
                pszJson += "\"" + "\"";
            }
            pszJson += ",\"userID\":";
            if (this.m_psUserID != null)
            {
                pszJson += JsonMapper.ToJson(this.m_psUserID);
            }
            else
            {
                pszJson += "\"" + "\"";
            }
            pszJson += ",\"birthday\":";
            // Birthday is an int written as a raw number, with no date formatting. For example, a
            // stored 0 appears as "birthday":0.
            pszJson += this.m_n32Birthday;
            pszJson += ",\"type\":";
            // The third-party type is written as a number. It is 0 unless the third-party
            // constructor or the Type setter changed it.
            pszJson += m_n32Type;
             pszJson += ",\"area\":";
            if (this.m_psArea != null)
            {
                pszJson += JsonMapper.ToJson(this.m_psArea);
            }
            else
            {
                pszJson += "\"" + "\"";
            }
            pszJson += ",\"macAddress\":";
            // The MAC address has no constructor parameter. It reaches the JSON only if the
            // MacAddress setter was called before serializing, and otherwise it is "".
            if (this.m_pszMacAddress != null)
            {
                pszJson += JsonMapper.ToJson(this.m_pszMacAddress);
            }
            else
            {
                pszJson += "\"" + "\"";
            }
            pszJson += ",\"sex\":";
            // The bool is written as 1 for true and 0 for false, not as JSON true or false. For
            // example, Sex = true gives "sex":1.
            if (this.m_bSex)
            {
                pszJson += 1;
            }
            else
            {
                pszJson += 0;
            }

            // Closes the object. Every key above is appended unconditionally, so the output always
            // has the same eleven keys in the same order.
            pszJson += "}";
            return pszJson;
        }
    }

    /// <summary>
    /// A plain holder for one account string and one head image string per third-party provider. It
    /// has no logic, and none of its members read each other.
    /// </summary>
    public class ThirdAccountID {       
        //第三方账号,直接跳转
        private string m_pszQQ;
        //头像
        private string m_pszHeadImg_QQ;
        /// <summary>
        /// Filled only through the WeChat setter. It stays null until then.
        /// </summary>
        private string m_pszWeChat;
        //头像
        private string m_pszHeadImg_WeChat;
        /// <summary>
        /// Filled only through the Sina setter. Like the others, it stays null until it is set.
        /// </summary>
        private string m_pszSina;
        //头像
        private string m_pszHeadImg_Sina;

        /// <summary>
        /// Leaves all six strings null. Callers set each one through its property.
        /// </summary>
        public ThirdAccountID()
        {

        }
        public string QQ
        {
            set
            {
                m_pszQQ = value;
            }
            get
            {
                return m_pszQQ;
            }
        }
        public string WeChat
        {
            set
            {
                m_pszWeChat = value;
            }
            get
            {
                return m_pszWeChat;
            }
        }
        public string Sina
        {
            set
            {
                m_pszSina = value;
            }
            get
            {
                return m_pszSina;
            }
        }

        public string HeadImg_QQ
        {
            set
            {
                m_pszHeadImg_QQ = value;
            }
            get
            {
                return m_pszHeadImg_QQ;
            }
        }

        public string HeadImg_WeChat
        {
            set
            {
                m_pszHeadImg_WeChat = value;
            }
            get
            {
                return m_pszHeadImg_WeChat;
            }
        }

        public string HeadImg_Sina
        {
            set
            {
                m_pszHeadImg_Sina = value;
            }
            get
            {
                return m_pszHeadImg_Sina;
            }
        }
    }
}
