/*
 * Handles the login button by passing the typed ID and password to UserCheck, which fills the
 * name, group and failure message through the ref fields. Only on the exact success string are
 * these values put into session state; a forms-authentication cookie is then set and the browser
 * is sent to the upload page. Otherwise the session is cleared and the failure message is shown in
 * a script alert.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using Company_Using.Web;
using WebApplication1.Models;


namespace Company_Using
{
    public partial class _default : System.Web.UI.Page
    {
        UserCheck userCheck = new UserCheck();//new 這個Class

        private string UserName;
        private string GroupID;
        private string Result;

        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        protected void btn_Login_Click(object sender, EventArgs e)
        {
            //as backend把兩個input(使用者輸入的)參數傳進class物件(不能用靜態呼叫)userCheck去驗證
            //UserName為參照參數-帳號
            //GroupID為參照參數-GroupID
            //Result為參照參數-帳號和密碼驗證結果
            string ReturnResult = userCheck.IsValidatedUser(txt_User_ID.Value, passwordfield.Value, ref UserName, ref GroupID, ref Result);
           
            if (ReturnResult == "確認正確")
            {
                Session["UserID"] = txt_User_ID.Value;
                Session["UserName"] = UserName;
                Session["GroupID"] = GroupID;
                // Passing false makes the authentication cookie non-persistent, so it ends with
                // the browser session.
                FormsAuthentication.SetAuthCookie(txt_User_ID.Value, false);
                Response.Redirect(@"~\Web\UpFile.aspx");
            }
            else
            {
                Session.RemoveAll();
                Response.Write("<script>alert('" + Result + "');</script>");
            }
        }
    }
}
