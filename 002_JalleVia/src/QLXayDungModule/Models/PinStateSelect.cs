/*
 * Two pin states: unselected at zero, and so the default, and selected at one.
 */
namespace QLXayDungModule.Models
{
    public enum PinStateSelect
    {
        PinUnSelected = 0,
        PinSelected = 1
    }
}
