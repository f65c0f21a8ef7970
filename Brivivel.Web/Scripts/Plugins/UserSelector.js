// 人员、部门选择器（Html.UserSelector、Html.TeamSelector、Html.UserTeamSelector）：在搜索框输入姓名或部门名称，
// 由 Common/SearchUsers 列出匹配的人员或部门，点选一项即加入已选（只可选一个时替换，已满时提示），点“×”移除；
// 已选的人员 Id、部门 Id 以逗号分隔写入隐藏字段（.user-ids、.organization-ids），随表单提交。
(function ($) {
    function sync(box) {
        var users = [], organizations = [];
        box.find('.selected-item').each(function () {
            ($(this).attr('data-type') == 'user' ? users : organizations).push($(this).attr('data-id'));
        });
        box.find('input.user-ids').val(users.join(','));
        box.find('input.organization-ids').val(organizations.join(','));
    }

    function pick(box, item) {
        var type = item.Type == 'user' ? 'user' : 'organization';
        var topNumber = parseInt(box.attr('data-top-number'), 10) || 0;
        var items = box.find('.selected-item');
        if (items.filter('[data-type=' + type + '][data-id=' + item.Id + ']').length) {
            return true;
        }
        if (topNumber == 1) {
            items.remove();
        } else if (topNumber > 1 && items.length >= topNumber) {
            box.find('.user-selector-results').text('最多只能选择' + topNumber + '个');
            return false;
        }
        $('<span class="selected-item"/>').attr('data-type', type).attr('data-id', item.Id).text(item.Name + ' ')
            .append('<a href="#" class="remove" title="移除">×</a>').appendTo(box.find('.selected-items')).after(' ');
        sync(box);
        return true;
    }

    function search(box) {
        var keyword = $.trim(box.find('.user-selector-keyword').val());
        var results = box.find('.user-selector-results').empty();
        if (!keyword) {
            return;
        }
        $.getJSON('/Common/SearchUsers', { q: keyword, type: box.attr('data-type'), includeAll: box.attr('data-include-all') }, function (data) {
            if (keyword != $.trim(box.find('.user-selector-keyword').val())) {
                return;
            }
            results.empty();
            if (!data || !data.length) {
                results.text('没有找到');
            }
            $.each(data || [], function (i, item) {
                var desc = $.grep([item.Desc1, item.Desc], function (d) { return !!d; }).join('，');
                $('<a href="#"/>').text(item.Name + (desc ? '（' + desc + '）' : '')).data('item', item).appendTo(results).after(' ');
            });
        });
    }

    $(document).off('.userSelector')
        .on('input.userSelector', '.user-selector-keyword', function () {
            var box = $(this).closest('.user-selector');
            clearTimeout(box.data('timer'));
            box.data('timer', setTimeout(function () { search(box); }, 300));
        })
        .on('keydown.userSelector', '.user-selector-keyword', function (e) {
            // 回车只搜索，不提交表单
            if (e.which == 13) {
                search($(this).closest('.user-selector'));
                return false;
            }
        })
        .on('click.userSelector', '.user-selector-results a', function () {
            var box = $(this).closest('.user-selector');
            if (pick(box, $(this).data('item'))) {
                box.find('.user-selector-keyword').val('');
                box.find('.user-selector-results').empty();
            }
            return false;
        })
        .on('click.userSelector', '.user-selector .remove', function () {
            var box = $(this).closest('.user-selector');
            $(this).closest('.selected-item').remove();
            sync(box);
            return false;
        });
})(jQuery);
