<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" AutoEventWireup="true" Inherits="Master_ProductCategoryMaster" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:UpdatePanel ID="UpdatePanel1" runat="server">
<ContentTemplate>
  <asp:Panel ID="PnlIMage" runat="server" CssClass="toolbar">
    <asp:ImageButton ID="imgBtnAdd" runat="server" ImageUrl="~/images/add.png" ToolTip="Add" CausesValidation="false" OnClick="imgBtnAdd_Click" />
    <asp:ImageButton ID="imgBtnSave" runat="server" ImageUrl="~/images/save.png" ToolTip="Save" ValidationGroup="Main" OnClick="imgBtnSave_Click" />
    <asp:ImageButton ID="imgBtnCancel" runat="server" ImageUrl="~/images/cancel.gif" ToolTip="Cancel" CausesValidation="false" OnClick="imgBtnCancel_Click" />
    <asp:ImageButton ID="imgBtnDelete" runat="server" ImageUrl="~/images/delete2.png" ToolTip="Delete" CausesValidation="false" OnClick="imgBtnDelete_Click" OnClientClick="return confirm('Delete this record?');" />
    <asp:ImageButton ID="imgBtnFirst" runat="server" ImageUrl="~/images/previous.png" ToolTip="First" CausesValidation="false" OnClick="imgBtnFirst_Click" />
    <asp:ImageButton ID="imgBtnPrevious" runat="server" ImageUrl="~/images/right.png" ToolTip="Previous" CausesValidation="false" OnClick="imgBtnPrevious_Click" />
    <asp:ImageButton ID="imgBtnNext" runat="server" ImageUrl="~/images/left.png" ToolTip="Next" CausesValidation="false" OnClick="imgBtnNext_Click" />
    <asp:ImageButton ID="imgBtnLast" runat="server" ImageUrl="~/images/last.png" ToolTip="Last" CausesValidation="false" OnClick="imgBtnLast_Click" />
    <asp:ImageButton ID="ImageButton1" runat="server" ImageUrl="~/images/search.png" ToolTip="Search" CausesValidation="false" OnClick="ImageButton1_Click" />
  </asp:Panel>
  <asp:Panel ID="PnlText" runat="server" CssClass="toolbar">
    <asp:LinkButton ID="lnkNew" runat="server" Text="New" CausesValidation="false" OnClick="lnkNew_Click" />
    <asp:LinkButton ID="lnkSave" runat="server" Text="Save" ValidationGroup="Main" OnClick="lnkNew_Click" />
    <asp:LinkButton ID="lnkCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="lnkNew_Click" />
    <asp:LinkButton ID="lnkDelete" runat="server" Text="Delete" CausesValidation="false" OnClick="lnkNew_Click" OnClientClick="return confirm('Delete this record?');" />
    <asp:LinkButton ID="lnkFirst" runat="server" Text="First" CausesValidation="false" OnClick="lnkNew_Click" />
    <asp:LinkButton ID="lnkPrevious" runat="server" Text="Previous" CausesValidation="false" OnClick="lnkNew_Click" />
    <asp:LinkButton ID="lnkNext" runat="server" Text="Next" CausesValidation="false" OnClick="lnkNew_Click" />
    <asp:LinkButton ID="lnkLast" runat="server" Text="Last" CausesValidation="false" OnClick="lnkNew_Click" />
    <asp:LinkButton ID="lnkSearch" runat="server" Text="Search" CausesValidation="false" OnClick="lnkNew_Click" />
  </asp:Panel>
  <asp:UpdatePanel ID="UpdatePanel2" runat="server">
  <ContentTemplate>
  <asp:Panel ID="Panel2" runat="server" Visible="false" CssClass="search">
    <asp:DropDownList ID="ddSearch" runat="server">
      <asp:ListItem Value="--Select--">--Select--</asp:ListItem>
      <asp:ListItem Value="nProduct_Category_Id">Category Id</asp:ListItem>
      <asp:ListItem Value="sProduct_Category">Product Category</asp:ListItem>
    </asp:DropDownList>
    <asp:DropDownList ID="Search_Opr1" runat="server"><asp:ListItem>Start With</asp:ListItem><asp:ListItem>End With</asp:ListItem><asp:ListItem>Like</asp:ListItem><asp:ListItem>=</asp:ListItem></asp:DropDownList>
    <asp:TextBox ID="txtSearch" runat="server" />
    <asp:RadioButtonList ID="RadioButtonList1" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Selected="True">AND</asp:ListItem><asp:ListItem>OR</asp:ListItem></asp:RadioButtonList>
    <asp:DropDownList ID="ddSearch1" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddSearch1_SelectedIndexChanged">
      <asp:ListItem Value="--Select--">--Select--</asp:ListItem>
      <asp:ListItem Value="nProduct_Category_Id">Category Id</asp:ListItem>
      <asp:ListItem Value="sProduct_Category">Product Category</asp:ListItem>
    </asp:DropDownList>
    <asp:DropDownList ID="Search_Opr2" runat="server"><asp:ListItem>Start With</asp:ListItem><asp:ListItem>End With</asp:ListItem><asp:ListItem>Like</asp:ListItem><asp:ListItem>=</asp:ListItem></asp:DropDownList>
    <asp:TextBox ID="txtSearch1" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtSearch1" Enabled="false" ValidationGroup="Search" ErrorMessage="Second search value required" Text="*" />
    <asp:Button ID="BtnSearch" runat="server" Text="Search" ValidationGroup="Search" OnClick="BtnSearch_Click" />
  </asp:Panel>
  </ContentTemplate>
  </asp:UpdatePanel>
  <cc1:TabContainer ID="TabContainer1" runat="server" ActiveTabIndex="0" AutoPostBack="true" OnActiveTabChanged="TabContainer1_ActiveTabChanged">
    <cc1:TabPanel ID="TabPanel1" runat="server" HeaderText="Product Category">
      <ContentTemplate>
        <asp:Label ID="lblUniqueId" runat="server" Visible="false" Text="-1" />
        Product Category <asp:TextBox ID="Product_Category" runat="server" MaxLength="100" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="Product_Category" ValidationGroup="Main" ErrorMessage="Product Category required" Text="*" />
        <cc1:ValidatorCalloutExtender ID="ValidatorCalloutExtender1" runat="server" TargetControlID="RequiredFieldValidator1" />
      </ContentTemplate>
    </cc1:TabPanel>
    <cc1:TabPanel ID="TabPanel2" runat="server" HeaderText="Escalation Matrix">
      <ContentTemplate>
        <asp:GridView ID="EscalationMatrix" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound" OnRowDeleting="GridView1_RowDeleting" OnRowEditing="GridView1_RowEditing">
          <Columns>
            <asp:TemplateField HeaderText="Branch"><ItemTemplate><asp:DropDownList ID="BR_CODE" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Days"><ItemTemplate><asp:TextBox ID="No_Of_Days" runat="server" Text='<%# Eval("No_Of_Days") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Hours"><ItemTemplate><asp:TextBox ID="No_Of_Hours" runat="server" Text='<%# Eval("No_Of_Hours") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="E-Mail"><ItemTemplate><asp:TextBox ID="Email_ID" runat="server" Text='<%# Eval("Email_ID") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate>
              <asp:LinkButton ID="lnkInsert" runat="server" CommandName="Edit" Text="Insert" CausesValidation="false" />
              <asp:LinkButton ID="lnkRemove" runat="server" CommandName="Delete" Text="Delete" CausesValidation="false" />
            </ItemTemplate></asp:TemplateField>
          </Columns>
        </asp:GridView>
        <asp:LinkButton ID="LinkButtonAddOtherCharges" runat="server" Text="Add Row" CausesValidation="false" OnClick="LinkButtonAddOtherCharges_Click" />
      </ContentTemplate>
    </cc1:TabPanel>
    <cc1:TabPanel ID="TabPanel3" runat="server" HeaderText="Search">
      <ContentTemplate>
        <asp:ImageButton ID="printButton" runat="server" ImageUrl="~/images/print.png" ToolTip="Print" CausesValidation="false" OnClick="printButton_Click" />
        <asp:ImageButton ID="printExcel" runat="server" ImageUrl="~/images/excel.png" ToolTip="Excel" CausesValidation="false" OnClick="printExcel_Click" />
        <asp:ImageButton ID="printWord" runat="server" ImageUrl="~/images/word.png" ToolTip="Word" CausesValidation="false" OnClick="printWord_Click" />
        <asp:DataGrid ID="dgvSearchGrid" runat="server" OnItemCommand="dgvSearchGrid_ItemCommand">
          <Columns><asp:ButtonColumn CommandName="Edit" Text="Edit" /></Columns>
        </asp:DataGrid>
      </ContentTemplate>
    </cc1:TabPanel>
  </cc1:TabContainer>
  <asp:Label ID="lblCurrentPosition" runat="server" Visible="false" Text="1" />
  <asp:Label ID="lblRowId" runat="server" Visible="false" Text="0" />
  <asp:Label ID="lblMode" runat="server" Visible="false" Text="Edit" />
  <asp:Label ID="lblAddRight" runat="server" Visible="false" />
  <asp:Label ID="lblEditRight" runat="server" Visible="false" />
  <asp:Label ID="lblDelRight" runat="server" Visible="false" />
  <asp:Label ID="Tool_Bar_Option" runat="server" Visible="false" />
</ContentTemplate>
</asp:UpdatePanel>
<asp:UpdateProgress ID="UpdateProgress1" runat="server" AssociatedUpdatePanelID="UpdatePanel1"><ProgressTemplate>Please wait...</ProgressTemplate></asp:UpdateProgress>
</asp:Content>
