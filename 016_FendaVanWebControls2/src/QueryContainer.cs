/*
 * Collects query inputs under parameter names and builds a DQueryDom from XDQuery text.
 * QueryContainer keeps the links in a dictionary; links that also implement IQbeLink2 go into a
 * second list. Build gathers parameters from non-empty links, then from Parameters, then lets
 * AfterBuildParameters edit them. It parses the query text with those parameters, and then lets
 * each IQbeLink2 change the parsed DOM in the order the links were added. QueryContainerScript, at
 * pre-render, emits client script that creates a DFContainer and links each named input's element
 * to it.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web.UI;

using Forks.Utils;
using Forks.Utils.Collections;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;


using FendaVan.WebControls2.QBELinks;

namespace FendaVan.WebControls2
{
    public class QueryContainerScript : Control
    {
        /// <summary>
        /// The container's links are read at PreRender, so links must be added before then to
        /// appear in the script.
        /// </summary>
        public QueryContainerScript( QueryContainer container ) {
            mContainer = container;
        }

         #region PreRender
        protected override void OnPreRender( EventArgs e ) {
            base.OnPreRender( e );
            GenScripts();
        }

        public string ClientName {
            // For example, ClientID "qc1" gives the client variable "__qc1".
            get { return "__" + ClientID; }
        }

        void GenLinkScript(StringBuilder sb,string key,Control con) {
            // Controls with no client id get no link line.
            if( string.IsNullOrEmpty(con.ClientID) )
                return;
            sb.Append( ClientName );
            sb.Append( ".link('" );
            sb.Append( key );
            // For key "Name" and control "txtName" this emits
            // __qc1.link('Name',document.all.txtName);.
            sb.Append( "',document.all." );
            sb.Append( con.ClientID );
            sb.Append( ");" );
        }

        void GenScripts() {
            StringBuilder sb = new StringBuilder();
            sb.Append( "var " );
            sb.Append( ClientName );
            sb.Append( "=new DFContainer();" );

            foreach( KeyValuePair<string,IQBELink> pair in mContainer.Links ) {
                GenLinkScript( sb, pair.Key, pair.Value.Control );
            }

            // UniqueID is the script key, so each instance registers one block, and true wraps it
            // in script tags.
            Page.ClientScript.RegisterStartupScript( typeof( QueryContainerScript ),
                UniqueID, sb.ToString(), true );
        }

        #endregion
        private QueryContainer mContainer;
    }

    /// <summary>
    /// 查询容器
    /// </summary>
    public class QueryContainer {
        /// <summary>
        /// Keyed by parameter name. Dictionary.Add rejects a second link with the same name.
        /// </summary>
        IDictionary<string,IQBELink> mLinks = new Dictionary<string,IQBELink>();
        readonly string mXDQuery;

        readonly IList<IQbeLink2> mLinks2 = new LazyList<IQbeLink2,List<IQbeLink2>>();
        readonly IDictionary<string,object> mParameters = new LazyDictionary<string,object,Dictionary<string,object>>();

        /// <summary>
        /// Instances come only from the factory methods below. The query text is stored as given
        /// and parsed on each Build.
        /// </summary>
        private QueryContainer( string xdquery ) {
            mXDQuery = xdquery;
        }

        public IDictionary<string,IQBELink> Links {
            get { return mLinks; }
        }

        public TControl Add<TControl>( TControl control,string paramName )where TControl:IQBEInput {
            AddLink( control.CreateDefaultLink(),paramName );
            return control;
        }

        public Control AddLink( IQBELink link,string paramName ) {
            // A duplicate name throws here, before mLinks2 is touched, so the two collections stay
            // in step.
            mLinks.Add( paramName,link );
            IQbeLink2 link2 = link as IQbeLink2;
            if( link2 != null ) {
                mLinks2.Add( link2 );
            }
            return link.Control;
        }

        public T AddLink<T>( IQBELink link,string paramName ) where T : Control {
            return (T)(object)AddLink( link,paramName );
        }

        public IDictionary<string,object> Parameters {
            get { return mParameters; }
        }

        public DQueryDom Build() {
            // The parameters are rebuilt on each call, so every Build reflects the current input.
            DQueryDom dom = DQueryDom.Parse( mXDQuery,BuildParameters() );

            foreach( IQbeLink2 link in mLinks2 ) {
                link.Build( dom );
            }
            return dom;
        }

        /// <summary>
        /// Reads the query text from the resource "{FullName}_{name}.xml" instead of mXDQuery. Page
        /// type My.Page with name "Main" reads "My.Page_Main.xml".
        /// </summary>
        public DQueryDom Build(Type pageType,string name) {
            using( StreamReader sr = new StreamReader( ResourcesUtil.GetResourceStream( string.Format( "{0}_{1}.xml",pageType.FullName,name ),pageType.Assembly ,true) ) ) {
                string xdquery = sr.ReadToEnd();
                DQueryDom dom = DQueryDom.Parse( xdquery,BuildParameters() );
                foreach( IQbeLink2 link in mLinks2 ) {
                    link.Build( dom );
                }
                return dom;
            }
        }

        /// <summary>
        /// Uses the same resource naming as Build(Type,string) and returns the whole text.
        /// </summary>
        static string GetResourceContent(Type pageType, string name) {
            using (var sr = new StreamReader(ResourcesUtil.GetResourceStream(
                String.Format("{0}_{1}.xml", pageType.FullName, name), pageType.Assembly, true))) {
                return sr.ReadToEnd();
            }
        }
          

        public bool HasInput(string paramName) {
            // An unknown name gives false instead of throwing.
            return mLinks.ContainsKey(paramName) && !mLinks[paramName].IsEmpty;
        }

        public object GetInput(string paramName) {
            // Throws KeyNotFoundException for an unknown name, and returns the value even when the
            // link is empty.
            return mLinks[paramName].Value;
        }

        public IQBEInput GetControl( string paramName ) {
            // The cast fails when the linked control does not implement IQBEInput.
            return (IQBEInput)mLinks[paramName].Control;
        }

        public T GetControl<T>( string paramName )where T:IQBEInput{
            return (T)(object)GetControl( paramName );
        }

        public IQBELink GetLink( string paramName ) {
            return mLinks[paramName];
        }

        internal IDictionary<string,object> BuildParameters() {
            // Link values go in first, then Parameters. A Parameters key equal to a non-empty
            // link's name throws on Add. The hook runs last and may add, change or remove entries.
            Dictionary<string,object> parameters = new Dictionary<string,object>( mLinks.Count );
            foreach( KeyValuePair<string,IQBELink> pair in mLinks )
                if( !pair.Value.IsEmpty )
                    parameters.Add( pair.Key,pair.Value.Value );
            foreach( KeyValuePair<string,object> pair in Parameters )
                parameters.Add( pair.Key,pair.Value );
            if(AfterBuildParameters!=null)
                AfterBuildParameters( parameters );
            return parameters;
        }

        public Action<IDictionary<string,object>> AfterBuildParameters { get; set; }
        #region Factory Methods

        public static QueryContainer FromResource( string resName ) {
            // GetCallingAssembly is the assembly of the code that called this method, so the
            // resource is looked up there.
            return FromResource( resName,Assembly.GetCallingAssembly() );
        }

        public static QueryContainer FromResource( string resName, Assembly asm ) {
            // The whole resource text becomes the query text.
            using( StreamReader sr = new StreamReader( ResourcesUtil.GetResourceStream( resName, asm ,true) ) ) {
                return new QueryContainer( sr.ReadToEnd() );
            }
        }

        public static QueryContainer FromXml( string xml ) {
            return new QueryContainer( xml );
        }
        #endregion
    }
}
