/*
 * Looks up one menu row by its key and returns its columns as a name-to-value sorted list, which
 * is empty when no row matches. It works either inside a caller's transaction, on that
 * transaction's connection, or on its own connection, which it opens from the "SystemData"
 * connection string and closes afterwards.
 */
namespace DB.SystemData.DAT
{
    using System;
    using System.Collections;
    using System.Configuration;
    using System.Data.Common;

    /// <summary>
    /// SystemData 資料存取的摘要描述
    /// </summary>
    public class SysDataDT
    {
        #region 選單

        /// <summary>
        /// 取得選單資料（PK_MnuNo、mnuMode），查無資料時傳回空的清單
        /// </summary>
        /// <param name="strMnuNo">選單代號</param>
        /// <param name="trans">交易，null 時自行開關連線</param>
        public static SortedList GetMenuModeDT(string strMnuNo, DbTransaction trans)
        {
            SortedList list = new SortedList();
            DbConnection conn;
            // With a transaction, the caller owns the connection, so it is neither opened nor
            // closed here.
            if (trans != null)
            {
                conn = trans.Connection;
            }
            else
            {
                ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings["SystemData"];
                conn = DbProviderFactories.GetFactory(setting.ProviderName).CreateConnection();
                conn.ConnectionString = setting.ConnectionString;
                conn.Open();
            }

            try
            {
                DbCommand cmd = conn.CreateCommand();
                // The command must be enlisted in the same transaction as its connection; when
                // trans is null this leaves it unenlisted.
                cmd.Transaction = trans;
                cmd.CommandText = "SELECT PK_MnuNo, mnuMode FROM SysMenu WHERE PK_MnuNo = @MnuNo";
                DbParameter param = cmd.CreateParameter();
                param.ParameterName = "@MnuNo";
                // A null menu code is sent as DBNull; under standard SQL NULL comparison, "= NULL"
                // matches no row, so the list comes back empty.
                param.Value = (object)strMnuNo ?? DBNull.Value;
                cmd.Parameters.Add(param);

                using (DbDataReader dr = cmd.ExecuteReader())
                {
                    // Only the first row is read; each column is stored under its own name, e.g.
                    // list["mnuMode"].
                    if (dr.Read())
                    {
                        for (int i = 0; i < dr.FieldCount; i++)
                        {
                            list[dr.GetName(i)] = dr[i];
                        }
                    }
                }
            }
            finally
            {
                // Closes only a connection this method opened, even when the query throws.
                if (trans == null)
                {
                    conn.Close();
                }
            }

            return list;
        }

        #endregion
    }
}
