<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="_default.aspx.cs" Inherits="Company_Using._default" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /></head>
<body>
    <form runat="server">
        帳號 <input type="text" id="txt_User_ID" runat="server" />
        密碼 <input type="password" id="passwordfield" runat="server" />
        <asp:Button ID="btn_Login" runat="server" Text="登入" OnClick="btn_Login_Click" />
    </form>
</body>
</html>
