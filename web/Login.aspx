<%@ Page Language="C#" AutoEventWireup="true" Inherits="login" %>
<!DOCTYPE html>
<html>
<head runat="server">
  <title>Login</title>
  <link id="Link1" runat="server" rel="stylesheet" href="~/style.css" type="text/css" />
  <link id="Link2" runat="server" rel="icon" href="~/images/logo.png" />
</head>
<body>
  <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Image ID="Company_Logo" runat="server" ImageUrl="~/images/logo.png" />
    <h2><asp:Label ID="LblCompanyName" runat="server" Text="Service Centre" /></h2>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
      <ContentTemplate>
        <div id="ShowError" runat="server" visible="false" class="error"><asp:Label ID="ErrorMessage" runat="server" /></div>
        <table>
          <tr><td>User Name</td><td><asp:TextBox ID="UserName" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldAdminUserName" runat="server" ControlToValidate="UserName" ErrorMessage="User Name is required." Display="Dynamic" ValidationGroup="Login">*</asp:RequiredFieldValidator>
            <cc1:ValidatorCalloutExtender ID="ValidatorCalloutExtender3" runat="server" TargetControlID="RequiredFieldAdminUserName" /></td></tr>
          <tr><td>Password</td><td><asp:TextBox ID="Password" runat="server" TextMode="Password" />
            <asp:RequiredFieldValidator ID="RequiredFieldAdminPassword" runat="server" ControlToValidate="Password" ErrorMessage="Password is required." Display="Dynamic" ValidationGroup="Login">*</asp:RequiredFieldValidator>
            <cc1:ValidatorCalloutExtender ID="ValidatorCalloutExtender4" runat="server" TargetControlID="RequiredFieldAdminPassword" /></td></tr>
        </table>
        <asp:Label ID="lblMessage1" runat="server" />
        <asp:Button ID="Login" runat="server" Text="Login" OnClick="AdminLogin_Click" ValidationGroup="Login" />
        <asp:Button ID="Cancel" runat="server" Text="Cancel" CausesValidation="false" OnClientClick="this.form.reset();return false;" />
      </ContentTemplate>
    </asp:UpdatePanel>
  </form>
</body>
</html>
