<%@ Page Language="C#" EnableSessionState="ReadOnly" %>
<!DOCTYPE html>
<html>
<head><title>Print</title></head>
<body onload="window.print()"><%= Session["PrintMe"] %></body>
</html>
