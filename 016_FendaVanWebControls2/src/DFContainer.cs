/*
 * Binds field editors to one data object kept in view state and copies values between them in both
 * directions. Add registers an editor against a field of the form description. That description
 * comes from the constructor or from the object's type, so it must be obtainable before Add is
 * called. Editors for extension types and plain controls keyed with a leading '$' are kept in
 * separate collections. On load the container writes a startup script that creates a client-side
 * DFContainer and links each registered control to it by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Diagnostics;

using Forks.Utils.Collections;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;

namespace FendaVan.WebControls2
{
    public class DFContainer : SimpleControl
    {
        /// <summary>
        /// Form description. It is null until given to the constructor or derived lazily from the
        /// current object's type, and it is reset when the object's type changes.
        /// </summary>
        private IDFInfo mDFInfo;
        private readonly IList<IDFFieldEditor> mDFControls = new List<IDFFieldEditor>();
        /// <summary>
        /// Names seen by TestName, kept only to catch duplicate registrations.
        /// </summary>
        HashSet<String> mNameSet=new HashSet<string>();
        /// <summary>
        /// Editors bound to fields of extension types, each paired with its extension type so
        /// GetFromUI can find or create the matching extension object.
        /// </summary>
        private readonly IList<Tuple<Type, IDFFieldEditor>> mExtDFcontrols=new List<Tuple<Type,IDFFieldEditor>>();
        private readonly IDictionary<string, Control> mNonDFControls = new LazyDictionary<string, Control, Dictionary<string, Control>>();

        public DFContainer() : base(true) { 
        }

        public DFContainer(IDFInfo dfInfo) : this()
        {
            this.mDFInfo=dfInfo;
        }

        public IDFInfo DFInfo
        {
            get
            {
                // The description is derived only when none was supplied; with no object either it
                // stays null, and the field lookup in Add then fails.
                if (mDFInfo == null)
                {
                    if (DFObject != null)
                    {
                        mDFInfo = Forks.EnterpriseServices.DataForm.DFInfo.Get(DFObject.GetType());
                    }
                }
                return mDFInfo;
            }
        }

        public U Add<U>(U con, string field) where U : IDFFieldEditor
        {
            TestName(field);
            con.DFField = DFInfo.Fields[field]; //如果配置出错(field不存在)，这里会抛出异常
            // A new editor takes the container's current read-only state; later changes reach it
            // through the Readonly setter.
            con.Readonly = this.Readonly;
            mDFControls.Add(con);
            return con;
        }

        /// <summary>
        /// The Conditional attribute drops these calls outside DEBUG builds, so duplicate names go
        /// undetected there and mNameSet stays empty.
        /// </summary>
        [Conditional("DEBUG")]
        private void TestName(string field)
        {
            if (mNameSet.Contains(field))
            {
                throw new Exception(string.Format("DFContainer中添加了名称相同的控件{0}",field));
            }
            mNameSet.Add(field);
        }

        public void AddExt(Type extType, string field, IDFFieldEditor editor)
        {
            // The field is looked up in the extension type's own description, not the container's.
            editor.DFField = Forks.EnterpriseServices.DataForm.DFInfo.Get(extType).Fields[field];
            mExtDFcontrols.Add(Tuple.Create(extType, editor));
        }

        public U AddNonDFControl<U>(U con, string key) where U : Control
        {
            PCheck.Assert(!string.IsNullOrEmpty(key) && key[0] == '$', "key必须以'$'开头");
            TestName(key);
            if (null != key) this.mNonDFControls.Add(key, con);
            return con;
        }

        public Control GetControl(string key)
        {
            return GetControl(key, false);
        }

        public T GetControl<T>(string key) where T : Control
        {
            return (T)GetControl(key);
        }

        public Control GetControl(string key, bool enalbeReturnNull)
        {
            // Keys starting with '$' address the non-DF controls; other keys are matched against
            // the editors' field names, and the first hit is returned.
            if (key[0] == '$')
            {
                if (!mNonDFControls.ContainsKey(key) && enalbeReturnNull) return null;
                return mNonDFControls[key];
            }
            foreach (var ctrl in mDFControls)
                if (ctrl.DFField.Name == key) return (Control)ctrl;
            if (enalbeReturnNull) return null;
            throw new ForksLibException("'" + key + "' not found");
        }

        public void GetFromUI()
        {
            foreach (var ctrl in mDFControls)
            {
                ctrl.GetFromUI(DFObject);
            }
            // Extension editors are handled only when the object supports extensions. A missing
            // extension object is created with its type's parameterless constructor and stored, so
            // every registered extension type ends up with one.
            IDmoExtEnabled dmoExt = this.DFObject as IDmoExtEnabled;
            if (dmoExt != null)
            {
                foreach (var pr in mExtDFcontrols)
                {
                    IExtDmo extDmo;
                    if (!dmoExt.ExtObjs.TryGetValue(pr.Item1, out extDmo))
                    {
                        extDmo = (IExtDmo)Activator.CreateInstance(pr.Item1);
                        dmoExt.ExtObjs.Add(pr.Item1, extDmo);
                    }
                    pr.Item2.GetFromUI(extDmo);
                }
            }
        }

        public void ApplyToUI()
        {
            var dfObject = DFObject;
            foreach (var ctrl in mDFControls)
            {
                ctrl.ApplyToUI(dfObject);
            }
            IDmoExtEnabled dmoExt = dfObject as IDmoExtEnabled;
            if (dmoExt != null)
            {
                foreach (var pr in this.mExtDFcontrols)
                {
                    IExtDmo extDmo;
                    // Unlike GetFromUI, absent extension objects are not created here, and their
                    // editors are left untouched.
                    if (dmoExt.ExtObjs.TryGetValue(pr.Item1, out extDmo))
                    {
                        pr.Item2.ApplyToUI(extDmo);
                    }
                }
            }
        }

        public void ApplyToUIParitially(params string[] fieldNames)
        {
            // Only editors whose field name appears in fieldNames are refreshed, and extension
            // editors are never included; e.g. ("Name","Age") refreshes just those two editors.
            mDFControls.Where(item => Array.IndexOf<string>(fieldNames, item.DFField.Name) >= 0)
                .EForEach(editor => editor.ApplyToUI(DFObject));
        }

        public void GetFromUIParitially(params string[] fieldNames)
        {
            mDFControls.Where(item => Array.IndexOf<string>(fieldNames, item.DFField.Name) >= 0)
                .EForEach(editor => editor.GetFromUI(DFObject));
        }

        public virtual object DFObject
        {
            get { return this.ViewState["DFObject"]; }
            set
            {
                // Assigning an object of a different type drops all field editors and the cached
                // description, so the description is rebuilt from the new type. Assigning null or
                // an object of the same type keeps them.
                if (this.DFObject != null && value!=null && this.DFObject.GetType()!=value.GetType())
                {
                    //动态切换类型？
                    mDFControls.Clear();
                    mDFInfo=null;
                }
                this.ViewState["DFObject"] = value;
            }
        }

        public void MakeReadonly(string dfField)
        {
            MakeReadonly(dfField, true);
        }

        public void MakeReadonly(string dfField, bool @readonly)
        {
            // Every editor bound to the field is updated, and the ordinal comparison means case
            // must match exactly.
            foreach (var control in mDFControls)
                if (string.CompareOrdinal(dfField, control.DFField.Name) == 0)
                    control.Readonly = @readonly;
        }


        public void ApplyValueToUI(string dfField, object value)
        {
            foreach (var control in mDFControls)
                if (string.CompareOrdinal(dfField, control.DFField.Name) == 0)
                    control.ApplyValueToUI(value);
        }

        public object GetValueFromUI(string dfField)
        {
            // Returns the first matching editor's value; if no editor matches, that is treated as
            // a configuration error.
            foreach (var control in mDFControls)
                if (string.CompareOrdinal(dfField, control.DFField.Name) == 0)
                    return control.GetValueFromUI();

            //没有找到属性对应的控件
            throw new ApplicationException("DFContainer内没有找到和属性" + dfField + "绑定的DF控件");
        }

        public bool Readonly
        {
            get { return this.GetProp<bool>("Readonly", false); }
            set
            {
                // Editors receive the new state only when it actually changes.
                if (this.Readonly != value)
                {
                    this.PutProp("Readonly", value, false);
                    foreach(var c in mDFControls)c.Readonly=value;
                }
            }
        }

        public DFLabel CreateLabelFor(string dfField, int expectedWidth = -1)
        {
            // The label is returned but not registered, so it takes no part in ApplyToUI or the
            // client script.
            return new DFLabel { DFField = DFInfo.Fields[dfField], ExpectedWidth = expectedWidth };
        }

        /// <summary>
        /// 客户端的变量名,该值需要和相应的客户端脚本库中的DFContainer配对使用.
        /// </summary>
        public string ClientName
        {
            get { return "__" + ClientID; }
        }
        
        /// <summary>
        /// For key Name and a control with ClientID ctl00_n inside container ctl00_f, this appends
        /// __ctl00_f.link('Name',document.getElementById('ctl00_n'));
        /// </summary>
        private void GenLinkScript(StringBuilder sb, string key, Control con)
        {
            sb.Append(ClientName);
            sb.Append(".link('");
            sb.Append(key);
            sb.Append("',document.getElementById('");
            sb.Append(con.ClientID);
            sb.Append("'));");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The script is built at load, so controls added after this point are not linked on
            // the client.
            GenScripts();
        }

        private void GenScripts()
        {
            if (DisableClientScript) return;
            StringBuilder sb = new StringBuilder();

            sb.Append("var ");
            sb.Append(ClientName);
            sb.Append("=new DFContainer();");

            foreach (var dfCtrl in this.mDFControls)
                GenLinkScript(sb, dfCtrl.DFField.Name, (Control)dfCtrl);

            foreach (var nonDfCtrl in mNonDFControls)
                GenLinkScript(sb, nonDfCtrl.Key, nonDfCtrl.Value);
            // The script is keyed by UniqueID so each container registers it once per page, and
            // the final true wraps it in script tags.
            Page.ClientScript.RegisterStartupScript(typeof(DFContainer), UniqueID, sb.ToString(), true);
        }

        /// <summary>
        /// 可以让DFContainer不产生客户端脚本
        /// </summary>
        public static bool DisableClientScript
        {
            get
            {
                return BrowserContext.Current.DisableClientScript;
            }
        }
    }
}
