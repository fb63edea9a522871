/*
 * Abstract base entity for Line and Circle. It holds the key ID, two integer points (Ax, Ay) and
 * (Bx, By), and a nullable Description. Every setter follows one sequence: the partial Changing
 * hook with the new value, ReportPropertyChanging, storing via StructuralObject.SetValidValue,
 * ReportPropertyChanged, then the partial Changed hook. This lets the ObjectContext's change
 * tracking see every edit so SaveChanges writes it. What the two points mean depends on the
 * subclass: a line's endpoints, or a circle's center and a point on its circumference.
 */
namespace SketchPad.EF
{
    using System;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Runtime.Serialization;
    
    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="SketchPad.EF", Name="Shape")]
    [DataContract()]
    public abstract partial class Shape : EntityObject
    {

        #region Primitive Properties

        private int _ID;
        /// <summary>
        /// EntityKeyProperty=true makes ID the entity key. Entity Framework does not allow changing
        /// it once a context tracks the entity.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public int ID
        {
            get
            {
                return _ID;
            }
            set
            {
                // The Changing notification must come before the store so the tracker can record
                // the original value; the Changed notification follows it.
                this.OnIDChanging(value);
                this.ReportPropertyChanging("ID");
                // For a non-nullable int, SetValidValue returns the value unchanged.
                _ID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ID");
                this.OnIDChanged();
            }
        }

        private int _Ax;
        /// <summary>
        /// Ax and Ay form the first point: a line's start or, as EFDb passes them, a circle's
        /// center.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public int Ax
        {
            get
            {
                return _Ax;
            }
            set
            {
                this.OnAxChanging(value);
                this.ReportPropertyChanging("Ax");
                _Ax = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Ax");
                this.OnAxChanged();
            }
        }

        private int _Ay;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public int Ay
        {
            get
            {
                return _Ay;
            }
            set
            {
                this.OnAyChanging(value);
                this.ReportPropertyChanging("Ay");
                _Ay = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Ay");
                this.OnAyChanged();
            }
        }

        /// <summary>
        /// Bx and By form the second point: a line's end or a point on a circle's circumference.
        /// </summary>
        private int _Bx;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public int Bx
        {
            get
            {
                return _Bx;
            }
            set
            {
                this.OnBxChanging(value);
                this.ReportPropertyChanging("Bx");
                _Bx = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Bx");
                this.OnBxChanged();
            }
        }

        private int _By;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public int By
        {
            get
            {
                return _By;
            }
            set
            {
                this.OnByChanging(value);
                this.ReportPropertyChanging("By");
                _By = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("By");
                this.OnByChanged();
            }
        }

        private string _Description;
        /// <summary>
        /// The only nullable column, and the one FindShapes matches with LIKE and
        /// GetAllDescriptions concatenates.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                this.OnDescriptionChanging(value);
                this.ReportPropertyChanging("Description");
                // Passing true as isNullable lets null through. With false, a null string would
                // throw a ConstraintException here.
                _Description = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Description");
                this.OnDescriptionChanged();
            }
        }
    
        #endregion

        #region Partial Methods

        /// <summary>
        /// These partial hooks have no body unless another part of the class supplies one; until
        /// then, calls to them cost nothing.
        /// </summary>
        partial void OnIDChanging(int value);
        /// <summary>
        /// The Changed hooks run after the notifications, so any body supplied for them sees the
        /// stored value.
        /// </summary>
        partial void OnIDChanged();
        partial void OnAxChanging(int value);
        partial void OnAxChanged();
        partial void OnAyChanging(int value);
        partial void OnAyChanged();
        partial void OnBxChanging(int value);
        partial void OnBxChanged();
        partial void OnByChanging(int value);
        partial void OnByChanged();
        partial void OnDescriptionChanging(string value);
        partial void OnDescriptionChanged();

        #endregion

    }
}
