/*
 * Declares adding or removing a radio for a GdsJob and building a trunking data group list.
 */
using System.Threading.Tasks;

namespace Pritatro.Common.ProxyCore.FWDL
{
    public interface IASTRO_PM_Controller
    {
       Task<int> AddRemoveRadio(GdsJob job,bool removeRadio);
       ASTRO_FWDL_TrunkingDataGroupList populateTrunkingList();
    }
}
