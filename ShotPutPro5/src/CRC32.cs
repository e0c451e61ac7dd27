namespace ShotPut_Pro_5
{
    /// <summary>
    /// The standard CRC-32 as a HashAlgorithm. Its hash is the four bytes of the checksum with the
    /// highest first, so the hex string is the usual 8 digits (the package Crc32.NET does the work).
    /// </summary>
    public class CRC32 : Force.Crc32.Crc32Algorithm
    {
    }
}
