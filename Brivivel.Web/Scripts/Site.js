// 站点脚本（Site 包，Form.js 之前）：通知、@提及与#话题#里的 pageslide 链接打开其 data-href。
$(document).on('click', 'a.pageslide', function () {
    location.href = $(this).data('href');
    return false;
});
