/*
 * A message record with id, user id, title, content, reply, time and department. ToJsonData writes
 * it out by hand as a JSON object string, and Escape makes each string value fit between quotes.
 */
using LitJson;

namespace OBVOLIX.FenraRa.GameData
{
    /// <summary>
    /// 信息
    /// </summary>
    public class CMessage
    {
    	#region private
        /// <summary>
        /// Id
        /// </summary>
        private uint m_un32Id;
        public uint Id
        {
        	get{return m_un32Id; }
        	set{ m_un32Id = value;}
        }


        private uint m_un32UserId;

        public uint UserId
        {
            get { return m_un32UserId; }
            set { m_un32UserId = value; }
        }

        private string m_pszTital;
        
        /// <summary>
        /// Gets or sets the tital.
        /// </summary>
        /// <value>The tital.</value>
        public string Tital
        {
            get { return m_pszTital; }
            set { m_pszTital = value; }
        }

        private string m_pszContent;
        
        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>The content.</value>
        public string Content
        {
            get { return m_pszContent; }
            set { m_pszContent = value; }
        }

        private string m_pszReplyt;
        
        /// <summary>
        /// Gets or sets the replyt.
        /// </summary>
        /// <value>The replyt.</value>
        public string Replyt
        {
            get { return m_pszReplyt; }
            set { m_pszReplyt = value; }
        }

        private string m_pszTime;
        public string Time
        {
            get { return m_pszTime; }
            set { m_pszTime = value; }
        }

        /// <summary>
        /// 举报的是谁 如：通道编号:1，靶编号：2 
        /// </summary>
        private string m_pszDepartment;
        
        /// <summary>
        /// 举报的是谁 如：通道编号:1，靶编号：2 
        /// </summary>
        public string Department
        {
            get { return m_pszDepartment; }
            set { m_pszDepartment = value; }
        }
        
        /// <summary>
        /// Numbers are written bare and strings inside quotes, with a null string written as empty
        /// quotes. For Id 5, UserId 7 and every string null, the result is
        /// {"id":5,"userId":7,"tital":"","content":"","replyt":"","time":"","department":""}.
        /// </summary>
        public string ToJsonData()
        {
            string pszJsonData = "{\"id\":";
            pszJsonData += Id;
            pszJsonData += ",\"userId\":";
            pszJsonData += UserId ;
            // Keys follow the property names in lower camel case, tital and replyt included, so
            // renaming a key changes the output format.
            pszJsonData += ",\"tital\":\"";
            if (null == Tital)
            {
                pszJsonData += string.Empty;
            }
            else
            {
                pszJsonData += Escape(Tital);
            }
            pszJsonData += "\",\"content\":\"";
            if (null == Content)
            {
                pszJsonData += string.Empty;
            }
            else
            {
                pszJsonData += Escape(Content);
            }
            pszJsonData += "\",\"replyt\":\"";
            if (null == Replyt)
            {
                pszJsonData += string.Empty;
            }
            else
            {
                pszJsonData += Escape(Replyt);
            }

            pszJsonData += "\",\"time\":\"";
            if (null == Time)
            {
                pszJsonData += string.Empty;
            }
            else
            {
                pszJsonData += Escape(Time);
            }

            pszJsonData += "\",\"department\":\"";
            if (null == Department)
            {
                pszJsonData += string.Empty;
            }
            else
            {
                pszJsonData += Escape(Department);
            }
            pszJsonData += "\"}"; 
            return pszJsonData;
        }

        //the text as it stands between the quotes of a JSON string
        static string Escape(string psz)
        {
            // LitJson writes the string as a quoted JSON literal with its special characters
            // escaped, and dropping the first and last character removes the outer quotes. For
            // example, a"b is written as "a\"b" and returned as a\"b, and an empty string yields
            // an empty result.
            string pszJson = JsonMapper.ToJson(psz);
            return pszJson.Substring(1, pszJson.Length - 2);
        }
        #endregion
    }
}
