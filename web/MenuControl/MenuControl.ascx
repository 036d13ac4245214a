<%@ Control Language="C#" AutoEventWireup="true" Inherits="MenuControl_MenuControl" %>
<eo:Menu ID="Menu1" runat="server" />
