/*
 * Checks an ID and password against the first row of an in-memory table with ID, PW and groupID
 * columns, and returns a status string. The name, group and any failure message are passed back
 * through ref parameters. The checks run in order: unknown ID, wrong password, first-login marker,
 * password older than six months, and then success.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;


namespace WebApplication1.Models
{
    //建立一個類別  to check the user  to login system
    public class UserCheck
    {
        //驗證使用者是否合法，如果合法的話，獲取其用戶名和GroupID
       DataSet ds = new DataSet();

        public UserCheck()
        {
        }

        /// <summary>
        /// userName and groupID are written only on success, so otherwise callers keep their
        /// previous values; validResult is set only for the two failure cases and stays null for
        /// the first-login and expiry results.
        /// </summary>
        public string IsValidatedUser(string userId, string userPwd, ref string userName, ref string groupID , ref string validResult)
        {
            validResult = null;//驗證使用者是否合法的參照型別參數
            //可用validResult參數傳出「帳號不存在」或「密碼錯誤」供前段呼叫JS顯示。
            string result = "";

           //--Fake  DataTable
           var table = new DataTable();
           table.Columns.Add("ID", typeof(string));
           table.Columns.Add("PW", typeof(string));
           table.Columns.Add("groupID", typeof(string));
           DataRow row = table.NewRow();
           row["ID"] = "123";
           row["PW"] = "123";
           row["groupID"] = "1";
           table.Rows.Add(row);
           //--
           ds.Tables.Add(table);

        try
            {
                // Only the first row is compared, and the ID must match exactly, including case.
                if (ds.Tables[0].Rows.Count == 0 || userId != ds.Tables[0].Rows[0]["ID"].ToString())
                {
                    validResult = "帳號不存在";
                    result = "帳號不存在";
                }
                else // 有該筆帳號
                {
                    // Dates in yyyyMMdd form compare correctly as integers, because year, month
                    // and day run from most to least significant.
                    int sixMonthsBefore = Convert.ToInt32(DateTime.Now.AddMonths(-6).ToString("yyyyMMdd"));
                    // The table built above has no PWDUPDATE_DATE column, so both date checks are
                    // skipped and a correct password goes straight to success.
                    bool hasPwdUpdateDate = ds.Tables[0].Columns.Contains("PWDUPDATE_DATE");

                    if (userPwd != ds.Tables[0].Rows[0]["PW"].ToString()) //密碼和所輸的密碼不同
                    {
                        validResult = "密碼錯誤";
                        result = "密碼錯誤";
                    }
                    else if (hasPwdUpdateDate && ds.Tables[0].Rows[0]["PWDUPDATE_DATE"].ToString() == "FFFF") //判斷第一次登入
                    {
                        result = "第一次登入";
                    }
                    else if (hasPwdUpdateDate && Convert.ToInt32(ds.Tables[0].Rows[0]["PWDUPDATE_DATE"].ToString().Substring(0, 8)) <= sixMonthsBefore)
                    {
                        // Reached when the first eight characters of PWDUPDATE_DATE, read as
                        // yyyyMMdd, fall on or before the day six months ago; a non-numeric value
                        // throws instead and lands in the catch.
                        result = "密碼滿半年";
                    }
                    else
                    {
                        //--剛剛沒判到的條件----
                        userName = ds.Tables[0].Rows[0]["ID"].ToString();//用取該列資料
                        groupID = ds.Tables[0].Rows[0]["groupID"].ToString();
                        result = "確認正確";
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, such as a malformed date, yields an empty string, which the login
                // page does not treat as success.
                result = "";
            }

            return result;
        }
    }
}
