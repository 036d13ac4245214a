<%@ Page Language="C#" MasterPageFile="~/Admin/MasterPage.master" AutoEventWireup="true" Inherits="Admin_Test" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
  <eo:TabStrip ID="TabStrip1" runat="server" OnItemClick="TabStrip1_ItemClick">
    <Items><eo:TabItem Text="Branches" /><eo:TabItem Text="User Log" /></Items>
  </eo:TabStrip>
  <asp:ListBox ID="ListBox1" runat="server" />
  <asp:GridView ID="Grid1" runat="server" />
</asp:Content>
