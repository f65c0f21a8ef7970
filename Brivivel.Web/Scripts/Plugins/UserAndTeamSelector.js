// 人员与团队选择器（Html.UserAndTeamSelector）：点“选择”在旁边载入 Common/UserAndTeamSelector（搜索框与结果），
// 点选的一项交给选择器的 callback；没有 callback 时，其 Id 写入 Id 为 elementId 的输入框，姓名显示在旁边。
// 输入框原有用户 Id 时，显示其姓名（Common/FrequentContacts）。
(function ($) {
    function open(box) {
        var panel = box.find('.user-and-team-selector-panel');
        // Common/UserAndTeamSelector 把选中的对象交给名为 data-picked 的函数
        window[box.attr('data-picked')] = function (item) {
            var callback = box.attr('data-callback');
            box.find('.selected-name').text(item.Name);
            if (callback && window[callback]) {
                window[callback](item);
            } else {
                $('#' + box.attr('data-element-id')).val(item.Id).trigger('change');
            }
            panel.hide();
        };
        if (!panel.children().length) {
            panel.load(box.find('.open-user-and-team-selector').attr('href')).show();
        } else {
            panel.toggle();
        }
    }

    $(document).off('.userAndTeamSelector')
        .on('click.userAndTeamSelector', '.open-user-and-team-selector', function () {
            open($(this).closest('.user-and-team-selector'));
            return false;
        })
        .on('keydown.userAndTeamSelector', '.user-and-team-selector .selector-keyword', function (e) {
            // 回车只搜索，不提交表单
            if (e.which == 13) {
                $(this).siblings('.selector-search').click();
                return false;
            }
        });

    $(function () {
        $('.user-and-team-selector').each(function () {
            var box = $(this), value = $.trim($('#' + box.attr('data-element-id')).val() || '');
            if (!box.attr('data-callback') && /^\d+$/.test(value) && !box.find('.selected-name').text()) {
                $.getJSON('/Common/FrequentContacts', { userIds: value }, function (data) {
                    if (data && data.length) {
                        box.find('.selected-name').text(data[0].Name);
                    }
                });
            }
        });
    });
})(jQuery);
