// 标签选择器（Html.TagSelector）：点一个常用标签（.tag-option），把它加入文本框中以逗号分隔的标签名（已有的不重复加入）。
$(document).off('click.tagSelector').on('click.tagSelector', '.tag-selector .tag-option', function () {
    var input = $(this).closest('.tag-selector').find('input[type=text]'), name = $(this).text();
    var names = $.grep(input.val().split(/[,，]/), function (n) { return $.trim(n).length > 0; });
    if ($.inArray(name, $.map(names, $.trim)) < 0) {
        names.push(name);
    }
    input.val(names.join(','));
    return false;
});
