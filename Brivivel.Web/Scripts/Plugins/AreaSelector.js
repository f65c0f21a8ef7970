// 地区选择器（Html.AreaSelector）：选中一个地区，隐藏字段取它的编码，并取它的下级地区（Common/_ChildrenArea）列为下一级选择。
$(document).on('change', '.area-selector select', function () {
    var select = $(this), option = select.find('option:selected');
    var hidden = select.closest('.area-selector').find('input[type=hidden]');
    select.nextAll('select').remove();
    hidden.val(select.val() || select.prevAll('select').first().val() || '');
    if (!select.val()) {
        return;
    }
    $.getJSON(option.data('href'), function (data) {
        var areas = typeof data === 'string' ? $.parseJSON(data) : data;
        if (!areas.length) {
            return;
        }
        var child = $('<select><option value="">请选择地区</option></select>');
        $.each(areas, function (i, area) {
            $('<option />').val(area.id).text(area.name).attr('data-href', area.href).appendTo(child);
        });
        hidden.before(child);
    });
});
