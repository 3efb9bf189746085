/*
 * Abstract base for composite controls that act as a naming container, so child client IDs are
 * prefixed with this control's ID. Reading Controls forces child creation first. DataBind raises
 * DataBinding, then builds the children, then binds them. Typed helpers read an extension property
 * from a DataForm field and read or write view-state entries; an entry equal to its default is
 * removed rather than stored.
 */
namespace FendaVan.WebControls2{
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Forks.EnterpriseServices.DataForm;
    using System;
    /// <summary>
    ///             /// 组合控件的基类
    /// </summary>
    public  abstract class AggregateControl:Control,INamingContainer{
        #region Public Methods

        /// <summary>
        /// Skips the virtual method and binds the data directly to the
        /// child controls.
        /// </summary>
        public override void DataBind() {
            OnDataBinding(EventArgs.Empty);
            // Children must exist before DataBindChildren, otherwise a control whose children are
            // not yet created would bind an empty collection.
            EnsureChildControls();
            DataBindChildren();
        }
        #endregion Public Methods

        #region Public Properties

        public Unit Width {
            get { return mWidth; }
            set { mWidth = value;  }
        }

        public  Unit Height {
            get {
                return mHeight;
            }
            set {
                mHeight = value; 
            }
        }

        public override ControlCollection Controls {
            get {
                // Any access to Controls builds the children first, so outside code never sees the
                // collection before CreateChildControls has run.
                EnsureChildControls();
                return base.Controls;
            }
        }
        #endregion Public Properties
        #region protected method
        private Unit mWidth=Unit.Empty;
        private Unit mHeight=new Unit(string.Empty);
        
        
        #region GetExtProp
        /// <summary>
        /// Returns false with default(T) when the field is null or has no entry with that name. An
        /// entry of another type throws ApplicationException naming the expected type, the actual
        /// type and the field name.
        /// </summary>
        protected static bool GetExtProp<T>(IDFField dfField,string name,out T val){
            object ov;
            if(dfField==null || !dfField.ExtProperties.TryGetValue(name,out ov)){
                val=default(T);
                return false; 
            }
            try{
                val=(T)ov;
                return true;
            }catch(InvalidCastException){
                throw new ApplicationException(string.Format("获取DataForm的扩展属性失败，期望'{0}'，实际'{1}'。DmoField:{2}",
                     typeof(T).FullName,ov.GetType().FullName,dfField.Name)
                 );
            }
        }
        #endregion
        #region ViewState access member
        /// <summary>
        /// A missing key, or a key holding null, gives defaultValue; otherwise the stored value is
        /// cast to T.
        /// </summary>
        protected T GetProp<T>(string key, T defaultValue) {
            object val = ViewState[key];
            if (val == null) {
                return defaultValue;
            } else
                return ((T)val);
        }
        /// <summary>
        /// Storing the default removes the key instead of saving it, so defaults cost nothing in
        /// view state and GetProp returns the caller's default for them. Example: PutProp("Cols",
        /// 3, 3) removes "Cols", while PutProp("Cols", 4, 3) stores 4.
        /// </summary>
        protected void PutProp<T>(string key, T value, T defaultValue) where T : IEquatable<T> {
            if (Equals<T>(value ,defaultValue)) {
                ViewState.Remove(key);
            } else {
                ViewState[key] = value;
            }
        }

        /// <summary>
        /// Reference-equal values, including two nulls, count as equal. A null x against a non-null
        /// y is unequal. Otherwise x's IEquatable&lt;T&gt;.Equals decides.
        /// </summary>
        static bool Equals<T>(T x, T y) where T : IEquatable<T> {
            if (object.ReferenceEquals(x, y))
                return true;

            if (x == null)
                return false;

            return x.Equals(y);
        }
        #endregion
        #endregion
    }
}
