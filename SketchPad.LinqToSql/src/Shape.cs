/*
 * Lines and circles are mapped onto one Shape table through LINQ to SQL single-table inheritance.
 * The Tag discriminator column decides which class a row loads as, and S is the default. Line and
 * Circle share the Ax, Ay, Bx and By columns, and a circle stores its center and a point on its
 * circumference there. Both classes implement the drawing interfaces. They render themselves and
 * compute bounding boxes from those four coordinates, partly through Util helpers.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Drawing;
using SketchPad.Spatial;

namespace SketchPad.LinqToSql
{
	[Table(Name="dbo.[Shape]")]
	[InheritanceMapping(Code="S", Type=typeof(Shape), IsDefault=true)]
	[InheritanceMapping(Code="L", Type=typeof(Line))]
	[InheritanceMapping(Code="C", Type=typeof(Circle))]
	public class Shape
	{
		/// <summary>
		/// The database generates ID on insert, so a new shape keeps ID 0 until its changes are
		/// submitted.
		/// </summary>
		[Column(IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID;
		[Column]
		public string Description;
		[Column(IsDiscriminator=true)]
		public char Tag;
		public Shape() {}

		public Shape(string description, char tag) {
			Description = description;
			Tag = tag;
		}
	}
	public class Line : Shape, ILine
	{
		#region Fields
		[Column]
		public int Ax;
		[Column]
		public int Ay;
		[Column]
		public int Bx;
		[Column]
		public int By;
		#endregion //Fields

		public Line() {}

		/// <summary>
		/// The 'L' tag matches Line's inheritance code, so the saved row reloads as a Line.
		/// </summary>
		public Line(Point a, Point b, string description) : base(description, 'L') {
			Ax = a.X;
			Ay = a.Y;
			Bx = b.X;
			By = b.Y;
		}

		#region IIdentity implementation
		int SketchPad.Spatial.IIdentity.ID	{ get { return ID; } }
		string SketchPad.Spatial.IIdentity.Description { get { return Description; } }
		#endregion

		#region IDrawable implementation
		public void Draw(Graphics g, Pen pen) 
		{
			g.DrawLine(pen, new Point(Ax, Ay), new Point(Bx, By));
		}
		public void Select(Graphics g, Pen pen) 
		{
			g.DrawRectangles(pen, new Rectangle[] { 
				Util.CreateSelectionHandle(Ax, Ay),
				Util.CreateSelectionHandle(Bx, By) });
		}
		public Rectangle GetBoundingBox() {
			int x, y, width, height;
			// For A=(10,5) and B=(2,8), this gives x=2, y=5, width 8 and height 3, so endpoint
			// order does not matter.
			x = (Ax < Bx ? Ax : Bx);
			y = (Ay < By ? Ay : By);
			width = Math.Abs(Ax - Bx);
			height = Math.Abs(Ay - By);
			return new Rectangle(x, y, width, height);
		}
		#endregion //IDrawable implementation
	}
	public class Circle : Shape, ICircle
	{
		#region Fields
		/// <summary>
		/// These column names reuse Line's, so both subclasses share the same four table columns.
		/// </summary>
		[Column(Name="Ax")]
		public int CenterX;
		[Column(Name="Ay")]
		public int CenterY;
		[Column(Name="Bx")]
		public int CircumferenceX;
		[Column(Name="By")]
		public int CircumferenceY;
		#endregion //Fields

		public Circle() {}

		public Circle(Point center, Point circumference, string description) : base(description, 'C') {
			CenterX = center.X;
			CenterY = center.Y;
			CircumferenceX = circumference.X;
			CircumferenceY = circumference.Y;
		}

		#region IIdentity implementation
		int SketchPad.Spatial.IIdentity.ID	{ get { return ID; } }
		string SketchPad.Spatial.IIdentity.Description { get { return Description; } }
		#endregion

		#region IDrawable implementation
		public void Draw(Graphics g, Pen pen) {
			Util.DrawCircleHelper(g, pen, new Point(CenterX, CenterY), 
				new Point(CircumferenceX, CircumferenceY));
		}
		public void Select(Graphics g, Pen pen) {
			g.DrawRectangle(pen, Util.CreateSelectionHandle(CenterX, CenterY));
		}

		public Rectangle GetBoundingBox() {
			return Util.ComputeBoundingRectangle(new Point(CenterX, CenterY), 
				new Point(CircumferenceX, CircumferenceY));
		}
		#endregion //IDrawable implementation
	}
}
