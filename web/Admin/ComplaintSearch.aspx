<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" AutoEventWireup="true" Inherits="Admin_ComplaintSearch" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<asp:UpdatePanel ID="UpdatePanel1" runat="server">
<ContentTemplate>
  <table>
    <tr><td>Complaint Date</td><td><asp:TextBox ID="Complaint_Date_From" runat="server" />
        <cc1:CalendarExtender ID="Complaint_Date_From_CalendarExtender" runat="server" TargetControlID="Complaint_Date_From" Format="dd/MM/yyyy" />
        to <asp:TextBox ID="Complaint_Date_To" runat="server" />
        <cc1:CalendarExtender ID="Complaint_Date_To_CalendarExtender" runat="server" TargetControlID="Complaint_Date_To" Format="dd/MM/yyyy" /></td>
      <td>Branch</td><td><asp:DropDownList ID="BR_Code" runat="server" /></td></tr>
    <tr><td>Complaint No</td><td><asp:TextBox ID="Complaint_No" runat="server" /></td>
      <td>Mobile No</td><td><asp:TextBox ID="Mobile_No" runat="server" /></td></tr>
    <tr><td>Close Date</td><td><asp:TextBox ID="Complain_Close_Date" runat="server" />
        <cc1:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="Complain_Close_Date" Format="dd/MM/yyyy" />
        to <asp:TextBox ID="Complain_Close_To" runat="server" />
        <cc1:CalendarExtender ID="Complain_Close_To_CalendarExtender" runat="server" TargetControlID="Complain_Close_To" Format="dd/MM/yyyy" /></td>
      <td>Status</td><td><asp:DropDownList ID="Complain_Status" runat="server" /></td></tr>
    <tr><td>Product</td><td><asp:DropDownList ID="Client_products" runat="server" /></td>
      <td colspan="2">
        <asp:RadioButtonList ID="RbComplaintType" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Selected="True">All</asp:ListItem><asp:ListItem>Online</asp:ListItem><asp:ListItem>Offline</asp:ListItem><asp:ListItem>Closed</asp:ListItem></asp:RadioButtonList><br />
        <asp:RadioButtonList ID="RbCompAssignOrNot" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Selected="True">All</asp:ListItem><asp:ListItem>Assigned</asp:ListItem><asp:ListItem>Unassigned</asp:ListItem></asp:RadioButtonList></td></tr>
  </table>
  <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
  <asp:Label ID="lblMsg" runat="server" CssClass="error" />
  <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound">
    <Columns>
      <asp:BoundField DataField="SR_NO" HeaderText="Sr No" />
      <asp:HyperLinkField DataTextField="Complaint_No" DataNavigateUrlFields="Complaint_ID" DataNavigateUrlFormatString="NewComplaints.aspx?ComplainID={0}" HeaderText="Complaint No" />
      <asp:BoundField DataField="Complaint_Date" HeaderText="Date" />
      <asp:BoundField DataField="Mobile_No" HeaderText="Mobile No" />
      <asp:BoundField DataField="Client_Name" HeaderText="Client" />
      <asp:BoundField DataField="Product_Name" HeaderText="Product" />
      <asp:BoundField DataField="Complain_Type" HeaderText="Type" />
      <asp:BoundField DataField="Close_Date" HeaderText="Close Date" />
      <asp:BoundField DataField="Complaint_Remarks" HeaderText="Remarks" />
      <asp:TemplateField HeaderText="Engineer">
        <ItemTemplate>
          <asp:DropDownList ID="Engineer_Id" runat="server" />
          <asp:Button ID="btnAssign" runat="server" Text="Assign" OnClick="btnAssign_Click" CommandName='<%# Eval("SR_NO") %>' CommandArgument='<%# Eval("Complaint_ID") %>' />
        </ItemTemplate>
      </asp:TemplateField>
    </Columns>
  </asp:GridView>
  <asp:Label ID="lblNo_Of_record" runat="server" Visible="false" />
  <asp:Label ID="lblAddRight" runat="server" Visible="false" />
  <asp:Label ID="lblEditRight" runat="server" Visible="false" />
  <asp:Label ID="lblDelRight" runat="server" Visible="false" />
</ContentTemplate>
</asp:UpdatePanel>
</asp:Content>
