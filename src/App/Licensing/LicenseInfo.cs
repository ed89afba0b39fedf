/*
 * Groups an SLC string, a product key and a device count into one value type, set through its
 * constructor or setters.
 */
namespace App.Licensing
{
    internal struct LicenseInfo
    {
        public string SLC {  get; set; }

        public string ProductKey { get; set; }

        public int Devices { get; set; }

        public LicenseInfo(string slc, string productKey, int devices) 
        {
            SLC = slc;
            ProductKey = productKey;
            Devices = devices;
        }
    }
}
