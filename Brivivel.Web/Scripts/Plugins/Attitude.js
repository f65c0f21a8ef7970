// 顶踩（Html.Attitude）：点击顶或踩时以 POST 请求 Common/_SupportOppose（operation 为 true 或 false），显示回复的消息；
// 成功时显示新的数目与自己的态度（单向模式再顶一次为取消），同一对象的顶过的人（Html.AttitudeUserBox）里显示或隐去自己。
$(document).on('click', '.attitude a[data-operation]', function () {
    var link = $(this), box = link.closest('.attitude');
    $.post(box.attr('data-url'), { operation: link.attr('data-operation') }, function (data) {
        box.find('.attitude-message').text(data.Msg || data.MessageContent || '');
        if (data.Count === undefined) {
            return;
        }
        var state = link.attr('data-operation');
        if (box.attr('data-mode') == 'Unidirection' && box.attr('data-is-support') == 'true') {
            state = '';
        }
        box.attr('data-is-support', state);
        box.find('.attitude-count').text(data.Count);
        box.find('.attitude-mine').text(state ? '已' + box.find('a[data-operation=' + state + ']').text() : '');
        $('.attitude-users[data-object-id="' + box.attr('data-object-id') + '"][data-tenant-type-id="' + box.attr('data-tenant-type-id') + '"] .attitude-me').toggle(state == 'true');
    });
    return false;
});
