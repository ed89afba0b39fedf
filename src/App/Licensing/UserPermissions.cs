/*
 * Holds a set of redaction and playback permissions as a value type: switching redaction, a count
 * of playback days, export, admin and solid-color flags.
 */
namespace App.Licensing
{
    internal struct UserPermissions
    {
        public bool IsSwitchingRedactionAllowed;

        public int NumberOfPlaybackDays;

        public bool IsPlaybackExportAllowed;

        public bool IsAdminUser;

        public bool IsSolidColor;

        public UserPermissions(bool isSwitchingRedactionAllowed, int numberOfPlaybackDays, bool isPlaybackExportAllowed, bool isAdminUser, bool isSolidColor)
        {
            IsSwitchingRedactionAllowed = isSwitchingRedactionAllowed;
            NumberOfPlaybackDays = numberOfPlaybackDays;
            IsPlaybackExportAllowed = isPlaybackExportAllowed;
            IsAdminUser = isAdminUser;
            IsSolidColor = isSolidColor;
        }

        /// <summary>
        /// Every field is a value type, so this copy equals assigning the struct and shares nothing
        /// with toCopy.
        /// </summary>
        public UserPermissions(UserPermissions toCopy)
        {
            IsSwitchingRedactionAllowed = toCopy.IsSwitchingRedactionAllowed;
            NumberOfPlaybackDays = toCopy.NumberOfPlaybackDays;
            IsPlaybackExportAllowed = toCopy.IsPlaybackExportAllowed;
            IsAdminUser = toCopy.IsAdminUser;
            IsSolidColor = toCopy.IsSolidColor;
        }
    }
}
