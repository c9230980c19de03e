<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UpFile.aspx.cs" Inherits="Company_Using.Web.UpFile" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /></head>
<body>
    <form id="form1" runat="server">
        <asp:FileUpload ID="FU1" runat="server" />
        <asp:Button ID="btnUpload" runat="server" Text="上傳" OnClick="btnUpload_Click" />
        <asp:Label ID="lblMessage" runat="server" />
    </form>
</body>
</html>
