namespace ShotPut_Pro_5
{
    /// <summary>
    /// How one subname of a preset makes its part of the folder name. SPPreset.IntForConvention
    /// gives the number stored in the database and the index in the editor's lists.
    /// </summary>
    public enum NamingConvention
    {
        NONE,
        CUSTOM,
        CARD_NAME,
        CONSECUTIVE,
        TODAY,
        CREATION_DATE,
        MODIFY_DATE
    }
}
