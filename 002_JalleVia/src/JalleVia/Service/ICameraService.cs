/*
 * Declares a contract that turns a string into a Xamarin.Forms Image and runs a string operation
 * that returns a bool.
 */
using Xamarin.Forms;

namespace JalleVia.Service
{
    public interface ICameraService
    {
       
       Image GetImageFromExtraPath(string trv);
       bool DelectFile(string add);


    }
}
