/*
 * A LINQ to SQL data context that exposes the Shape table and a typed wrapper calling a stored
 * procedure that computes a circle's area.
 */
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace SketchPad.LinqToSql
{
	internal class Context : DataContext
	{
		public Table<Shape> Shapes;

		public Context(string connectionStr)
			 : base(connectionStr) { }
		public Context(IDbConnection connection)
			 : base(connection) { }

		[Function(Name = "dbo.sprocComputeCircleArea")]
		public int ComputeCircleAreaHelper(
			 [Parameter(DbType = "Int")] int? circleID,
			 [Parameter(DbType = "Float")] ref double? area)
		{
			IExecuteResult result = this.ExecuteMethodCall(this,
				(MethodInfo)(MethodInfo.GetCurrentMethod()),
				circleID, area);

			// Index 1 is area's position among the method's parameters, and its output value is
			// copied back into the ref argument.
			area = (double?)(result.GetParameterValue(1));
			return ((int)(result.ReturnValue));
		}
	}
}
