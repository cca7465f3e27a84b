/*
 * Lists machine driver codes. Numbering starts at 1 with None, so 0 matches no member, and LAST is
 * 18, one past the highest driver code.
 */
namespace TelbeLia.Objects
{
    public enum MachineDrivers
    {
        None = 1,
        NHF = 2,
        FUJI = 3,
        ADW = 4,
        MUL = 5,
        WIN = 6,
        KM = 7,
        DKS = 8,
        MLC = 9,
        CHR = 10,
        ZETA = 11,
        THETA = 12,
        FUJIMOTO = 13,
        XEROX_DP = 14,
        SMI = 15,
        XNSM = 16,
        Cyra = 17,
        LAST = 18
    }

}
