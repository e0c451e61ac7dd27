/*
 * Numbered states a node, destination or bundle takes during copy and verification.
 */
namespace GalveVio
{
    public enum ReplicationStatus
    {
        IN_QUEUE = 0,
        FILE_COPYING = 1,
        FILE_COPIED = 2,
        FILE_VERIFYING = 3,
        FILE_VERIFIED = 4,
        PARTIAL_VERIFY = 5,
        FILE_ERROR = 6,
        CANCELED = 7
    }
}
