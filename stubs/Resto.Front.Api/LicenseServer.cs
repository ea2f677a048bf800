// Stand-in for the host's licence server, which can't be had here: it grants no module.
namespace Resto.Front.Api
{
    public static class LicenseServer
    {
        public static bool IsLicensed(int moduleId)
        {
            return false;
        }
    }
}
