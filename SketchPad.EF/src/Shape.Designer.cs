namespace SketchPad.EF {
    using System;
    
    
    public class Entities : global::System.Data.Objects.ObjectContext {
        /// <summary>
        /// Initializes a new Entities object using the connection string found in the 'Entities' section of the application configuration file.
        /// </summary>
        public Entities() : 
                base("name=Entities", "Entities") {
        }
        /// <summary>
        /// Initialize a new Entities object.
        /// </summary>
        public Entities(string connectionString) : 
                base(connectionString, "Entities") {
        }
        /// <summary>
        /// Initialize a new Entities object.
        /// </summary>
        public Entities(global::System.Data.EntityClient.EntityConnection connection) : 
                base(connection, "Entities") {
        }
        #region ObjectSet Properties
        [global::System.ComponentModel.Browsable(false)]
        public global::System.Data.Objects.ObjectQuery<global::SketchPad.EF.Shape> Shape {
            get {
                if ((this._Shape == null)) {
                    this._Shape = base.CreateQuery<global::SketchPad.EF.Shape>("[Shape]", new global::System.Data.Objects.ObjectParameter[0]);
                }
                return this._Shape;
            }
        }
        private global::System.Data.Objects.ObjectQuery<global::SketchPad.EF.Shape> _Shape;
        #endregion
        #region AddTo Methods
        /// <summary>
        /// Adds a new object to the Shape EntitySet.
        /// </summary>
        public void AddToShape(global::SketchPad.EF.Shape shape) {
            base.AddObject("Shape", shape);
        }
        #endregion
    }
    #region Entities
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.Serializable()]
    public abstract class Shape : global::System.Data.Objects.DataClasses.EntityObject {
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ID {
            get {
                return this._ID;
            }
            set {
                this.ReportPropertyChanging("ID");
                this._ID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ID");
            }
        }
        private int _ID;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Ax {
            get {
                return this._Ax;
            }
            set {
                this.ReportPropertyChanging("Ax");
                this._Ax = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Ax");
            }
        }
        private int _Ax;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Ay {
            get {
                return this._Ay;
            }
            set {
                this.ReportPropertyChanging("Ay");
                this._Ay = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Ay");
            }
        }
        private int _Ay;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Bx {
            get {
                return this._Bx;
            }
            set {
                this.ReportPropertyChanging("Bx");
                this._Bx = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Bx");
            }
        }
        private int _Bx;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int By {
            get {
                return this._By;
            }
            set {
                this.ReportPropertyChanging("By");
                this._By = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("By");
            }
        }
        private int _By;
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this._Description;
            }
            set {
                this.ReportPropertyChanging("Description");
                this._Description = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Description");
            }
        }
        private string _Description;
    }
    #endregion
    #region Entities
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.Serializable()]
    public class Line : global::SketchPad.EF.Shape {
        /// <summary>
        /// Create a new Line object.
        /// </summary>
        public static global::SketchPad.EF.Line CreateLine(int ID, int ax, int ay, int bx, int by) {
            global::SketchPad.EF.Line line = new global::SketchPad.EF.Line();
            line.ID = ID;
            line.Ax = ax;
            line.Ay = ay;
            line.Bx = bx;
            line.By = by;
            return line;
        }
    }
    #endregion
    #region Entities
    [global::System.Runtime.Serialization.DataContractAttribute()]
    [global::System.Serializable()]
    public class Circle : global::SketchPad.EF.Shape {
        /// <summary>
        /// Create a new Circle object.
        /// </summary>
        public static global::SketchPad.EF.Circle CreateCircle(int ID, int ax, int ay, int bx, int by) {
            global::SketchPad.EF.Circle circle = new global::SketchPad.EF.Circle();
            circle.ID = ID;
            circle.Ax = ax;
            circle.Ay = ay;
            circle.Bx = bx;
            circle.By = by;
            return circle;
        }
    }
    #endregion
}
