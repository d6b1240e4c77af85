namespace ToolsFun
{
    using System.Web;

    /// <summary>
    /// 網頁訊息的摘要描述
    /// </summary>
    public class WebMsgFun
    {
        #region 訊息

        /// <summary>
        /// 以 JavaScript alert 將訊息直接寫入目前的回應
        /// </summary>
        /// <param name="strMsg">訊息</param>
        public static void Show(string strMsg)
        {
            // Encoding with quotes turns the message into one quoted JavaScript string, escaping
            // quotes and angle brackets.
            HttpContext.Current.Response.Write("<script type=\"text/javascript\">alert(" + HttpUtility.JavaScriptStringEncode(strMsg, true) + ");</script>");
        }

        #endregion
    }
}
