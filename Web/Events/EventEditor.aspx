<%@ Page Language="C#" ValidateRequest="false" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Events.Controls" Assembly="SpaceBuilder" %>
<!DOCTYPE html>
<html>
<head><SB:Header runat="server" /></head>
<body>
<form runat="server">
<SB:EventBreadCrumb ID="EventBreadCrumb" runat="server" />
<SB:EventEditor ID="EventEditor" runat="server" />
<p><a href="../Utility/ContentSelector.aspx" target="ContentSelectorFrame" onclick="document.getElementById('ContentSelectorFrame').hidden = false;">插入我的图片、文件和附件</a></p>
<iframe id="ContentSelectorFrame" name="ContentSelectorFrame" hidden></iframe>
<script type="text/javascript">
// 内容选择器选定的内容加到介绍的末尾  The content chosen in the content selector goes at the end of the body
function ContentSelectorCallbackFunction(html) {
    var body = document.querySelector('textarea[name$="$Body"]');
    body.value += html;
    document.getElementById('ContentSelectorFrame').hidden = true;
}
</script>
</form>
</body>
</html>
