/*
 * Lists mail body formats: plain text, HTML, or both.
 */
namespace TelbeLia.Objects
{
    public enum MailBodyType
    {
        Text = 0,
        Html = 1,
        TextHtml = 2
    }
}
