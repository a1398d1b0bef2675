<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><title><%= SpaceBuilder.Components.Globals.SiteName %></title></head>
<body>
<h1><%= SpaceBuilder.Components.Globals.SiteName %></h1>
<a href="Manage/Login.aspx">后台管理</a>
<a href="Events/Default.aspx">活动</a>
<a href="Clubs/ClubHome.aspx">圈子</a>
<a href="News/Default.aspx">资讯</a>
<a href="Search/Default.aspx">搜索</a>
</body>
</html>
