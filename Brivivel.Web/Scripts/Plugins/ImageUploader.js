// 从电脑选择文件或图片上传（文件与图片共用）：<a class="file-picker" href="文件上传器的地址（SiteUrls._FileUploader）" data-field="字段名">。
// 点链接时在其后打开文件上传器（Attachment/_FileUploader），附上回调函数名 callback；上传成功后上传器调用它，
// 附件的 Id 写进同一表单中名为 data-field 的字段（多个 Id 以逗号分隔），文件名列在链接前的 .picked-files 里。
// 链接有 data-single 时（如 Logo、皮肤）字段只保留最后上传的一个，显示这张图片，并收起上传器。
(function ($) {
    var count = 0;
    $(document).off('click.filePicker').on('click.filePicker', 'a.file-picker', function () {
        var link = $(this), frame = link.data('frame');
        if (frame) {
            frame.toggle();
            return false;
        }
        var callback = 'filePicked' + (++count);
        window[callback] = function (attachment) {
            var field = link.closest('form').find('[name="' + link.data('field') + '"]');
            var picked = link.prevAll('.picked-files').first();
            if (!picked.length) {
                picked = $('<span class="picked-files"></span>').insertBefore(link);
            }
            if (link.data('single') !== undefined) {
                field.val(attachment.id);
                picked.empty().append(attachment.imageUrl ? $('<img />').attr({ src: attachment.imageUrl, alt: attachment.name, height: 60 }) : $('<span />').text(attachment.name));
                link.data('frame').hide();
            } else {
                field.val(field.val() ? field.val() + ',' + attachment.id : attachment.id);
                picked.append($('<span class="picked-file" />').text(attachment.name), ' ');
            }
        };
        var href = link.attr('href');
        frame = $('<iframe class="file-uploader" frameborder="0" width="100%" height="150"></iframe>')
            .attr('src', href + (href.indexOf('?') < 0 ? '?' : '&') + 'callback=' + callback);
        link.after(frame).data('frame', frame);
        return false;
    });
})(jQuery);
