/*
 * Lays out the ring's dots as equal circles spaced evenly around a circle on the canvas, then
 * rebuilds the fading animation for the new children.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;


namespace PASESA
{
    public class LoadingDottedRing : LoadingSegments
    {
        protected override void AddChildren(double width, double height)
        {
            _canvas.Children.Clear();

            double angle = 0;
            double angleStep = (Math.PI * 2) / _count;
            // Dot radius and ring radius share one scale. For a 160 by 160 area with 16 dots, the
            // radius is 160/18 ≈ 8.9 and the ring radius is 80 - 8.9 ≈ 71.1, so the outer dot
            // edges meet the bounds of the shorter side.
            double halfRingWidth = Math.Min(width, height) / (_count + 2);
            double ringLength = Math.Min(width, height) / 2 - halfRingWidth;

            double centerX = width / 2;
            double centerY = height / 2;

            for (int i = 0; i < _count; i++)
            {
                // Angle 0 is to the right of the centre, and canvas y grows downward, so the dots
                // are placed clockwise.
                double x = centerX + ringLength * Math.Cos(angle);
                double y = centerY + ringLength * Math.Sin(angle);

                Ellipse ring = new Ellipse();
                ring.Width = halfRingWidth * 2;
                ring.Height = halfRingWidth * 2;
                ring.Fill = _ringFill;
                ring.Stroke = _ringStroke;
                // The offset is needed because Canvas.SetLeft and Canvas.SetTop position the
                // top-left corner, not the centre.
                Canvas.SetLeft(ring, x - halfRingWidth);
                Canvas.SetTop(ring, y - halfRingWidth);
                _canvas.Children.Add(ring);

                angle += angleStep;
            }

            UpdateAnimation();
        }
    }
}
