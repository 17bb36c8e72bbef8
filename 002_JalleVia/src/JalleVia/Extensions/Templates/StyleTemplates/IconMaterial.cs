/*
 * Icon choices; None is the zero value, so an unset field reads None.
 */
namespace JalleVia.Extensions.Templates.StyleTemplates
{
    public enum IconMaterial
    {
        None,
        iconFile,
        iconClear,
        iconNext,
        iconDialpad,
        iconCheck
    }
}
