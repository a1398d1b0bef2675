<%@ Control Language="C#" %>
<%@ Register TagPrefix="SB" Namespace="SpaceBuilder.Events.Controls" Assembly="SpaceBuilder" %>
<SB:SecondLevelEventCategoryList ID="ShowEventCategory" runat="server" />
