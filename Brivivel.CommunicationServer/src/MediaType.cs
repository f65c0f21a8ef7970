/*
 * Media kinds numbered 1 to 8, then Attachment, Wiki, Multimedia and Other at 10, 20, 30 and 99,
 * with All at 9999.
 */
namespace Brivivel.CommunicationServer
{
    public enum MediaType
    {
        Image = 1,
        Video = 2,
        Flash = 3,
        Audio = 4,
        PDF = 5,
        Text = 6,
        Office = 7,
        Document = 8,
        Attachment = 10,
        Wiki = 20,
        Multimedia = 30,
        Other = 99,
        All = 9999
    }
}
