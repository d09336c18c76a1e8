/*
 * Declares the five asynchronous operations that MGMRequestor implements, each of which resolves
 * to true on success.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace Pritatro.ExternalServices.MGM
{
    public interface IMGMRequestor
    {
        Task<bool> AddRadioToApplicationGroupAsync();
        Task<bool> RemoveRadioFromApplicationGroupAsync();
        Task<bool> CreateApplicationGroupAsync();
        Task<bool> DeleteApplicationGroupAsync();
        Task<bool> CanConnectToMGMAsync();
    }
}
