/*
 * Persists sketch shapes through one Entity Framework ObjectContext owned by each EFDb instance.
 * The create methods build Line or Circle entities with ID 0 and add them to the context. Nothing,
 * including a deletion, reaches the database until SaveChanges. Queries run Entity SQL against the
 * Shape set and return the results as IDrawable lists. Circle area comes from a store function
 * called through an EntityCommand on the context's connection. Dispose releases the context, so
 * the instance must not be used afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity.Core.EntityClient;
using System.Data.Common;
using System.Data.Entity.Core.Objects;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using SketchPad.Spatial;



namespace SketchPad.EF
{
    /// <summary>
    /// Entity Framework implementation of SpatialDb
    /// </summary>
    public class EFDb : SpatialDb
    {
        /// <summary>
        /// Created by either constructor, owned by this instance and released in Dispose(bool).
        /// </summary>
        Entities _context = null;
        /// <summary>
        /// Null when the one-argument constructor is used; this class only stores it and hands it
        /// back.
        /// </summary>
        DisplayBoundingBox _displayBoundingBox = null;

        public EFDb(string connectionString)
        {
            _context = new Entities(connectionString);
            _displayBoundingBox = null;
        }
        public EFDb(string connectionString, DisplayBoundingBox displayBoundingBox)
        {
            _context = new Entities(connectionString);
            _displayBoundingBox = displayBoundingBox;
        }

        public override DisplayBoundingBox DisplayBoundingBoxDelegate
        {
            get { return _displayBoundingBox; }
            set { _displayBoundingBox = value; }
        }

        public override ILine CreateLine(Point A, Point B, string description)
        {
            // The entity is only added to the context here, so it stays unsaved with ID 0 until
            // SaveChanges is called.
            Line line = Line.CreateLine(0, A.X, A.Y, B.X, B.Y);
            line.Description = description;
            _context.AddToShape(line);
            return line;
        }

        public override ICircle CreateCircle(Point center, Point circumference, string description)
        {
            Circle circle = Circle.CreateCircle(0, center.X, center.Y, circumference.X, circumference.Y);
            circle.Description = description;
            _context.AddToShape(circle);
            return circle;
        }

        public override double ComputeCircleArea(IDrawable shape)
        {
            // A line has no area, so 0 comes back without a database call. Any other non-Circle
            // IDrawable makes the cast below throw InvalidCastException, and null fails when ID is
            // read.
            if (shape is Line)
                return 0;

            Circle circle = (Circle) shape;

            int id = circle.ID;

            object outval = null;

            var entityCommand = (EntityCommand)_context.Connection.CreateCommand();
            // The container-qualified name "Entities.ComputeCircleArea" is called with circleID as
            // input and returns its result through the "area" output parameter added below.
            entityCommand.CommandText = "Entities.ComputeCircleArea";
            entityCommand.CommandType = CommandType.StoredProcedure;
            entityCommand.Parameters.AddWithValue("circleID", id);

            EntityParameter areaParam = entityCommand.CreateParameter();
            areaParam.DbType = DbType.Decimal;
            areaParam.Direction = ParameterDirection.Output;
            areaParam.ParameterName = "area";
            entityCommand.Parameters.Add(areaParam);

            // the context opens the connection but a reader is not being used
            // so we must open the connection
            var needToClose = false;
            // The connection is closed afterwards only if this method opened it, so a connection
            // the context already holds open stays open.
            try
            {
                if (entityCommand.Connection.State != ConnectionState.Open)
                {
                    needToClose = true;
                    entityCommand.Connection.Open();
                }

                entityCommand.ExecuteNonQuery();
            }
            finally
            {
                if (needToClose)
                    entityCommand.Connection.Close();
            }

            // The output value is readable only after execution. Null or DBNull gives 0; otherwise
            // the decimal is converted, e.g. 78.54m becomes 78.54.
            outval = areaParam.Value;
            if (outval != null && !outval.Equals(DBNull.Value))
                return Convert.ToDouble(outval);
            else
                return 0;
        }
        public override void DeleteShape(IDrawable entity)
        {
            Debug.Assert(entity != null);
            // The as cast yields null for any IDrawable that is not a Shape. The row is only
            // marked deleted and is removed at SaveChanges.
            _context.DeleteObject(entity as Shape);
        }
        public override void SaveChanges()
        {
            _context.SaveChanges();
        }
        public override IList<IDrawable> GetAllShapes()
        {
            // The query runs when ToList enumerates it. Both Line and Circle rows come back
            // because both derive from Shape.
            var shapes =
                (from s in _context.CreateQuery<Shape>("SELECT VALUE s FROM Shape AS s")
                 select s).AsEnumerable();
            return shapes.Cast<IDrawable>().ToList();
        }
        public override IList<IDrawable> FindShapes(string description)
        {
            var lst = new List<IDrawable>();
            // Null or empty input returns an empty list rather than matching every shape.
            if (String.IsNullOrEmpty(description))
                return lst;

            string esqlQuery = 
                "SELECT VALUE s FROM Shape AS s where s.Description LIKE @pattern";

            // The text is wrapped in % wildcards and sent as a parameter, so "arc" matches "big
            // arc 2".
            var shapes =
                (from s in _context.CreateQuery<Shape>(esqlQuery, new ObjectParameter("pattern", "%" + description + "%"))
                 select s).AsEnumerable();
            return shapes.Cast<IDrawable>().ToList();
        }

        public override string GetAllDescriptions()
        {
            string esqlQuery = "SELECT VALUE s.Description FROM Shape AS s";
            var descriptions =
                from s in _context.CreateQuery<string>(esqlQuery)
                select s;
            // Each description is followed by one space, so "a" and "b" give "a b " with a
            // trailing space. A null description adds only the space.
            List<string> lst = descriptions.ToList<string>();
            var sb = new StringBuilder();
            foreach (string item in lst)
                sb.AppendFormat("{0} ", item);
            return sb.ToString();
        }

        /// <summary>
        /// The context is disposed only on explicit disposal, and the field is set to null so a
        /// second call does nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_context != null)
                {
                    _context.Dispose();
                    _context = null;
                }
            }
        }
    }
}
