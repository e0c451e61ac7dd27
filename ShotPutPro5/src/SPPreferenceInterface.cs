namespace ShotPut_Pro_5
{
    /// <summary>
    /// One page of the Preferences window. LoadInterface fills the page's controls from the
    /// settings when the page is shown; SavePreferences writes what its bindings don't.
    /// </summary>
    public interface SPPreferenceInterface
    {
        void LoadInterface();
        void SavePreferences();
    }
}
