// 内容选择器（SpaceBuilder.Web.Controls.ContentSelector）的脚本：点选一项时记下它的键并标出它
// The content selector's script (SpaceBuilder.Web.Controls.ContentSelector): clicking an item
// keeps its key in the hidden field and marks the item as chosen.
function ContentSelector(id, itemClass, itemSelectedClass, nameClass, nameSelectedClass, keyFieldId) {
    this.id = id;
    this.itemClass = itemClass;
    this.itemSelectedClass = itemSelectedClass;
    this.nameClass = nameClass;
    this.nameSelectedClass = nameSelectedClass;
    this.keyFieldId = keyFieldId;
    this.selected = null;
}

ContentSelector.prototype.SelectItem = function (element, key) {
    if (this.selected) {
        this.selected.className = this.itemClass;
    }
    element.className = this.itemSelectedClass;
    this.selected = element;
    document.getElementById(this.keyFieldId).value = key;
};
