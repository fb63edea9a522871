/*
 * Runs one storage back end end to end. It checks the single argument and shows the splash while
 * the run blocks, then creates, saves, queries, indexes, draws and deletes a sample line and
 * circle. Past the constructor both back ends are used through SpatialDb, so the rest of Run is
 * the same for either. The bounding boxes that BuildIndex reports through the delegate are
 * collected as drawables. They are painted under the shapes in a PNG in the temp folder.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using SketchPad.EF;
using SketchPad.LinqToSql;
using SketchPad.Spatial;

namespace SketchPad
{
    /// <summary>
    /// Runs the shapes through one back end: "SketchPad ef" for the Entity Framework, "SketchPad
    /// linq" for LINQ to SQL, each with its connection string from App.config.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            // Exactly one argument, ef or linq, is accepted; anything else prints the usage and
            // exits with 2, while a finished run returns 0.
            if (args.Length != 1 || (args[0] != "ef" && args[0] != "linq"))
            {
                Console.Error.WriteLine("Usage: SketchPad ef|linq");
                return 2;
            }
            Boolean usingEF = args[0] == "ef";
            using (Splash splash = new Splash(usingEF))
            {
                // DoEvents pumps the pending messages once, so the splash paints before Run blocks
                // this thread; leaving the using disposes it when the run ends.
                splash.Show();
                Application.DoEvents();
                Run(usingEF);
            }
            return 0;
        }

        private static void Run(Boolean usingEF)
        {
            string connectionString = ConfigurationManager.ConnectionStrings[usingEF ? "Entities" : "LinqToSql"].ConnectionString;
            List<IDrawable> boxes = new List<IDrawable>();
            using (SpatialDb db = usingEF ? (SpatialDb) new EFDb(connectionString) : new LinqToSqlDb(connectionString))
            {
                // This must be set before BuildIndex, which reports the index's boxes through it;
                // each box becomes an IndexBox, so the boxes can be drawn like shapes.
                db.DisplayBoundingBoxDelegate = delegate(Rectangle box) { boxes.Add(new IndexBox(box)); };
                ILine line = db.CreateLine(new Point(20, 20), new Point(220, 120), "sample line");
                ICircle circle = db.CreateCircle(new Point(150, 170), new Point(190, 170), "sample circle");
                // The IDs are printed only after SaveChanges has stored both shapes.
                db.SaveChanges();
                Console.WriteLine("Saved line {0} and circle {1}", line.ID, circle.ID);

                // This holds every stored shape, including any left by earlier runs, so the count,
                // the index and the drawing may hold more than these two.
                IList<IDrawable> shapes = db.GetAllShapes();
                Console.WriteLine("All shapes: {0}", shapes.Count);
                foreach (IDrawable shape in db.FindShapes("circle"))
                    Console.WriteLine("Found by description 'circle': {0} {1}", ((IIdentity) shape).ID, ((IIdentity) shape).Description);
                Console.WriteLine("All descriptions: {0}", db.GetAllDescriptions());
                // The circle's second point lies on its edge: the radius from (150,170) to
                // (190,170) is 40, so the area is 1600π, printed as 5026.55.
                Console.WriteLine("Area of circle {0}: {1:F2}", circle.ID, db.ComputeCircleArea(circle));

                ISpatialIndex index = db.BuildIndex(shapes);
                // (150, 170) is the circle's centre.
                Console.WriteLine("Shapes under (150, 170): {0}", index.GetShapesUnderPoint(new Point(150, 170)).Count);

                // Each back end gets its own file, so ef and linq runs don't overwrite each
                // other's drawing.
                string path = Path.Combine(Path.GetTempPath(), "SketchPad-" + (usingEF ? "ef" : "linq") + ".png");
                using (Bitmap bitmap = new Bitmap(400, 300))
                using (Graphics g = Graphics.FromImage(bitmap))
                using (Pen pen = new Pen(Color.Black, 2))
                using (Pen selectPen = new Pen(Color.Blue))
                using (Pen boxPen = new Pen(Color.Red))
                {
                    g.Clear(Color.White);
                    // The boxes go first, so the shapes are drawn over them.
                    foreach (IDrawable box in boxes) box.Draw(g, boxPen);
                    foreach (IDrawable shape in shapes)
                    {
                        shape.Draw(g, pen);
                        shape.Select(g, selectPen);
                    }
                    bitmap.Save(path, ImageFormat.Png);
                }
                Console.WriteLine("Drawing: {0}", path);

                // After the delete is saved, the message still reads the IDs from the objects in
                // memory.
                db.DeleteShape(line);
                db.DeleteShape(circle);
                db.SaveChanges();
                Console.WriteLine("Deleted line {0} and circle {1}", line.ID, circle.ID);
            }
        }
    }
}
