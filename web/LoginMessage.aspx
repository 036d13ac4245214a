<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><title>Session expired</title></head>
<body>
  <p>You are not logged in, or your session has expired.</p>
  <p><a href="Login.aspx">Login</a></p>
</body>
</html>
