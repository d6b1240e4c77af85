<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GBAText.aspx.cs" Inherits="UI.GBATxt.Web.GBAText" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>GBA文字檔下載</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="labDate" runat="server" Text="日期：" />
        <asp:TextBox ID="txtDate" runat="server" MaxLength="7" />
        <asp:Label ID="Label1" runat="server" Text="(民國年月日，例：1151211)" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtDate" ValidationExpression="\d{1,7}" ErrorMessage="日期只能輸入數字，最多7碼" />
        <br />
        <asp:Label ID="labNumber" runat="server" Text="流水號：" />
        <asp:TextBox ID="txtNumber" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtNumber" ValidationExpression="\d+" ErrorMessage="流水號只能輸入數字" />
        <br />
        <asp:Label ID="Label2" runat="server" Text="批號：" />
        <asp:TextBox ID="txtLotNumber" runat="server" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="txtLotNumber" ValidationExpression="\d+" ErrorMessage="批號只能輸入數字" />
        <br />
        <asp:Button ID="butSearch" runat="server" Text="查詢" OnClick="butSearch_Click" />
        <asp:Button ID="butRe" runat="server" Text="重整" OnClick="butRe_Click" CausesValidation="false" />
        <asp:GridView ID="gvGBAList" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnPageIndexChanging="gvGBAList_PageIndexChanging">
            <Columns>
                <asp:BoundField DataField="txtFileID" HeaderText="序號" />
                <asp:HyperLinkField DataTextField="txtFileName" DataNavigateUrlFields="txtURL" DataNavigateUrlFormatString="~/GBAFile/{0}" HeaderText="檔案名稱" />
                <asp:BoundField DataField="txtUpdateDate" HeaderText="更新日期" />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
