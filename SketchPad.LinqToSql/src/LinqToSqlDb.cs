using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using SketchPad.Spatial;
using System.Drawing;
using System.Data.Linq;

namespace SketchPad.LinqToSql
{
	public class LinqToSqlDb : SpatialDb
	{
		private Context _context;
		private DisplayBoundingBox _displayBoundingBox;

		public LinqToSqlDb(string dbConnString) {
			_context = new Context(dbConnString);
			_displayBoundingBox = null;
		}

		public LinqToSqlDb(string dbConnString, DisplayBoundingBox displayBoundingBox) {
			_context = new Context(dbConnString);
			_displayBoundingBox = displayBoundingBox;
		}

		//-------------
		// Properties
		/// <summary>
		/// Delegate to provide a callback function that receives each bounding box of the index.
		/// </summary>
		public override DisplayBoundingBox DisplayBoundingBoxDelegate {
			get { return _displayBoundingBox; }
			set { _displayBoundingBox = value; }
		}

		//-------------
		// Methods
		/// <summary>
		/// Create a new line. Also, add it to the list of database shapes.
		/// </summary>
		public override ILine CreateLine(Point A, Point B, string description) {
			Line line = new Line(A, B, description);
			// Nothing reaches the database until SaveChanges; until then ID keeps its default
			// value.
			_context.Shapes.InsertOnSubmit(line);
			return line;
		}

		/// <summary>
		/// Create a new circle.  Also, add it to the list of database shapes.
		/// </summary>
		public override ICircle CreateCircle(Point center, Point circumference, string description) {
			Circle circle = new Circle(center, circumference, description);
			_context.Shapes.InsertOnSubmit(circle);
			return circle;
		}

		/// <summary>
		/// Compute circle area.
		/// </summary>
		/// <param name="shape">Circle to evaluate</param>
		/// <returns>Circle's area</returns>
		public override double ComputeCircleArea(IDrawable shape) {
			// Lines have no area; any other non-Circle argument throws on the cast below.
			if (shape is Line)
				return 0.0;

			// The procedure looks the circle up by ID, so an unsaved circle is sent with an ID not
			// yet assigned by the database.
			int? circleID = ((Circle)shape).ID;
			double? area = 0.0;
			_context.ComputeCircleAreaHelper(circleID, ref area);
			// A null area from the procedure reads as zero.
			return area == null ? 0.0 : (double)area;
		}

		/// <summary>
		/// Delete shape:  Removes a shape from the list of shapes stored in the database.
		/// </summary>
		/// <param name="shape">Shape to delete</param>
		public override void DeleteShape(IDrawable shape) {
			Debug.Assert(shape != null);
			// A shape not of type Shape becomes null here.
			_context.Shapes.DeleteOnSubmit(shape as Shape);
		}

		/// <summary>
		/// Saves the current set of shapes to the database.
		/// </summary>
		public override void SaveChanges() {
			// Sends all pending inserts and deletes together; newly inserted shapes get their
			// generated IDs at this point.
			_context.SubmitChanges();
		}

		//======
		// Find methods

		public override IList<IDrawable> GetAllShapes() {
			var q = from s in _context.Shapes select s;
			return q.Cast<IDrawable>().ToList();
		}

		/// <summary>
		/// Find the shape in the database having a given description
		/// </summary>
		/// <param name="description">Description text to match</param>
		/// <returns>Collection of matching shape</returns>
		public override IList<IDrawable> FindShapes(string description) {
			// Contains translates to SQL LIKE, so the match runs in the database.
			var q = from s in _context.Shapes
						 where s.Description.Contains(description)
						 select s;
			return q.Cast<IDrawable>().ToList();
		}

		/// <summary>
		/// Get all descriptions of all shapes.
		/// </summary>
		public override string GetAllDescriptions() {
			var q = from s in _context.Shapes select s.Description;
			StringBuilder sb = new StringBuilder();
			// Each description is followed by one space, including the last.
			foreach (var s in q) sb.AppendFormat("{0} ", s);
			return sb.ToString();
		}

		//========
		// Housekeeping
		protected override void Dispose(bool disposing)
		{
			// The context is released once and nulled, so a second Dispose does nothing.
			if (disposing) {
				if (_context != null) {
					_context.Dispose();
					_context = null;
				}
			}
		}
	}
}
