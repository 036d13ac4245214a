<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" AutoEventWireup="true" Inherits="Admin_CompanySetup" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:UpdatePanel ID="UpdatePanel1" runat="server">
<ContentTemplate>
  <asp:Panel ID="PnlImage" runat="server" CssClass="toolbar">
    <asp:ImageButton ID="imgBtnSave" runat="server" ImageUrl="~/images/save.png" ToolTip="Save" ValidationGroup="Main" OnClick="imgBtnSave_Click" />
    <asp:ImageButton ID="imgBtnCancel" runat="server" ImageUrl="~/images/cancel.gif" ToolTip="Cancel" CausesValidation="false" OnClick="imgBtnCancel_Click" />
  </asp:Panel>
  <asp:Panel ID="PnlText" runat="server" CssClass="toolbar">
    <asp:LinkButton ID="lnkSave" runat="server" Text="Save" ValidationGroup="Main" OnClick="lnkSave_Click" />
    <asp:LinkButton ID="lnkCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="lnkCancel_Click" />
  </asp:Panel>
  <cc1:TabContainer ID="TabContainer1" runat="server" ActiveTabIndex="0">
    <cc1:TabPanel ID="TabPanel1" runat="server" HeaderText="Company Set Up">
      <ContentTemplate>
        <asp:Label ID="lblCompanyId" runat="server" Visible="false" />
        Company Name <asp:TextBox ID="txtCompanyName" runat="server" MaxLength="200" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidatorcompany" runat="server" ControlToValidate="txtCompanyName" ValidationGroup="Main" ErrorMessage="Company Name required" Text="*" />
        <cc1:ValidatorCalloutExtender ID="ValidatorCalloutExtender13" runat="server" TargetControlID="RequiredFieldValidatorcompany" /><br />
        Company Logo <asp:Image ID="CompanyLogo" runat="server" /> <asp:FileUpload ID="FileUploadLogo" runat="server" />
        <asp:Label ID="Label2" runat="server" Text="GIF or JPEG, at most 200 x 55" /><br />
        Home Page Logo <asp:Image ID="Home_Page_Logo" runat="server" /> <asp:FileUpload ID="FileHomePageLogo" runat="server" /><br />
        New Complaint Status <asp:DropDownList ID="New_Complain_Status" runat="server" /><br />
        Final Complaint Status <asp:DropDownList ID="Final_Complain_Status" runat="server" /><br />
        No. of Records <asp:TextBox ID="No_Of_Records" runat="server" MaxLength="5" />
      </ContentTemplate>
    </cc1:TabPanel>
    <cc1:TabPanel ID="TabPanel2" runat="server" HeaderText="Company Information">
      <ContentTemplate>
        Address <asp:TextBox ID="txtaddress1" runat="server" TextMode="MultiLine" MaxLength="500" /><br />
        Website <asp:TextBox ID="txtwebsite" runat="server" MaxLength="200" />
      </ContentTemplate>
    </cc1:TabPanel>
    <cc1:TabPanel ID="TabPanel3" runat="server" HeaderText="E-Mail Account">
      <ContentTemplate>
        E-Mail Id <asp:TextBox ID="txtEmailId" runat="server" MaxLength="100" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator4" runat="server" ControlToValidate="txtEmailId" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ValidationGroup="Main" ErrorMessage="Invalid E-Mail Id" Text="*" />
        <cc1:ValidatorCalloutExtender ID="ValidatorCalloutExtender14" runat="server" TargetControlID="RegularExpressionValidator4" /><br />
        Password <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" MaxLength="100" /><br />
        E-Mail Server <asp:TextBox ID="txtEmailServer" runat="server" MaxLength="100" /><br />
        SMTP Port <asp:TextBox ID="SMTP_Port" runat="server" MaxLength="5" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="SMTP_Port" ValidationExpression="\d+" ValidationGroup="Main" ErrorMessage="Invalid SMTP Port" Text="*" />
        <cc1:ValidatorCalloutExtender ID="ValidatorCalloutExtender15" runat="server" TargetControlID="RegularExpressionValidator3" /><br />
        <asp:CheckBox ID="Enable_SSL" runat="server" Text="Enable SSL" /><br />
        <asp:CheckBox ID="Auto_Email_On_Complaint" runat="server" Text="Auto E-Mail on Complaint" />
        Template <asp:DropDownList ID="Auto_Email_Template" runat="server" />
        <asp:TextBox ID="txtOldEMailId" runat="server" Visible="false" />
        <asp:TextBox ID="txtEmailPassword" runat="server" Visible="false" EnableViewState="false" />
        <asp:TextBox ID="txtoldEmailServer" runat="server" Visible="false" />
        <asp:TextBox ID="OldSMTP_Port" runat="server" Visible="false" />
      </ContentTemplate>
    </cc1:TabPanel>
    <cc1:TabPanel ID="TabPanel4" runat="server" HeaderText="SMS API">
      <ContentTemplate>
        Authentication String <asp:TextBox ID="Authentication_String" runat="server" MaxLength="200" /><br />
        <asp:CheckBox ID="Auto_SMS_ON_Complaint" runat="server" Text="Auto SMS on Complaint" />
        Template <asp:DropDownList ID="Auto_SMS_Template" runat="server" />
      </ContentTemplate>
    </cc1:TabPanel>
    <cc1:TabPanel ID="TabPanel5" runat="server" HeaderText="About Us">
      <ContentTemplate>
        <asp:Label ID="Label1" runat="server" Text="About Us" /> <asp:TextBox ID="txtdescription" runat="server" TextMode="MultiLine" />
      </ContentTemplate>
    </cc1:TabPanel>
  </cc1:TabContainer>
  <asp:Label ID="lblAddRight" runat="server" Visible="false" />
  <asp:Label ID="lblEditRight" runat="server" Visible="false" />
  <asp:Label ID="lblDelRight" runat="server" Visible="false" />
</ContentTemplate>
</asp:UpdatePanel>
<asp:UpdateProgress ID="UpdateProgress1" runat="server" AssociatedUpdatePanelID="UpdatePanel1"><ProgressTemplate>Please wait...</ProgressTemplate></asp:UpdateProgress>
</asp:Content>
