/*
 * A Label that draws Material icons by ligature. Its font follows the MaterialIcons app resource,
 * and each change of Icon replaces Text with the ligature name that GlyphOf picks for it.
 */
using Xamarin.Forms;

namespace JalleVia.Extensions.Templates.StyleTemplates
{
    /// <summary>
    /// A Material icon drawn by the MaterialIcons font: Icon picks the glyph (its ligature name);
    /// None shows nothing.
    /// </summary>
    public class LabelMaterialStyle : Label
    {
        /// <summary>
        /// The default is None, so the handler does not run until a different icon is set, and a
        /// fresh label keeps null text rather than an empty string.
        /// </summary>
        public static readonly BindableProperty IconProperty =
            BindableProperty.Create(nameof(Icon), typeof(IconMaterial), typeof(LabelMaterialStyle), IconMaterial.None,
                propertyChanged: (bindable, oldValue, newValue) => ((LabelMaterialStyle)bindable).Text = GlyphOf((IconMaterial)newValue));

        public LabelMaterialStyle()
        {
            SetDynamicResource(FontFamilyProperty, "MaterialIcons");
        }

        public IconMaterial Icon
        {
            get => (IconMaterial)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        private static string GlyphOf(IconMaterial icon)
        {
            switch (icon)
            {
                case IconMaterial.iconFile:
                    return "insert_drive_file";
                case IconMaterial.iconClear:
                    return "clear";
                case IconMaterial.iconNext:
                    return "navigate_next";
                case IconMaterial.iconDialpad:
                    return "dialpad";
                case IconMaterial.iconCheck:
                    return "check";
                default:
                    // None, and any member without a case here, gives empty text, which shows no
                    // glyph.
                    return string.Empty;
            }
        }
    }
}
