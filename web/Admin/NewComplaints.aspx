<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" AutoEventWireup="true" Inherits="Admin_NewComplaints" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:UpdatePanel ID="UpdatePanel1" runat="server">
<ContentTemplate>
  <div id="ShowError" runat="server" visible="false" enableviewstate="false" class="error"><asp:Label ID="ErrorMessage" runat="server" /></div>
  <div id="ShowMessage" runat="server" visible="false" enableviewstate="false" class="message"><asp:Label ID="lblMessage" runat="server" /></div>
  <table>
    <tr><td>Complaint No</td><td><asp:TextBox ID="Complaint_No" runat="server" MaxLength="50" /></td>
      <td>Complaint Date</td><td><asp:TextBox ID="Complaint_Date" runat="server" />
        <cc1:CalendarExtender ID="Complaint_Date_CalendarExtender" runat="server" TargetControlID="Complaint_Date" Format="dd/MM/yyyy" /></td></tr>
    <tr><td>Complaint Type</td><td><asp:DropDownList ID="Complain_Type" runat="server" /></td>
      <td>Branch</td><td><asp:DropDownList ID="BR_Code" runat="server" /></td></tr>
    <tr><td>Mobile No</td><td><asp:TextBox ID="Mobile_No" runat="server" MaxLength="20" AutoPostBack="true" OnTextChanged="Mobile_No_TextChanged" /></td>
      <td>Client Name</td><td><asp:TextBox ID="Client_Name" runat="server" MaxLength="100" /></td></tr>
    <tr><td>E-Mail</td><td><asp:TextBox ID="Client_Email" runat="server" MaxLength="100" /></td>
      <td>Product</td><td><asp:DropDownList ID="Client_products" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Client_products_SelectedIndexChanged" /></td></tr>
    <tr><td>AMC Upto</td><td><asp:TextBox ID="AMC_Date" runat="server" ReadOnly="true" /></td>
      <td>Status</td><td><asp:DropDownList ID="Complain_Status" runat="server" /></td></tr>
    <tr><td>Close Date</td><td><asp:TextBox ID="Complain_Close_Date" runat="server" />
        <cc1:CalendarExtender ID="Complain_Close_Date_CalendarExtender" runat="server" TargetControlID="Complain_Close_Date" Format="dd/MM/yyyy" /></td>
      <td>Remarks</td><td><asp:TextBox ID="Complaint_Remarks" runat="server" TextMode="MultiLine" /></td></tr>
    <tr><td>Log Status</td><td><asp:DropDownList ID="Log_Status" runat="server" /></td>
      <td>Log Remarks</td><td><asp:TextBox ID="Log_Remarks" runat="server" TextMode="MultiLine" /></td></tr>
  </table>
  <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
  <asp:Button ID="btnNew" runat="server" Text="New" OnClick="btnNew_Click" />
  <asp:Button ID="btncancel" runat="server" Text="Cancel" OnClick="btncancel_Click" />
  <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
  <asp:GridView ID="Grid1" runat="server" />
  <asp:Label ID="lblComplainId" runat="server" Visible="false" />
  <asp:Label ID="lblClientId" runat="server" Visible="false" />
  <asp:Label ID="lblAddRight" runat="server" Visible="false" />
  <asp:Label ID="lblEditRight" runat="server" Visible="false" />
  <asp:Label ID="lblDelRight" runat="server" Visible="false" />
</ContentTemplate>
</asp:UpdatePanel>
</asp:Content>
