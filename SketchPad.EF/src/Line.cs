using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using SketchPad.Spatial;

namespace SketchPad.EF
{
    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="SketchPad.EF", Name="Line")]
    [DataContract()]
    public class Line : Shape, ILine, IDrawable, IIdentity
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new Line object.
        /// </summary>
        /// <param name="ID">Initial value of the ID property.</param>
        public static Line CreateLine(int ID, int ax, int ay, int bx, int by)
        {
            // ID is passed as 0 by new shapes; the database assigns the real key when changes are
            // saved.
            var line = new Line() { ID = ID, Ax = ax, Ay = ay, Bx = bx, By = by };
            return line;
        }
        #endregion

        #region IIdentity Members

        /// <summary>
        /// Explicit implementation lets the IIdentity view return the same key and text as the
        /// entity properties.
        /// </summary>
        int IIdentity.ID
        {
            get { return this.ID; }
        }

        string IIdentity.Description
        {
            get { return this.Description; }
        }

        #endregion

        #region IDrawable Members
        //
        // These types should not be known to other clients of IDrawable
        // but they are needed here to implement the derived class interface
        // Otherwise a cast will be needed in the client which breaks the
        // encapsulation
        //
        public void Draw(System.Drawing.Graphics g, System.Drawing.Pen pen)
        {
            // Drawn straight from point A to point B in the coordinates stored on the entity.
            g.DrawLine(pen, new System.Drawing.Point(Ax, Ay), new System.Drawing.Point(Bx, By));
        }

        public void Select(System.Drawing.Graphics g, System.Drawing.Pen pen)
        {
            // One selection handle per end point, both drawn in a single call.
            g.DrawRectangles(pen, new System.Drawing.Rectangle[] {
                Util.CreateSelectionHandle(Ax, Ay),
                Util.CreateSelectionHandle(Bx, By)
            });
        }

        public System.Drawing.Rectangle GetBoundingBox()
        {
            // The top-left corner takes the smaller of each coordinate, so the box is valid
            // whichever way the line was drawn. From (10,40) to (30,20): x 10, y 20, width 20,
            // height 20.
            int x = Ax < Bx ? Ax : Bx;
            int y = Ay < By ? Ay : By;
            int width = Math.Abs(Ax - Bx);
            int height = Math.Abs(Ay - By);
            // A horizontal or vertical line gives zero height or width.
            return new System.Drawing.Rectangle(x, y, width, height);
        }
        #endregion
    }
}
