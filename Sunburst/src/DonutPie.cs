/*
 * Draws one segment of a sunburst ring as a WPF shape and turns mouse actions on it into calls on
 * the owning control. The outline is rebuilt from the centre, radius, width and angle properties
 * each time WPF reads DefiningGeometry. Each instance wraps a domain object whose parentObj chain
 * leads up to a PrinciplePie that holds the control. Entering swaps in HighlightFill and shows a
 * labelled rectangle for each ancestor level, and leaving restores the fill and hides them.
 * Releasing a mouse button builds a Query from RingLevel and the chain's text values and sends it
 * to the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Sunburst
{
    public class DonutPie : Shape
    {
        /// <summary>
        /// Holds the fill that was active when the pointer entered, so OnMouseLeave can put it back
        /// after the highlight.
        /// </summary>
        private Brush originalFill;
        /// <summary>
        /// Domain node this segment shows: its text becomes labels and query names, and its
        /// parentObj chain leads to the owning control.
        /// </summary>
        private IPie domainObj;

        /// <summary>
        /// Get or set the X coordinate of the centre of all arcs.
        /// </summary>
        public double CentreX { get; set; }

        /// <summary>
        /// Get or set the Y coordinate of the centre of all arcs.
        /// </summary>
        public double CentreY { get; set; }

        /// <summary>
        /// Get or set the outer radius of the arc.
        /// </summary>
        public double Radius { get; set; }

        /// <summary>
        /// Get or set the angle at which the arc starts, in degrees.
        /// </summary>
        public double StartAngle { get; set; }

        /// <summary>
        /// Get or set the angle at which the arc ends, in degrees.
        /// </summary>
        public double EndAngle { get; set; }

        /// <summary>
        /// Get or set the width of the donut containing the arc.
        /// </summary>
        public double DonutWidth { get; set; }
        /// <summary>
        /// Alias for the inherited Stroke; reading or writing it touches the same outline brush.
        /// </summary>
        public Brush BorderStroke
        {
            get
            {
                return this.Stroke;
            }

            set
            {
                this.Stroke = value;
            }
          }

        /// <summary>
        /// Construct a new DonutPie instance.
        /// </summary>
        public DonutPie(IPie domainObj)
        {
            // Every segment starts with this solid blue fill and a white one-pixel outline, which
            // separates neighbouring segments. Callers that want category colours replace Fill
            // afterwards.
            this.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#4386D8");
            this.Stroke= System.Windows.Media.Brushes.White;
            this.StrokeThickness = 1.0;
            this.domainObj = domainObj;
        }

        /// <summary>
        /// Ring level and pie type together pick the query kind. When isDesignSmellPieType is true,
        /// rings 1 to 4 mean principle, smell, namespace and type; otherwise they mean smell,
        /// namespace, type and method. Deeper queries fill their names by walking up parentObj, so
        /// a method query on ring 4 takes the smell name from three levels up. For a RingLevel
        /// outside 1 to 4, only pieType is set on the query before it is sent.
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            Query query = new Query();
            query.pieType = this.domainObj.pieType;
            if (this.RingLevel == 1)
            {
                if (this.domainObj.isDesignSmellPieType(this.domainObj.pieType))
                {
                    query.queryType = QueryType.Principle;
                }
                else 
                {
                    query.queryType = QueryType.Smell;
                    query.smellName = this.domainObj.text;
                }
            }
            if (this.RingLevel == 2)
            {
                if (this.domainObj.isDesignSmellPieType(this.domainObj.pieType))
                {
                    query.queryType = QueryType.Smell;
                    query.smellName = this.domainObj.text;
                }
                else
                {
                    query.queryType = QueryType.Namespace;
                    query.smellName = this.domainObj.parentObj.text;
                    query.nsName = this.domainObj.text;
                }
            }
            if (this.RingLevel == 3)
            {
                if (this.domainObj.isDesignSmellPieType(this.domainObj.pieType))
                {
                    query.queryType = QueryType.Namespace;
                    query.smellName = this.domainObj.parentObj.text;
                    query.nsName = this.domainObj.text;
                }
                else
                {
                    query.queryType = QueryType.Type;
                    query.smellName = this.domainObj.parentObj.parentObj.text;
                    query.nsName = this.domainObj.parentObj.text;
                    query.typeName = this.domainObj.text;
                }
            }
            if (this.RingLevel == 4)
            {
                if (this.domainObj.isDesignSmellPieType(this.domainObj.pieType))
                {
                    query.queryType = QueryType.Type;
                    query.smellName = this.domainObj.parentObj.parentObj.text;
                    query.nsName = this.domainObj.parentObj.text;
                    query.typeName = this.domainObj.text;
                }
                else
                {
                    query.queryType = QueryType.Method;
                    query.smellName = this.domainObj.parentObj.parentObj.parentObj.text;
                    query.nsName = this.domainObj.parentObj.parentObj.text;
                    query.typeName = this.domainObj.parentObj.text;
                    query.methodName = this.domainObj.text;
                }
            }

            // The control may be either of two control types, and each exposes its own
            // callInvokeQuery, so both are checked. If getControl returns null, neither check
            // matches and the query is dropped.
            UserControl control = getControl();
            if (control is SunburstControl)
            {
                ((SunburstControl)control).callInvokeQuery(query);
                
            }
            if (control is ImplSunburst)
            {
                 ((ImplSunburst)control).callInvokeQuery(query);
            }
        }

        /// <summary>
        /// Climbs as many parentObj links as the node's depth needs to reach the PrinciplePie that
        /// stores the control. The casts throw if that ancestor is not a PrinciplePie, and other
        /// node kinds yield null.
        /// </summary>
        private UserControl getControl()
        {
            UserControl control = null;
            if (this.domainObj is PrinciplePie)
            {
                control = ((PrinciplePie)this.domainObj).control;
            }
            //smell case
            if (this.domainObj is SmellPie)
            {
                control = ((PrinciplePie)this.domainObj.parentObj).control;
            }
            //namespace case
            if (this.domainObj is NamespacePie)
            {
                control = ((PrinciplePie)this.domainObj.parentObj.parentObj).control;
            }
            //type case
            if (this.domainObj is TypePie)
            {
                control = ((PrinciplePie)this.domainObj.parentObj.parentObj.parentObj).control;
            }
            return control;
        }

        /// <summary>
        /// Undoes OnMouseEnter: it restores the saved fill and hides the same set of rectangles
        /// that were shown for this node's depth. A type node, for example, hides all four.
        /// </summary>
        protected override void  OnMouseLeave(MouseEventArgs e)
        {
 	         base.OnMouseLeave(e);
            
            // Only meaningful after OnMouseEnter has stored originalFill, because entering and
            // leaving come in pairs for a pointer.
            this.Fill = this.originalFill;


            //Principle Case
            if (this.domainObj is PrinciplePie)
            {
                UserControl control = ((PrinciplePie)this.domainObj).control;
                if (control is SunburstControl)
                {
                    ((SunburstControl)control).hidePrincipleRectangle();
                }
                if (control is ImplSunburst)
                {
                    ((ImplSunburst)control).hidePrincipleRectangle();
                }
            }
            
            //smell case
            if (this.domainObj is SmellPie)
            {
                UserControl control = ((PrinciplePie)this.domainObj.parentObj).control;
                if (control is SunburstControl)
                {
                    SunburstControl hoverControl = ((SunburstControl)control);
                    hoverControl.hidePrincipleRectangle();
                    hoverControl.hideSmellRectangle();
                }
                if (control is ImplSunburst)
                {
                    ImplSunburst hoverControl = ((ImplSunburst)control);
                    hoverControl.hidePrincipleRectangle();
                    hoverControl.hideSmellRectangle();
                }
            }
            //namespace case
            if (this.domainObj is NamespacePie)
            {
                UserControl control = ((PrinciplePie)this.domainObj.parentObj.parentObj).control;
                if (control is SunburstControl)
                {
                    SunburstControl hoverControl = ((SunburstControl)control);
                    hoverControl.hidePrincipleRectangle();
                    hoverControl.hideSmellRectangle();
                    hoverControl.hideNamespaceRectangle();
                }
                if (control is ImplSunburst)
                {
                    ImplSunburst hoverControl = ((ImplSunburst)control);
                    hoverControl.hidePrincipleRectangle();
                    hoverControl.hideSmellRectangle();
                    hoverControl.hideNamespaceRectangle();
                }
            }
            //type case
            if (this.domainObj is TypePie)
            {
                UserControl control = ((PrinciplePie)this.domainObj.parentObj.parentObj.parentObj).control;
                if (control is SunburstControl)
                {
                    SunburstControl hoverControl = ((SunburstControl)control);
                    hoverControl.hidePrincipleRectangle();
                    hoverControl.hideSmellRectangle();
                    hoverControl.hideNamespaceRectangle();
                    hoverControl.hideTypeRectangle();
                }
                if (control is ImplSunburst)
                {
                    ImplSunburst hoverControl = ((ImplSunburst)control);
                    hoverControl.hidePrincipleRectangle();
                    hoverControl.hideSmellRectangle();
                    hoverControl.hideNamespaceRectangle();
                    hoverControl.hideTypeRectangle();
                }
            }
        }
        /// <summary>
        /// Saves the current fill before swapping in HighlightFill, so that leaving can restore it.
        /// For the node's kind, it shows one labelled rectangle per level from the principle down
        /// to the node itself, taking each label from the matching ancestor's text. A NamespacePie,
        /// for example, shows its grandparent's text as the principle, its parent's as the smell
        /// and its own as the namespace.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            this.originalFill = this.Fill;
            this.Fill = this.HighlightFill;

            //Principle Case
            if (this.domainObj is PrinciplePie)
            {
               UserControl control = ((PrinciplePie)this.domainObj).control;
               if (control is SunburstControl)
               {
                   SunburstControl hoverControl = ((SunburstControl)control);
                   showHelpTextPrinciple(hoverControl,this.domainObj.text);
               }
               if (control is ImplSunburst)
               {
                   ImplSunburst hoverControl = ((ImplSunburst)control);
                   showHelpTextPrinciple(hoverControl, this.domainObj.text);
               }
            }
                //smell case
            if (this.domainObj is SmellPie)
            {
                UserControl control = ((PrinciplePie)this.domainObj.parentObj).control;
                if (control is SunburstControl)
                {
                    SunburstControl hoverControl = ((SunburstControl)control);
                    showHelpTextPrinciple(hoverControl,this.domainObj.parentObj.text);
                    showHelpTextSmell(hoverControl, this.domainObj.text);
                }
                if (control is ImplSunburst)
                {
                    ImplSunburst hoverControl = ((ImplSunburst)control);
                    showHelpTextPrinciple(hoverControl, this.domainObj.parentObj.text);
                    showHelpTextSmell(hoverControl, this.domainObj.text);
                }
            }
             //namespace case
            if (this.domainObj is NamespacePie)
            {
                UserControl control = ((PrinciplePie)this.domainObj.parentObj.parentObj).control;
                if (control is SunburstControl)
                {
                    SunburstControl hoverControl = ((SunburstControl)control);
                    showHelpTextPrinciple(hoverControl, this.domainObj.parentObj.parentObj.text);
                    showHelpTextSmell(hoverControl, this.domainObj.parentObj.text);
                    showHelpTextNamespace(hoverControl, this.domainObj.text);
                }
                if (control is ImplSunburst)
                {
                    ImplSunburst hoverControl = ((ImplSunburst)control);
                    showHelpTextPrinciple(hoverControl, this.domainObj.parentObj.parentObj.text);
                    showHelpTextSmell(hoverControl, this.domainObj.parentObj.text);
                    showHelpTextNamespace(hoverControl, this.domainObj.text);
                }
            }
            //type case
            if (this.domainObj is TypePie)
            {
                UserControl control = ((PrinciplePie)this.domainObj.parentObj.parentObj.parentObj).control;
                if (control is SunburstControl)
                {
                    SunburstControl hoverControl = ((SunburstControl)control);
                    showHelpTextPrinciple(hoverControl,this.domainObj.parentObj.parentObj.parentObj.text);
                    showHelpTextSmell(hoverControl, this.domainObj.parentObj.parentObj.text);
                    showHelpTextNamespace(hoverControl, this.domainObj.parentObj.text);
                    showHelpTextType(hoverControl, this.domainObj.text);
                }
                if (control is ImplSunburst)
                {
                    ImplSunburst hoverControl = ((ImplSunburst)control);
                    showHelpTextPrinciple(hoverControl, this.domainObj.parentObj.parentObj.parentObj.text);
                    showHelpTextSmell(hoverControl, this.domainObj.parentObj.parentObj.text);
                    showHelpTextNamespace(hoverControl, this.domainObj.parentObj.text);
                    showHelpTextType(hoverControl, this.domainObj.text);
                }
            }
        }

        /// <summary>
        /// Each showHelpText helper passes this segment's own pieType, not the ancestor's, even
        /// when the label text comes from an ancestor, so all rectangles shown on one hover get the
        /// same type.
        /// </summary>
        private void showHelpTextType(UserControl control,string text)
        {
            if (control is SunburstControl)
            {
                ((SunburstControl)control).showTypeRectangle(text,this.domainObj.pieType);
            }
            if (control is ImplSunburst)
            {
                ((ImplSunburst)control).showTypeRectangle(text, this.domainObj.pieType);
            }
        }

        private void showHelpTextNamespace(UserControl control, string text)
        {
            if (control is SunburstControl)
            {
                ((SunburstControl)control).showNamespaceRectangle(text, this.domainObj.pieType);
            }
            if (control is ImplSunburst)
            {
                ((ImplSunburst)control).showNamespaceRectangle(text, this.domainObj.pieType);
            }

        }

        private void showHelpTextSmell(UserControl control, string text)
        {
            if (control is SunburstControl)
            {
                ((SunburstControl)control).showSmellRectangle(text,this.domainObj.pieType);
            }
            if (control is ImplSunburst)
            {
                ((ImplSunburst)control).showSmellRectangle(text, this.domainObj.pieType);
            }
        }

        private void showHelpTextPrinciple(UserControl control, string text)
        {
            if (control is SunburstControl)
            {
                ((SunburstControl)control).showPrincipleRectangle(text,this.domainObj.pieType);
            }
            if (control is ImplSunburst)
            {
                ((ImplSunburst)control).showPrincipleRectangle(text, this.domainObj.pieType);
            }
        }

        /// <summary>
        /// Angles are degrees measured clockwise from twelve o'clock, and the result is relative to
        /// the origin, so callers must offset by the centre. Subtracting 90 moves zero to the top,
        /// and because WPF's Y axis points down, rising angles turn clockwise. For angle 0 and
        /// radius 100, angleRad is -pi/2, giving (0, -100), straight up; angle 90 gives (100, 0),
        /// to the right.
        /// </summary>
        public static Point ComputeCartesianCoordinate(double angle, double radius)
        {
            // convert from degrees to radians
            // and adjust for the Y axis pointing downwards in WPF.
            double angleRad = (Math.PI / 180.0) * (angle - 90);

            double x = radius * Math.Cos(angleRad);
            double y = radius * Math.Sin(angleRad);

            return new Point(x, y);
        }

        /// <summary>
        /// A fresh frozen geometry is built on every read, so it always reflects the current
        /// properties. Those are plain properties that send WPF no change notice when set.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                // Create a StreamGeometry to use to specify myPath.
                StreamGeometry geometry = new StreamGeometry();
                // EvenOdd decides which regions of the closed outline count as inside and get
                // filled.
                geometry.FillRule = FillRule.EvenOdd;

                // Open a StreamGeometryContext that can be used to describe this StreamGeometry 
                // object's contents.
                using (StreamGeometryContext ctx = geometry.Open())
                {
                    DrawGeometry(ctx);
                }

                // Freeze the geometry (make it unmodifiable)
                // for additional performance benefits.
                geometry.Freeze();
                return geometry;
            }
        }

        /// <summary>
        /// Traces the segment as one closed figure. It arcs clockwise along the inner edge from
        /// StartAngle to EndAngle, draws a straight line outward, then arcs counterclockwise along
        /// the outer edge back to StartAngle. Closing the figure adds the second radial edge.
        /// </summary>
        private void DrawGeometry(StreamGeometryContext context)
        {
            Point centrePoint = new Point(this.CentreX, this.CentreY);
            // Inner radius is Radius minus DonutWidth; a width equal to Radius collapses the inner
            // edge to the centre point, making a plain pie slice.
            Point innerArcStartPoint = DonutPie.ComputeCartesianCoordinate(this.StartAngle, this.Radius - this.DonutWidth);
            innerArcStartPoint.Offset(this.CentreX, this.CentreY);

            Point innerArcEndPoint = DonutPie.ComputeCartesianCoordinate(this.EndAngle, this.Radius - this.DonutWidth);
            innerArcEndPoint.Offset(this.CentreX, this.CentreY);

            // Outer points are named by travel order: the outer arc begins at EndAngle and ends at
            // StartAngle because the outline runs back counterclockwise.
            Point outerArcStartPoint = DonutPie.ComputeCartesianCoordinate(this.EndAngle, this.Radius);
            outerArcStartPoint.Offset(this.CentreX, this.CentreY);

            Point outerArcEndPoint = DonutPie.ComputeCartesianCoordinate(this.StartAngle, this.Radius);
            outerArcEndPoint.Offset(this.CentreX, this.CentreY);

            // ArcTo needs the large-arc flag to choose between the two possible arcs joining the
            // same endpoints. A span of 200 degrees sets it, while exactly 180 leaves it false.
            bool isLargeArc = ((this.EndAngle - this.StartAngle) > 180.0);

            Size outerArcSize = new Size(this.Radius,
                                         this.Radius);

            Size innerArcSize = new Size(this.Radius - this.DonutWidth,
                                         this.Radius - this.DonutWidth);
            // For a full circle the start and end points coincide, and an arc whose endpoints are
            // the same draws nothing, so each edge is split in two. With StartAngle 0 and EndAngle
            // 360, the inner edge runs large from 0 to 200 degrees and then small from 200 to 360.
            // The outer edge runs small from 360 back to 200, then large to 0. The split at 200
            // keeps every piece unambiguous in size, one above 180 degrees and one below.
            if ((EndAngle - StartAngle) == 360)
            {
                Point secondinnerArcEndPoint = DonutPie.ComputeCartesianCoordinate(this.StartAngle + 200, this.Radius - this.DonutWidth);
                secondinnerArcEndPoint.Offset(this.CentreX, this.CentreY);

                Point secondOuterArcStartPoint = DonutPie.ComputeCartesianCoordinate(this.EndAngle - 160, this.Radius);
                secondOuterArcStartPoint.Offset(this.CentreX, this.CentreY);
               
                isLargeArc = true;
                context.BeginFigure(innerArcStartPoint, true, true);
                context.ArcTo(secondinnerArcEndPoint, innerArcSize, 0.0, isLargeArc, SweepDirection.Clockwise, true, true);
                isLargeArc = false;
                context.ArcTo(innerArcEndPoint, innerArcSize, 0.0, isLargeArc, SweepDirection.Clockwise, true, true);
                context.LineTo(outerArcStartPoint, true, true);
                isLargeArc = false;
                context.ArcTo(secondOuterArcStartPoint, outerArcSize, 0.0, isLargeArc, SweepDirection.Counterclockwise, true, true);
                isLargeArc = true; 
                context.ArcTo(outerArcEndPoint, outerArcSize, 0.0, isLargeArc, SweepDirection.Counterclockwise, true, true);
            }
            else
            {
                // Partial spans need only one arc per edge, since the endpoints differ. The shared
                // isLargeArc applies to both arcs, because they cover the same angle.
                context.BeginFigure(innerArcStartPoint, true, true);
                context.ArcTo(innerArcEndPoint, innerArcSize, 0.0, isLargeArc, SweepDirection.Clockwise, true, true);
                context.LineTo(outerArcStartPoint, true, true);
                context.ArcTo(outerArcEndPoint, outerArcSize, 0.0, isLargeArc, SweepDirection.Counterclockwise, true, true);
            }
        }
        /// <summary>
        /// Ring depth, counted outward from 1, which OnMouseUp uses to pick the query kind.
        /// </summary>
        public int RingLevel { get; set; }
        /// <summary>
        /// Brush swapped in on hover; if it is never set, the segment loses its fill while the
        /// pointer is over it.
        /// </summary>
        public Brush HighlightFill{get;set;}
}
}
