/*
 * Serves a search page that lists files from a configured folder for download. Page_Load checks
 * the MenuID query value against the menu data and reads an optional FileNameInitLen value from
 * that menu's mode string. It keeps that value in a field, and GetGBAList later uses it to skip a
 * fixed prefix in each file name. The search button and grid paging both call GetGBAList. That
 * method reads the folder again, builds a DataTable of file rows, filters it with an expression
 * built from the three text boxes and binds the sorted matches to the grid.
 */
namespace UI.GBATxt.Web
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using DB.SystemData.DAT;
    using ToolsFun;

    /// <summary>
    /// GBAText 的摘要描述
    /// </summary>
    public partial class GBAText : System.Web.UI.Page
    {
        #region 全域變數

        private string strDefMenuID = "";
        /// <summary>
        /// Number of prefix characters skipped before the date and number parts of a file name;
        /// stays 0 when the mode string has no FileNameInitLen key.
        /// </summary>
        private int intDefFileNameInitLen = 0; // 檔名是否有關卡機代號分析

        #endregion

        #region 事件

        /// <summary>
        /// Runs on every request, postbacks included, so the access check and the prefix length are
        /// settled before any button handler runs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            strDefMenuID = Request.QueryString["MenuID"];

            if (strDefMenuID != "")
            {
                SortedList list = SysDataDT.GetMenuModeDT(strDefMenuID, null);
                // A blank PK_MnuNo means the menu lookup returned no entry, and Response.End stops
                // the page before any handler can run.
                if (string.Concat(list["PK_MnuNo"]) == "")
                {
                    WebMsgFun.Show("您沒有權限進入此單元。");
                    Response.End();
                }
                else
                {
                    string strModeValue = list["mnuMode"].ToString();

                    // The mode string is a list of key=value pairs, e.g. "FileNameInitLen=2&X=1"
                    // gives intDefFileNameInitLen = 2; the key is matched case-insensitively and a
                    // non-numeric value sets the field to 0.
                    string[] strMode = strModeValue.Split('&');

                    foreach (string str in strMode)
                    {
                        if (str.Split('=')[0].ToLower() == "FileNameInitLen".ToLower())
                        {
                            int.TryParse(str.Split('=')[1], out intDefFileNameInitLen);
                        }
                    }
                }
            }
            else
            {
                WebMsgFun.Show("您沒有權限進入此單元。");
                Response.End();
            }
        }

        /// <summary>
        /// 取得GBA檔案
        /// </summary>
        private void GetGBAList()
        {
            // At least one box must be filled; otherwise only a message is shown and the grid
            // keeps whatever it last displayed.
            if ((this.txtLotNumber.Text.Trim() != "") || (this.txtDate.Text.Trim() != "") || (this.txtNumber.Text.Trim() !=""))
            {
                //將GBA檔案列出來讓其下載
                string path = System.Configuration.ConfigurationManager.AppSettings["fileplace"];

                if (!string.IsNullOrEmpty(path))
                {
                    // A leading "~" marks an application-relative path, which is mapped to a
                    // physical folder before use.
                    if (!string.IsNullOrEmpty(path) && path.Substring(0, 1) == "~")//如果此目錄下的第一個字碼是～，則表示該路徑是使用相對路徑方式
                    {
                        path = this.Server.MapPath(path);
                    }
                    // Creating a missing folder lets GetFiles return an empty array instead of
                    // throwing DirectoryNotFoundException.
                    if (!Directory.Exists(path))//如果該目錄不存在，就新增一個目錄
                    {
                        Directory.CreateDirectory(path);
                    }

                    //建立DirecotryInfo(字串)物件︰
                    DirectoryInfo dir = new DirectoryInfo(path);
                    //取得目錄下所有檔案之FileInfo物件︰
                    FileInfo[] fileinfo = dir.GetFiles(); //檔案名稱 
                    DataTable dt = new DataTable();
                    // 首先，定義資料表的第一個欄位ID
                    DataColumn dcFileID = new DataColumn();
                    dcFileID.DataType = Type.GetType("System.Int32");
                    dcFileID.ColumnName = "txtFileID";
                    dt.Columns.Add(dcFileID);
                    // 定義資料表的第二個欄位 fileName
                    dcFileID = new DataColumn();
                    dcFileID.DataType = Type.GetType("System.String");
                    dcFileID.ColumnName = "txtFileName";
                    dt.Columns.Add(dcFileID);

                    dcFileID = new DataColumn();
                    dcFileID.DataType = Type.GetType("System.String");
                    dcFileID.ColumnName = "txtURL";
                    dt.Columns.Add(dcFileID);

                    dcFileID = new DataColumn();
                    dcFileID.DataType = Type.GetType("System.String");
                    dcFileID.ColumnName = "txtUpdateDate";
                    dt.Columns.Add(dcFileID);

                    // 定義資料表的第五個欄位 txtNewDate
                    dcFileID = new DataColumn();
                    dcFileID.DataType = Type.GetType("System.String");
                    dcFileID.ColumnName = "txtNewDate";
                    dt.Columns.Add(dcFileID);

                    int i = 0;
                    foreach (FileInfo fi in fileinfo)
                    {
                        DataRow dr = dt.NewRow();
                        // IDs follow the order GetFiles returns, not the final sorted order shown
                        // in the grid.
                        dr["txtFileID"] = (i + 1);

                        dr["txtFileName"] = Path.GetFileNameWithoutExtension(fi.FullName);

                        dr["txtURL"] = Path.GetFileName(fi.FullName);

                        // The date shown is the file's last access time, formatted as text.
                        dr["txtUpdateDate"] = fi.LastAccessTime.ToString("yyyy/MM/dd HH:mm:ss");

                        // Sort key: the name without extension minus its first two characters, so
                        // "AB20101005" sorts by "20101005".
                        dr["txtNewDate"] = Path.GetFileNameWithoutExtension(fi.FullName).Remove(0, 2);

                        dt.Rows.Add(dr);
                        i++;
                    }

                    string strFilter = "";
                    int.TryParse(intDefFileNameInitLen.ToString(), out intDefFileNameInitLen);

                    int intNumber;
                    // A non-numeric number box leaves intNumber at 0.
                    int.TryParse(txtNumber.Text.Trim(), out intNumber);

                    // The lot number, when filled, decides the filter alone; otherwise date,
                    // number or both apply. DataColumn SUBSTRING is 1-based, so
                    // intDefFileNameInitLen + 1 is the first character after the prefix.
                    if (txtLotNumber.Text.Trim() != "")
                    {
                        strFilter = "(SUBSTRING(txtFileName," + (intDefFileNameInitLen+1) + ", Len(txtFileName)) like '%" + EscapeLikeValue(txtLotNumber.Text.Trim()) + "%')";
                    }
                    else if (txtDate.Text.Trim() == "" && txtNumber.Text.Trim() != "")
                    {
                        // With prefix 2 and name "XY12345670042", the part from character 10 is
                        // "0042", which converts to 42 and matches a number entry of 42.
                        strFilter = "(convert(SUBSTRING(txtFileName, " + (intDefFileNameInitLen + 8) + ", Len(txtFileName)),'System.Int32') = " + intNumber + ")";
                    }
                    else if (txtDate.Text.Trim() != "" && txtNumber.Text.Trim() == "")
                    {
                        // The date is matched inside the seven characters after the prefix
                        // ("1234567" for the name above), wrapped in % so a partial date matches.
                        strFilter = "(SUBSTRING(txtFileName," + (intDefFileNameInitLen + 1) + ", 7) like '%" + EscapeLikeValue(txtDate.Text.Trim()) + "%')";
                    }
                    else if (txtDate.Text.Trim() != "" && txtNumber.Text.Trim() != "")
                    {
                        strFilter = "(SUBSTRING(txtFileName, " + (intDefFileNameInitLen + 1) + ", 7) like '%" + EscapeLikeValue(txtDate.Text.Trim()) + "%') and (convert(SUBSTRING(txtFileName, " + (intDefFileNameInitLen + 8) + ", Len(txtFileName)),'System.Int32') = " + intNumber + ")";
                    }

                    string strSort = "txtNewDate desc";
                    // Select applies the filter and the "txtNewDate desc" sort together; the
                    // matches are then imported into a column-identical clone so the grid binds
                    // them in sorted order.
                    DataRow[] dtRow = dt.Select(strFilter, strSort);
                    dt.DefaultView.RowFilter = strFilter;

                    DataTable dtlist = dt.Clone();
                    for (int j = 0; j < dtRow.Length; j++)
                    {
                        dtlist.ImportRow(dtRow[j]);
                    }

                    gvGBAList.DataSource = dtlist;
                    gvGBAList.DataBind();
                }
                else
                {
                    WebMsgFun.Show("路徑參數未設定，請洽系統管理者！！");
                }
            }
            else
            {
                WebMsgFun.Show("請輸入其一條件！！");
            }
        }

        /// <summary>
        /// 將輸入值轉為可安全放入 LIKE 條件的字串
        /// </summary>
        /// <param name="strValue">輸入值</param>
        private static string EscapeLikeValue(string strValue)
        {
            // Bracketing makes *, %, [ and ] literal in a DataTable LIKE pattern, and doubling a
            // quote keeps the value inside the quoted literal, so "a%b'c" becomes "a[%]b''c".
            StringBuilder sb = new StringBuilder();
            foreach (char c in strValue)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                {
                    sb.Append('[').Append(c).Append(']');
                }
                else if (c == '\'')
                {
                    sb.Append("''");
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 查詢鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void butSearch_Click(object sender, EventArgs e)
        {
            GetGBAList();
        }

        protected void gvGBAList_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The grid gets a freshly built table on each call, so the new page index is set first
            // and the list is rebuilt from the folder.
            gvGBAList.PageIndex = e.NewPageIndex;
            GetGBAList();
        }

        /// <summary>
        /// 重整鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void butRe_Click(object sender, EventArgs e)
        {
            // Only the inputs are cleared; the grid is not rebound, so the previous results stay
            // visible until the next search.
            txtDate.Text = "";
            txtNumber.Text = "";
            txtLotNumber.Text = "";
        }
        #endregion
    }
}
