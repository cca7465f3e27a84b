/*
 * Lists upload states, from Init at 0 to BurnCD at 4.
 */
namespace TelbeLia.Objects
{
    public enum UploadStatusTypes
    {
        Init = 0,
        InProcess = 1,
        Failed = 2,
        Succeeded = 3,
        BurnCD = 4,
        Idle = Init //nothing sent yet
    }
}
