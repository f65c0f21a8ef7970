// 关注按钮（Html.FollowUser）：点击按钮时以 POST 请求它的 data-href（Common/_FollowUser 或 _CancelFollowUser），
// 成功后页面上同一用户的关注按钮都换成另一状态（关注 ↔ 取消关注，或“已关注”）。
$(document).on('click', 'a.follow-btn', function () {
    var id = $(this).attr('data-id');
    $.post($(this).attr('data-href'), function (data) {
        if (data.MessageType == 1) {
            $('.follow-button').has('[data-id="' + id + '"]').children().toggle();
        }
    });
    return false;
});
