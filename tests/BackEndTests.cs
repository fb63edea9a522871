/*
 * Runs each storage test against both back ends, opened by their App.config connection string
 * names through SpatialDb. xUnit makes a new instance of the class for every test, so every test
 * gets a fresh GUID tag at the end of its descriptions. Mine keeps only the shapes with that
 * suffix, so a test sees its own rows even in a database that holds others. Later steps open a new
 * SpatialDb to check what was actually stored, not what one instance holds.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Data.Entity.Core;
using System.Linq;
using SketchPad.EF;
using SketchPad.LinqToSql;
using SketchPad.Spatial;
using Xunit;

namespace SketchPad.Tests
{
	/// <summary>
	/// What both back ends do, through the SQL Server stand-in and MariaDB (see README).
	/// Each test marks its shapes with a tag of its own and deletes them again.
	/// </summary>
	public class BackEndTests
	{
		/// <summary>
		/// The "N" format gives 32 hex digits with no hyphens.
		/// </summary>
		private readonly string _tag = Guid.NewGuid().ToString("N");

		private static SpatialDb Open(string name)
		{
			string connectionString = ConfigurationManager.ConnectionStrings[name].ConnectionString;
			return name == "Entities" ? (SpatialDb) new EFDb(connectionString) : new LinqToSqlDb(connectionString);
		}

		private List<IDrawable> Mine(SpatialDb db)
		{
			// Prefixing "" turns a null description into an empty string, so EndsWith doesn't
			// throw. The tests rely on the list keeping the line before the circle, as they were
			// created.
			return db.GetAllShapes().Where(s => ("" + ((IIdentity) s).Description).EndsWith(_tag)).ToList();
		}

		[Theory]
		[InlineData("Entities")]
		[InlineData("LinqToSql")]
		public void StoresListsAndDeletesShapes(string name)
		{
			using (SpatialDb db = Open(name))
			{
				ILine line = db.CreateLine(new Point(10, 60), new Point(40, 20), "line " + _tag);
				ICircle circle = db.CreateCircle(new Point(100, 100), new Point(103, 104), "circle " + _tag);
				db.SaveChanges();
				// The circle is created after the line, so it is expected to get the larger ID.
				Assert.True(line.ID > 0 && circle.ID > line.ID);
			}
			using (SpatialDb db = Open(name))
			{
				List<IDrawable> mine = Mine(db);
				Assert.IsType(name == "Entities" ? typeof(EF.Line) : typeof(LinqToSql.Line), mine[0]);
				Assert.IsType(name == "Entities" ? typeof(EF.Circle) : typeof(LinqToSql.Circle), mine[1]);
				Assert.Equal(new[] { "line " + _tag, "circle " + _tag }, mine.Select(s => ((IIdentity) s).Description));
				// The line from (10,60) to (40,20) spans x 10 to 40 and y 20 to 60, giving
				// (10,20,30,40). The circle at (100,100) through (103,104) has radius 5, giving
				// (95,95,10,10).
				Assert.Equal(new[] { new Rectangle(10, 20, 30, 40), new Rectangle(95, 95, 10, 10) }, mine.Select(s => s.GetBoundingBox()));
				db.DeleteShape(mine[0]);
				db.SaveChanges();
			}
			using (SpatialDb db = Open(name))
			{
				IDrawable circle = Assert.Single(Mine(db));
				Assert.Equal("circle " + _tag, ((IIdentity) circle).Description);
				db.DeleteShape(circle);
				db.SaveChanges();
				Assert.Empty(Mine(db));
			}
		}

		[Theory]
		[InlineData("Entities")]
		[InlineData("LinqToSql")]
		public void FindsShapesAndDescriptions(string name)
		{
			using (SpatialDb db = Open(name))
			{
				ILine line = db.CreateLine(new Point(1, 2), new Point(3, 4), "red line " + _tag);
				ICircle circle = db.CreateCircle(new Point(5, 6), new Point(7, 8), "blue circle " + _tag);
				db.SaveChanges();

				Assert.Same(circle, Assert.Single(db.FindShapes("circle " + _tag)));
				// The descriptions come back joined in creation order, each one followed by a
				// space.
				Assert.Contains("red line " + _tag + " blue circle " + _tag + " ", db.GetAllDescriptions());
				// Only EF is checked to find nothing for an empty search text.
				if (name == "Entities") Assert.Empty(db.FindShapes(""));

				db.DeleteShape(line);
				db.DeleteShape(circle);
				db.SaveChanges();
			}
		}

		[Theory]
		[InlineData("Entities")]
		[InlineData("LinqToSql")]
		public void ComputesTheAreaOfACircle(string name)
		{
			using (SpatialDb db = Open(name))
			{
				ILine line = db.CreateLine(new Point(0, 0), new Point(3, 4), "line " + _tag);
				ICircle circle = db.CreateCircle(new Point(10, 10), new Point(13, 14), "circle " + _tag);
				db.SaveChanges();

				// From (10,10) to (13,14) the radius is 5, so the area is 25π to four decimal
				// places; a line gives 0.
				Assert.Equal(25 * Math.PI, db.ComputeCircleArea(circle), 4);
				Assert.Equal(0, db.ComputeCircleArea(line));

				db.DeleteShape(line);
				db.DeleteShape(circle);
				db.SaveChanges();
			}
		}

		/// <summary>
		/// EF takes a DELETE that finds no row for a conflict (LINQ to SQL takes it for done).
		/// </summary>
		[Fact]
		public void DeletingADeletedShapeFailsInEF()
		{
			using (SpatialDb db = Open("Entities"))
			using (SpatialDb other = Open("Entities"))
			{
				db.CreateLine(new Point(0, 0), new Point(1, 1), "line " + _tag);
				db.SaveChanges();
				// other loads the line and marks it deleted first, but db saves its own delete of
				// the same row before other does.
				other.DeleteShape(Assert.Single(Mine(other)));
				db.DeleteShape(Assert.Single(Mine(db)));
				db.SaveChanges();

				// other's DELETE then finds no row, and EF throws; the row is already gone, so
				// nothing is left to clean up.
				Assert.Throws<OptimisticConcurrencyException>(() => other.SaveChanges());
			}
		}
	}
}
