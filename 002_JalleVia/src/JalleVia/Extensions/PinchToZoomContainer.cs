/*
 * Zooms its content with a two-finger pinch, keeping the scale between 1 and 4 and the scaled
 * content covering the container. Started records the scale and anchors the content at its
 * top-left, Running recomputes the scale and translation on every update, and Completed saves the
 * translation as the offset the next pinch builds on.
 */
using System;
using Xamarin.Forms;

namespace JalleVia.Extensions
{
    /// <summary>
    /// Holds a view (an image) that the user zooms with two fingers: the pinch scales the content
    /// between 1 and 4 times around the pinch point, and the content stays inside the container.
    /// </summary>
    public class PinchToZoomContainer : ContentView
    {
        private double currentScale = 1;
        private double startScale = 1;
        private double xOffset;
        private double yOffset;

        public PinchToZoomContainer()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);
        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (Content == null)
            {
                return;
            }
            switch (e.Status)
            {
                case GestureStatus.Started:
                    startScale = Content.Scale;
                    // A top-left anchor lets the translations below be measured from the content's
                    // origin.
                    Content.AnchorX = 0;
                    Content.AnchorY = 0;
                    break;
                case GestureStatus.Running:
                    // Each update adds (e.Scale - 1) times the starting scale, then clamps the
                    // result to 1..4. For example, from scale 1 with e.Scale 1.2 the new scale is
                    // 1.2, and a result of 4.5 becomes 4.
                    currentScale = Math.Min(4, Math.Max(1, currentScale + (e.Scale - 1) * startScale));
                    double renderedX = Content.X + xOffset;
                    double deltaX = renderedX / Width;
                    double deltaWidth = Width / (Content.Width * startScale);
                    // originX is the pinch point's fraction of the content's width, corrected for
                    // the current offset and the starting scale.
                    double originX = (e.ScaleOrigin.X - deltaX) * deltaWidth;
                    double renderedY = Content.Y + yOffset;
                    double deltaY = renderedY / Height;
                    double deltaHeight = Height / (Content.Height * startScale);
                    double originY = (e.ScaleOrigin.Y - deltaY) * deltaHeight;
                    double targetX = xOffset - (originX * Content.Width) * (currentScale - startScale);
                    double targetY = yOffset - (originY * Content.Height) * (currentScale - startScale);
                    // Translation is clamped to -Width*(scale-1)..0. At scale 2 with content 300
                    // wide, X stays within -300..0, so no edge of the scaled content pulls inside
                    // the container.
                    Content.TranslationX = Math.Min(0, Math.Max(targetX, -Content.Width * (currentScale - 1)));
                    Content.TranslationY = Math.Min(0, Math.Max(targetY, -Content.Height * (currentScale - 1)));
                    Content.Scale = currentScale;
                    break;
                case GestureStatus.Completed:
                    xOffset = Content.TranslationX;
                    yOffset = Content.TranslationY;
                    break;
            }
        }
    }
}
