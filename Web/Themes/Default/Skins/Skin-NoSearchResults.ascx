<%@ Control Language="C#" %>
<p>没有找到符合搜索条件的内容，请换一个关键字再试。</p>
