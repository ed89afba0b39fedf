namespace App.Licensing
{
    /// <summary>
    /// The values that EvneNorDefinition.licenseState takes: 0 not verified, 1 verified, 2 verified
    /// for fewer items than there are devices.
    /// </summary>
    internal enum AuthorizationValidStatus
    {
        None = 0,
        Authorized = 1,
        Expired = 2
    }
}
