using System;
using Xamarin.Forms;

namespace JalleVia.CustomRenderers
{
    /// <summary>
    /// ViewCell that re-measures its row whenever its content asks to be measured again, e.g. when
    /// a tapped contact shows more lines, so an uneven-rows list grows the row with it.
    /// </summary>
    public class CustomFoceUpdateCell : ViewCell
    {
        private View view;

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(View))
            {
                if (view != null)
                {
                    view.MeasureInvalidated -= ViewMeasureInvalidated;
                }
                view = View;
                if (view != null)
                {
                    view.MeasureInvalidated += ViewMeasureInvalidated;
                }
            }
        }

        private void ViewMeasureInvalidated(object sender, EventArgs e)
        {
            ForceUpdateSize();
        }
    }
}
