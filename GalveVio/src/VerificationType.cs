/*
 * Kinds of check a node can be verified with.
 */
namespace GalveVio
{
    public enum VerificationType
    {
        MD5 = 0,
        SHA256 = 1,
        SHA512 = 2,
        CRC = 3,
        SR_SUM = 4,
        FILE_SIZE = 5,
        NONE = 6
    }
}
