/*
 * Declares asynchronous GDG broadcast operations on a GdsJob: starting and stopping the broadcast,
 * uploading and querying its firmware file, and listing active or inactive sessions.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pritatro.Common.ProxyCore.FWDL
{
    public interface IASTRO_GDS_Controller
    {
        Task<bool> StartGdgBroadcast(GdsJob fwdlJob);

        Task<bool> UploadFirmwareFile(GdsJob fwdlJob);

        Task<bool> StopGdgBroadcast(GdsJob fwdlJob);
        Task<List<ASTRO_FWDL_GdsSessionReply>> getAllActiveJobsFromGDG();
        Task<List<ASTRO_FWDL_GdsSessionReply>> getAllInActiveJobsFromGDG();

        Task<bool> GetFirmwareFileInfo(GdsJob fwdlJob);
    }
}
