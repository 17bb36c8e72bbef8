/*
 * Location prompt contract; CheckLocationServices returns a nullable bool, so null is a third
 * possible result.
 */
using System;
using System.Threading.Tasks;

namespace JalleVia.Interfaces
{
    public interface ISettingPrompt
    {
        EventHandler<bool> GpsSettingCallback { get; set; }
        void Location();
        Task<bool?> CheckLocationServices();

    }
}
