// Stand-in for the Blend SDK's Microsoft.Expression.Drawing, which no package registry here serves:
// the Arc shape that the Shell's load window (008) draws, written from its use there.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Microsoft.Expression.Shapes
{
    /// <summary>An arc of the ellipse that fills the shape, from StartAngle to EndAngle (degrees, clockwise from the top).</summary>
    public class Arc : Shape
    {
        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register("StartAngle", typeof(double), typeof(Arc),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register("EndAngle", typeof(double), typeof(Arc),
            new FrameworkPropertyMetadata(90.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                double inset = StrokeThickness / 2, rx = Math.Max(0, RenderSize.Width / 2 - inset), ry = Math.Max(0, RenderSize.Height / 2 - inset);
                Point At(double angle) => new Point(RenderSize.Width / 2 + rx * Math.Sin(angle * Math.PI / 180), RenderSize.Height / 2 - ry * Math.Cos(angle * Math.PI / 180));
                double sweep = Math.Min(Math.Abs(EndAngle - StartAngle), 359.99);
                var figure = new PathFigure { StartPoint = At(StartAngle), IsClosed = false };
                figure.Segments.Add(new ArcSegment(At(StartAngle + sweep), new Size(rx, ry), 0, sweep > 180, SweepDirection.Clockwise, true));
                return new PathGeometry(new[] { figure });
            }
        }
    }
}
