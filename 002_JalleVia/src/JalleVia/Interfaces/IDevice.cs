/*
 * Device identifiers: one fetched asynchronously and one instance ID returned synchronously.
 */
using System.Threading.Tasks;

namespace JalleVia.Interfaces
{
    public interface IDevice
    {
         Task<string> GetIdentifier();

        string GetInstanceID();
    }
}
