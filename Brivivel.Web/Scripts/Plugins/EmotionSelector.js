// 表情选择器：点 a.emotion-picker 时在其后载入表情列表（Common/_EmotionSelector，地址取自 href），再点一次收起；
// 点一个表情，把它写作 [描述] 插入同一表单的文本框（光标处，没有光标时在末尾）。
(function ($) {
    $(document).off('click.emotionPicker').on('click.emotionPicker', 'a.emotion-picker', function () {
        var link = $(this), panel = link.data('panel');
        if (panel) {
            panel.toggle();
            return false;
        }
        panel = $('<div class="emotion-panel"></div>').load(link.attr('href'));
        link.after(panel).data('panel', panel);
        return false;
    });

    $(document).off('click.emotionSelector').on('click.emotionSelector', '.emotion-panel img', function () {
        var panel = $(this).closest('.emotion-panel');
        var textarea = panel.closest('form').find('textarea').first()[0];
        var text = '[' + $(this).attr('title') + ']';
        if (!textarea) {
            return;
        }
        var start = textarea.selectionStart, value = textarea.value;
        if (typeof start !== 'number') {
            start = value.length;
        }
        textarea.value = value.substring(0, start) + text + value.substring(textarea.selectionEnd || start);
        textarea.focus();
        textarea.selectionStart = textarea.selectionEnd = start + text.length;
        panel.hide();
    });
})(jQuery);
