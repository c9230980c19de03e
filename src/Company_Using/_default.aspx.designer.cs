namespace Company_Using
{
    public partial class _default
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputText txt_User_ID;

        protected global::System.Web.UI.HtmlControls.HtmlInputPassword passwordfield;

        protected global::System.Web.UI.WebControls.Button btn_Login;
    }
}
