/*
 * Draws three quarters of a circle, 20 pixels across, and turns it once a second round its centre,
 * without end.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace EvmeDex.UploadPlugin.View.SupportClasses
{
    /// <summary>
    /// A turning arc shown while the items are prepared.
    /// </summary>
    public class Spinner : ContentControl
    {
        public Spinner()
        {
            // The rotation's centre (10,10) is the middle of the 20-by-20 path, so the arc turns
            // in place instead of swinging round its corner.
            var rotation = new RotateTransform(0, 10, 10);
            Content = new Path
            {
                Width = 20,
                Height = 20,
                Data = Geometry.Parse("M 10,2 A 8,8 0 1 1 2,10"),
                Stroke = Brushes.SteelBlue,
                StrokeThickness = 3,
                RenderTransform = rotation
            };
            rotation.BeginAnimation(RotateTransform.AngleProperty,
                new DoubleAnimation(0, 360, new Duration(TimeSpan.FromSeconds(1))) { RepeatBehavior = RepeatBehavior.Forever });
        }
    }
}
