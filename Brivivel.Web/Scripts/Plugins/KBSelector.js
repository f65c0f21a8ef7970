// 文库选择器（Html.KBSelector）：点按钮（#kbSelected）列出可选的文库：这一级的文库（按钮的 data-id、data-title）与它有权限的下级
// （Knowledge/_KBSelectorList，地址取自按钮的 data-href，回复为 JSON 字符串）。点文库名即选中：它的 Id 写进隐藏字段，按钮显示它的名称；
// 点“下级”列出那个文库的下级。选择器外层元素有 data-name 时，隐藏字段以这个名称提交（如移动时的 targetKBId）；
// 按钮已显示一个文库（有权限的根文库）时，未另选也提交它。
(function ($) {
    function init() {
        $('[id=kbSelector]').not('.kb-selector-ready').each(function () {
            var selector = $(this).addClass('kb-selector-ready');
            var button = selector.children('button'), hidden = selector.children('input[type=hidden]');
            if (selector.parent().data('name')) {
                hidden.attr('name', selector.parent().data('name'));
            }
            if (!hidden.val() && button.text().indexOf('请选择') < 0) {
                hidden.val(button.data('id'));
            }
        });
    }

    function item(kb, children) {
        var li = $('<li></li>');
        $('<a href="javascript:;" class="kb-pick"></a>').text(kb.title).data('kb', kb).appendTo(li);
        if (children) {
            li.append(' ');
            $('<a href="javascript:;" class="kb-children">下级</a>').data('kb', kb).appendTo(li);
        }
        return li;
    }

    function show(selector, kb) {
        selector.children('.kb-list').remove();
        var list = $('<ul class="kb-list"></ul>').append(item(kb, false)).appendTo(selector);
        $.getJSON(kb.href, function (data) {
            var kbs = typeof data === 'string' ? $.parseJSON(data) : data;
            $.each(kbs || [], function (i, child) {
                list.append(item(child, true));
            });
        });
    }

    $(document).off('click.kbSelector').on('click.kbSelector', '[id=kbSelected]', function () {
        var button = $(this), selector = button.parent();
        if (selector.children('.kb-list').length) {
            selector.children('.kb-list').remove();
            return false;
        }
        show(selector, { id: button.data('id'), title: button.data('title'), href: button.data('href') });
        return false;
    });

    $(document).off('click.kbChildren').on('click.kbChildren', '.kb-list a.kb-children', function () {
        show($(this).closest('.kb-list').parent(), $(this).data('kb'));
        return false;
    });

    $(document).off('click.kbPick').on('click.kbPick', '.kb-list a.kb-pick', function () {
        var selector = $(this).closest('.kb-list').parent(), kb = $(this).data('kb');
        selector.children('input[type=hidden]').val(kb.id).trigger('change');
        selector.children('button').text(kb.title + ' ').append('<i class="caret"></i>');
        selector.children('.kb-list').remove();
        return false;
    });

    init();
    $(init);
})(jQuery);
