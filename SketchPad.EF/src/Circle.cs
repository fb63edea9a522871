/*
 * Maps a stored shape's two points onto a circle. EFDb.CreateCircle puts the center in Ax/Ay and a
 * point on the circumference in Bx/By. Drawing, selection and bounding-box code hand those same
 * two points to Util helpers. The explicit IIdentity members expose the inherited ID and
 * Description without adding state.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using SketchPad.Spatial;

namespace SketchPad.EF
{
    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="SketchPad.EF", Name="Circle")]
    [DataContract()]
    public class Circle : Shape, ICircle, IDrawable, IIdentity
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new Circle object.
        /// </summary>
        /// <param name="ID">Initial value of the ID property.</param>
        public static Circle CreateCircle(int ID, int ax, int ay, int bx, int by)
        {
            // The object initializer runs Shape's property setters, so each assignment goes
            // through the change-reporting hooks; EFDb always passes 0 for ID.
            var circle = new Circle() { ID = ID, Ax = ax, Ay = ay, Bx = bx, By = by };
            return circle;
        }
        #endregion
        
        #region IIdentity Members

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
        public void Draw(System.Drawing.Graphics g, System.Drawing.Pen pen)
        {
            Util.DrawCircleHelper(g, pen, new System.Drawing.Point(Ax, Ay), new System.Drawing.Point(Bx, By));
        }

        public void Select(System.Drawing.Graphics g, System.Drawing.Pen pen)
        {
            // Only the center gets a selection handle, while a Line marks both of its ends.
            g.DrawRectangle(pen, Util.CreateSelectionHandle(Ax, Ay));
        }

        public System.Drawing.Rectangle GetBoundingBox()
        {
            return Util.ComputeBoundingRectangle(new System.Drawing.Point(Ax, Ay), new System.Drawing.Point(Bx, By));
        }

        #endregion
    }
}
