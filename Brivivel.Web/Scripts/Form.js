// 站点的表单脚本（Site 包的最后一个）。
// 表单按模型的 data-val-* 规则在浏览器中校验（jquery.validate.unobtrusive）：有字段不合规则（如 [Required] 的字段为空）时不提交，
// 第一条消息显示在表单的 .result 里，表单里没有 .result 时显示在页面的 .form-result 里；由脚本载入的表单在提交时才解析规则。
// class="ajax" 的表单校验通过后以 POST 提交（空着的文本框不提交），回复的消息同样显示，随后表单触发 "submitted" 事件，带着回复。
// class="ajax" 的链接以 POST 请求（有 data-confirm 时先确认），回复显示在 .form-result 里。
(function ($) {
    function show(target, data) {
        target.text(data.MessageContent || data.Message || data.message || '').attr('data-message-type', data.MessageType);
    }

    function resultOf(form) {
        var result = form.find('.result');
        return result.length ? result : $('.form-result');
    }

    $.validator.unobtrusive.options = {
        invalidHandler: function (event, validator) {
            show(resultOf($(this)), { MessageType: -1, MessageContent: validator.errorList.length ? validator.errorList[0].message : '' });
        }
    };

    $(document).on('submit', 'form', function (e) {
        var form = $(this);
        if (!form.data('unobtrusiveValidation')) {
            $.validator.unobtrusive.parse(form);
            if (form.data('unobtrusiveValidation') && !form.valid()) {
                // 页面自己的提交处理（绑定在其后）也不再运行
                e.stopImmediatePropagation();
                return false;
            }
        }
        if (!form.hasClass('ajax')) {
            return true;
        }
        // 空着的文本框（如未填的用户Id框）不提交
        var empty = form.find('input[type=text]').filter(function () { return !$.trim($(this).val()); }).prop('disabled', true);
        var fields = form.serialize();
        empty.prop('disabled', false);
        $.post(form.attr('action'), fields, function (data) {
            show(resultOf(form), data);
            form.trigger('submitted', [data]);
        });
        return false;
    });

    $(document).on('click', 'a.ajax', function () {
        var link = $(this);
        if (!link.data('confirm') || confirm(link.data('confirm'))) {
            $.post(link.attr('href'), function (data) {
                show($('.form-result'), data);
            });
        }
        return false;
    });
})(jQuery);
