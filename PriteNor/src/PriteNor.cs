/*
 * Declares the enums the program shares for codecs, quality, stream index kinds, duplicate-frame
 * patterns, frame-rate kinds, volume layouts, audio formats and launch modes.
 */
using System.Windows.Forms;



namespace PriteNor
{
    #region Types of numeric values sometimes represented by enums

    /// <summary>
    /// No member in these enums has an explicit value, so each member's number is its position from
    /// zero. Inserting a member anywhere but the end renumbers every member after it, including
    /// UNDEFINED.
    /// </summary>
    public enum CompressionCodec
    {
        MPEG4, 
        H264,
        MPEG1,
        FLASH_CODEC,
        WMV_CODEC,
        UNDEFINED
    }

    public enum CompressionQuality
    {
        HIGH_QUALITY,
        LOW_QUALITY 
    }

    internal enum TypesOfIndex
    {
        VideoType,
        AudioType,
        DataType,
        EOF
    }

    public enum DuplicatePattern
    {
        AAABBCCCDD_PATTERN,
        AAABBCCCDDEE_PATTERN
    }

    public enum FrameRateType { RECORDED, VIEWING };

    public enum VolumeType
    {
        PANASONIC_P2, PANASONIC_AVCHD, RED_ONE, SONY_NXCAM_AVCHD, SONY_XDCAM_EX, SONY_XDCAM_HD, 
        JVC_MP4, JVC_QT, CANON_5D, CANON_XF, CANON_AVCHD, APPLE_QUICKTIME, GO_PRO, UNDEFINED
    }

    public enum TelveNor
    {
        SHOTPUT_PRO, PROXYMILL, TEPHD, UNDEFINED
    }

    public enum FFmpegAudioFormat
    {
        AAC, APPLE_LOSSLESS, DPCM, MP3, PCM, REAL_AUDIO, SONIC, WINDOWS_MEDIA_2, UNDEFINED
    }

    public enum LaunchOptions
    {
        LAUNCH_NO_OPTION, LAUNCH_BUY, LAUNCH_AUTO_ACTIVATE, LAUNCH_MANUAL_ACTIVATE, LAUNCH_DEMO
    }

    #endregion
}
