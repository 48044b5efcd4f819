/*
 * Maps a numeric product ID to an internal license type. Each of the five listed IDs has its own
 * type, and every other ID falls through to Uninitialized.
 */
namespace pririvo.Licensing
{
    // Mappings from ProductIDs to internal license types
    static class PMLicenseTypes
    {
        public static PMLicenseTypeEnum MapProductIDToLicenceType(uint nProductId)
        {
            switch (nProductId)
            {
                case 300380201:
                    return PMLicenseTypeEnum.Licensed;
                case 300385958:
                    return PMLicenseTypeEnum.ASP;
                case 300385960:
                    return PMLicenseTypeEnum.SystemIntegrator;
                case 300385959:
                    return PMLicenseTypeEnum.EvaluationWithKey;
                case 300385961:
                    return PMLicenseTypeEnum.OEM;
                default:
                    // The PMLicenseKey constructor rejects Uninitialized, Unsupported and OEM, so
                    // an unlisted ID or the OEM ID makes that constructor throw.
                    return PMLicenseTypeEnum.Uninitialized;
            }
        }

    }

}
