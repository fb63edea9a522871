namespace SketchPad.EF
{
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.EntityClient;
    using System.ComponentModel;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public partial class Entities : ObjectContext
    {
        #region Constructors
    
        /// <summary>
        /// Initializes a new Entities object using the connection string found in the 'Entities' section of the application configuration file.
        /// </summary>
        public Entities() : 
                base("name=Entities", "Entities")
        {
            this.OnContextCreated();
        }
    
        /// <summary>
        /// Initialize a new Entities object.
        /// </summary>
        public Entities(string connectionString) : 
                base(connectionString, "Entities")
        {
            this.OnContextCreated();
        }
    
        /// <summary>
        /// Initialize a new Entities object.
        /// </summary>
        public Entities(EntityConnection connection) : 
                base(connection, "Entities")
        {
            this.OnContextCreated();
        }

        partial void OnContextCreated();
        #endregion
    
        #region ObjectSet Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public ObjectQuery<Shape> Shape
        {
            get
            {
                if ((this._Shape == null))
                {
                    this._Shape = base.CreateQuery<Shape>("[Shape]");
                }
                return this._Shape;
            }
        }
        private ObjectQuery<Shape> _Shape;
        #endregion
        #region AddTo Methods
    
        /// <summary>
        /// Method for adding a new object to the Shape EntitySet.
        /// </summary>
        public void AddToShape(Shape shape)
        {
            base.AddObject("Shape", shape);
        }

        #endregion

    }
}
