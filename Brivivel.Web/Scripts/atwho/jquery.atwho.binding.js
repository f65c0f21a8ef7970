// @ 提到：在有 data-atwho-url 的文本框里输入（按键或输入法）@ 和姓名，按该地址（Common/SearchAtUsers?q=姓名）列出匹配的人和部门，
// 点选一个，把“@姓名”换成 @姓名[uid:用户Id]（部门为 @部门名[oid:部门Id]），即 AtUserBodyProcessor 读取的写法。
// （第三方的 atwho 插件不随项目提供，这里只用 jQuery。）
(function ($) {
    var timer;

    function close(textarea) {
        $(textarea).next('ul.atwho-list').remove();
    }

    $(document).off('keyup.atwho input.atwho').on('keyup.atwho input.atwho', 'textarea[data-atwho-url]', function (e) {
        var textarea = this;
        if (e.which === 27 || !$(textarea).data('atwho-url')) {
            close(textarea);
            return;
        }
        var before = textarea.value.substring(0, textarea.selectionStart);
        var match = /@([^\s@\[\]]{1,20})$/.exec(before);
        clearTimeout(timer);
        if (!match) {
            close(textarea);
            return;
        }
        timer = setTimeout(function () {
            $.getJSON($(textarea).data('atwho-url'), { q: match[1] }, function (data) {
                close(textarea);
                if (!data || !data.length) {
                    return;
                }
                var list = $('<ul class="atwho-list"></ul>');
                $.each(data, function (i, item) {
                    $('<li><a href="javascript:;"></a></li>').find('a').text(item.Name)
                        .data('text', '@' + item.Name + item.Url + ' ').end().appendTo(list);
                });
                list.data('start', before.length - match[0].length).insertAfter(textarea);
            });
        }, 200);
    });

    $(document).off('click.atwho').on('click.atwho', 'ul.atwho-list a', function () {
        var list = $(this).closest('ul.atwho-list'), textarea = list.prev('textarea')[0];
        var start = list.data('start'), end = textarea.selectionStart, text = $(this).data('text');
        if (end < start) {
            end = start;
        }
        var rest = textarea.value.substring(end).replace(/^[^\s@\[\]]*/, '');
        textarea.value = textarea.value.substring(0, start) + text + rest;
        textarea.focus();
        textarea.selectionStart = textarea.selectionEnd = start + text.length;
        list.remove();
        return false;
    });
})(jQuery);
