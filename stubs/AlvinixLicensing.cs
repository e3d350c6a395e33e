// Stand-in for the maker's licence check: it always refuses. No key, setting or switch passes it.
using PX.Data;

namespace AlvinixLicensing
{
    public class CWLicensingGraph : PXGraph
    {
        public static bool CheckLicense(PXGraph graph, string product) => false;
    }
}
