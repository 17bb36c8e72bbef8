/*
 * Speak returns a Task of string; DeleteToken takes a text argument.
 */
using System.Threading.Tasks;

namespace JalleVia.Interfaces
{
    public interface ITextToPlatform
    {
        Task<string> Speak(string text);
        void DeleteToken(string text); 
    }
}
