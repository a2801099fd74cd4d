<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><title>Topology</title></head>
<body>
    <p>The topology does not exist: it may have been deleted.</p>
</body>
</html>
