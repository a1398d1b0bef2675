using System.Web.UI;

// 内容选择器的脚本，作为嵌入的资源由 WebResource.axd 提供
// The content selector's script, an embedded resource served by WebResource.axd.
[assembly: WebResource("SpaceBuilder.Web.Controls.Utility.ContentSelector.js", "text/javascript")]
