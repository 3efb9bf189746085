/*
 * Editable grid over the list returned by an IDFCollectionEditor. Data is fetched lazily from the
 * editor and cached until ReBindData clears it. A DetailEditBand, created in CreateDetailBand,
 * moves values between that list and the row controls through ApplyToUI and GetFromUI. Command
 * events bubbled up from row controls are routed by name to delete, move-up, move-down and
 * single-select handlers, and these edit Data and then call DataBind to redraw. Paging and
 * single-row deletion first call GetFromUI, so input in the visible rows is written into Data
 * before the rows are rebuilt. Items holds scratch values that columns such as
 * DFEditGridSumUpColumn share while rendering.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Forks.Utils;
using Forks.Utils.Collections;
using Forks.Utils.TypeDescs;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebControls2.DataGrids;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace FendaVan.WebControls2
{

    /// <summary>
    /// 可编辑的数据网格
    /// </summary>
    public class DFEditGrid : DFGridBase, IDFGridEditor
    {

        /// <summary>
        /// 表示禁止属性扩展的标志
        /// </summary>
        private const int MASK_DISABLEEXTPROPERTY = 0x20;

        /// <summary>
        /// 上行操作命令名称
        /// </summary>
        internal const string RowUpCommandName = "ROWUP";
        /// <summary>
        /// 下行操作命令名称
        /// </summary>
        internal const string RowDownCommandName = "ROWDOWN";

        /// <summary>
        /// Supplies the data list, the edited class and the AllowDeletion, CanDelete and CanSelect
        /// rules. It is set once in the constructor and checked for null there.
        /// </summary>
        private readonly IDFCollectionEditor mEditor;
        /// <summary>
        /// Cached DFInfo of Editor.DFClass, filled on the first read of the DFInfo property.
        /// </summary>
        private IDFInfo mDFInfo;
        /// <summary>
        /// Cached result of mEditor.GetData(). Null means the next read of Data fetches it again,
        /// and ReBindData resets it to null.
        /// </summary>
        private IList mData = null;
        /// <summary>
        /// The band returned by CreateDetailBand. Members that use it call EnsureChildControls
        /// first.
        /// </summary>
        private DetailEditBand mDetailBand;
        private IDictionary mItems = null;
        /// <summary>
        /// Index into the whole of Data, not into a page, of the row found by Locate. ReBindData
        /// turns it into a page number and a selected row. -1 means no row has been located.
        /// </summary>
        private int mLocateIndex = -1; //default is -1; 0 ~ mData.Count-1

        ///<summary>
        ///Befor DataBind, set what you want to do with the data source to this property 
        ///</summary>
        public Func<object, object> ConformRowData { get; set; }

        ///<summary>
        ///Provide customized bool judgment for selecting a row, if true, the row will be marked with a checkbox that's chosen
        ///</summary>
        public Func<object, bool> DefaultSelection { get; set; }
         
        ///<summary>
        ///用于在数据行被删除后执行一段代码，由于grid是ViewState驱动，故通过委托对象传入
        ///例如有操作不允许被删除，而需要在赋值后刷新这个表格
        ///</summary>
        public Action AfterDelete = () => { };
        /// <summary>
        /// 初始化DFEditGrid
        /// </summary>
        /// <param name="editor"></param>
        public DFEditGrid(IDFCollectionEditor editor)
        {
            // A null editor is rejected here, before the grid sub-key is derived from the logic
            // name of its class.
            PCheck.IsNotNullA(editor, "editor");
            mEditor = editor;
            GridSubKey = LogicNameAttribute.GetLogicName(mEditor.DFClass);
        }

        /// <summary>
        /// 禁止系统生成自动扩展字段。默认false.
        /// </summary>
        public bool DisableExtProperty
        {
            // Stored as bit 0x20 in the base class flag set, so it reads false until it is set.
            get { return GetFlag(MASK_DISABLEEXTPROPERTY); }
            set { SetFlag(MASK_DISABLEEXTPROPERTY, value); }
        }

        /// <summary>
        /// 是否启用行序号合并，默认不启用
        /// <example >
        /// EditGridObj.EnableRowsGroup = true;
        /// </example >
        /// </summary>
        public bool EnableRowsGroup
        {
            // Kept in ViewState so it survives postbacks. A missing entry reads as false.
            get { return (bool?)ViewState["EnableRowsGroup"] ?? false; }
            set { ViewState["EnableRowsGroup"] = value; }
        }

        /// <summary>
        /// 给网格增加多选列，删除列及自动扩展列
        /// </summary>
        protected override void AddColumns()
        {
            // Columns are added in a fixed order: multi-select, deletion, line number, the user's
            // Columns, then extension fields. Turning on one of the leading optional columns
            // shifts the position of every later column.
            if (MultiSelectionEnabled)
                AddColumn(new MultiSelectionColumn());

            if (Editor.AllowDeletion)
                AddColumn(new DeletionColumn());

            if (ShowLineNo)
            {
                AddColumn(new EditGridLineNoColumn());
            }

            foreach (DFGridColumn col in Columns)
                AddColumn(col);

            // One editable column is appended for each extension field of DFInfo, unless
            // DisableExtProperty is set.
            if (!DisableExtProperty)
            {
                foreach (IDFField field in Extension.GetExtFields(DFInfo))
                {
                    AddColumn(new DFEditGridColumn(field.Name));
                }
            }
        }

        /// <summary>
        /// 数据编辑器
        /// </summary>
        public IDFCollectionEditor Editor
        {
            get
            {
                return mEditor;
            }
        }
        /// <summary>
        /// 编辑器所编辑的类的DFInfo
        /// </summary>
        internal override IDFInfo DFInfo
        {
            get
            {
                // The lookup is done once and then reused for the life of the control.
                if (mDFInfo == null)
                    mDFInfo = Forks.EnterpriseServices.DataForm.DFInfo.Get(Editor.DFClass);
                return mDFInfo;
            }
        }

        /// <summary>
        /// 数据编辑器所托管的数据, 只读属性.
        /// EditGrid.Data.Add( ... ) 可以直接向网格中添加数据.
        /// </summary>
        public IList Data
        {
            get
            {
                // Data.Add writes into this cached list. ReBindData nulls the cache, so the next
                // read calls mEditor.GetData() again.
                if (mData == null)
                    mData = mEditor.GetData();
                return mData;
            }
        }
        /// <summary>
        /// 数据编辑器所托管的数据
        /// </summary>
        internal override IList InterData
        {
            get
            {                
                return Data;
            }
        }

        /// <summary>
        /// 数据网格是否准备好
        /// </summary>
        protected override bool IsDataReady
        {
            get
            {
                // The data is taken from the editor on demand, so the grid always reports that it
                // is ready.
                return true;
            }
        }

        /// <summary>
        /// 实现重新绑定数据, 子类请不要直接调用, 应使用DataBind()
        /// </summary>
        protected override void ReBindData()
        {
            // Forces the next read of Data to call mEditor.GetData() again.
            mData = null;

            // Example: mLocateIndex 23 with PageSize 10 gives CurrentPageIndex 2 and selected row
            // "3" within that page.
            if (mLocateIndex >= 0)
            {
                CurrentPageIndex = mLocateIndex / PageSize;
                DefaultSelectedRow = (mLocateIndex - CurrentPageIndex * PageSize).ToString();
            }

            // Redraws the rows from the newly fetched data.
            ApplyToUI();
        }

        
        /// <summary>
        /// 定位数据行
        /// </summary>
        /// <param name="func"></param>
        /// <returns></returns>
        public bool Locate<TDetail>(Func<TDetail, int, bool> func)
        {
            // Scans Data in order and records only the first row for which func returns true. The
            // record takes effect on the next ReBindData. Each item is cast to TDetail, so an item
            // of another type throws InvalidCastException. If nothing matches, false is returned
            // and mLocateIndex keeps its old value.
            int rowIndex = 0;
            foreach (object o in Data)
            {
                if (func((TDetail)o, rowIndex))
                {
                    mLocateIndex = rowIndex;
                    return true;
                }
                rowIndex++;
            }
            return false;
        }

        /// <summary>
        /// 重绘网格内容.
        /// </summary>
        private void ApplyToUI()
        {
            // EnsureChildControls runs before mDetailBand is used, because the band is only
            // assigned in CreateDetailBand.
            EnsureChildControls();
            mDetailBand.ApplyToUI();
        }

        /// <summary>
        /// 抓取网格的内容, 并存入Data. 
        /// </summary>
        public void GetFromUI()
        {
            // -1 matches no data index, so every row is read back.
            GetFromUI(-1);
        }

        /// <summary>
        /// 抓取网格的内容, 并存入Data. 
        /// <param name="excludeDataIndex">不抓取的指定项</param>
        /// </summary>
        public void GetFromUI(int excludeDataIndex)
        {
            // The row with data index excludeDataIndex is skipped. Delete uses this so the row
            // about to be removed is not written back.
            EnsureChildControls();
            mDetailBand.GetFromUI(excludeDataIndex);
        }

        /// <summary>
        /// 捕获所有的命令事件
        /// </summary>
        /// <param name="src"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        protected override bool OnBubbleEvent(object src, EventArgs args)
        {
            //调用父类处理
            if (base.OnBubbleEvent(src, args))
            {
                // The base class handled the event; returning true stops further bubbling.
                return true;
            }

            // Only CommandEventArgs are handled here; any other event goes on bubbling.
            CommandEventArgs cmdArgs = args as CommandEventArgs;
            if (cmdArgs == null)
                return false;

            // Row controls send the argument as a string. Delete, ROWUP and ROWDOWN parse it as a
            // row index, and int.Parse throws if it is not a number.
            switch (cmdArgs.CommandName)
            {
                case "Delete":
                    OnDeleteCommand(cmdArgs);
                    return true;
                case RowUpCommandName:
                    OnRowUpCommand(cmdArgs);
                    return true;
                case RowDownCommandName:
                    OnRowDownCommand(cmdArgs);
                    return true;
                case "Select":
                    OnSingleSelectCommand(cmdArgs);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 当单选功能开启时当选择某个元素会触发此事件处理函数
        /// </summary>
        /// <param name="dge"></param>
        private void OnSingleSelectCommand(CommandEventArgs dge)
        {
            CallSingleSelection(new DFEditGridItemEventArgs(dge.CommandArgument));
        }
        /// <summary>
        /// 触发单选事件
        /// </summary>
        /// <param name="e"></param>
        private void CallSingleSelection(DFEditGridItemEventArgs e)
        {
            // The handler is kept in the control's Events list under SingleSelectionEvent, through
            // the SingleSelection accessors.
            var singleSelection = (EventHandler<DFEditGridItemEventArgs>)Events[SingleSelectionEvent];
            if (singleSelection != null)
            {
                // An exception from a handler goes to the page's OnException when the page
                // implements IServerPage. Otherwise it is rethrown with its stack trace intact.
                try
                {
                    singleSelection(this, e);
                }
                catch (Exception ex)
                {
                    IServerPage page = Page as IServerPage;
                    if (page != null)
                        page.OnException(ex);
                    else
                        throw;
                }
            }
        }
        /// <summary>
        /// 指定一个处理函数，当单选功能开启时当选择某个元素会触发此事件处理函数
        /// </summary>
        public event EventHandler<DFEditGridItemEventArgs> SingleSelection
        {
            add { Events.AddHandler(SingleSelectionEvent, value); }
            remove { Events.RemoveHandler(SingleSelectionEvent, value); }
        }

        /// <summary>
        /// 上移一行
        /// </summary>
        /// <param name="arg"></param>
        private void OnRowUpCommand(CommandEventArgs arg)
        {
            // Example: index 3 swaps with row 2. Index 0 is already first, so nothing happens.
            int index = int.Parse((string)arg.CommandArgument);
            if (index == 0 || Data.Count == 0)
                return;
            doMoveRow(index, index - 1);
        }
        /// <summary>
        /// 下移一行
        /// </summary>
        /// <param name="arg"></param>
        private void OnRowDownCommand(CommandEventArgs arg)
        {
            int index = int.Parse((string)arg.CommandArgument);
            // The last row cannot move down. With 5 rows, index 4 returns without any change.
            if (index == Data.Count - 1 || Data.Count == 0)
                return;
            doMoveRow(index, index + 1);
        }
        /// <summary>
        /// 移动行
        /// </summary>
        /// <param name="index"></param>
        /// <param name="newIndex"></param>
        private void doMoveRow(int index, int newIndex)
        {
            // A DmoCollectionBase moves the item itself. Any other IList is changed by removing
            // both items and inserting them back swapped.
            DmoCollectionBase dmoCol = Data as DmoCollectionBase;
            if (dmoCol != null)
                dmoCol.Move(index, newIndex);
            else
            {
                object data = Data[index], dataNewIndex = Data[newIndex];
                Data.Remove(data);
                Data.Remove(dataNewIndex);
                // Moving down from 2 to 3: after both removals, dataNewIndex goes in at 2 and data
                // at 3. Moving up from 2 to 1: data goes in at 1 first, then dataNewIndex at 2.
                if (newIndex > index)
                {
                    Data.Insert(index, dataNewIndex);
                    Data.Insert(newIndex, data);
                }
                else
                {
                    Data.Insert(newIndex, data);
                    Data.Insert(index, dataNewIndex);
                }
            }
            // Rebinding redraws the rows in their new order.
            this.DataBind();
        }

        /// <summary>
        /// Deletes a Row.
        /// </summary>
        /// <param name="cmdArgs"></param>
        private void OnDeleteCommand(CommandEventArgs cmdArgs)
        {
            // With phony data, removals go to RealData rather than to the list being shown.
            IDFEditGridPhonyData phonyData = Data as IDFEditGridPhonyData;
            IList realData = null;
            if (phonyData != null)
            {
                realData = ((IDFEditGridPhonyData)Data).RealData;
            }

            //This is a command event from inner child control.
            int rowIndex = int.Parse((string)cmdArgs.CommandArgument);
            // -1 means delete all rows. With phony data each shown item is removed from RealData;
            // otherwise Data is cleared.
            if (rowIndex == -1)
            {//all

                if (realData != null)
                {
                    foreach (var item in Data)
                    {
                        realData.Remove(item);
                    }
                }
                else
                {
                    Data.Clear();
                }
            }
            else
            {
                // Input in the other rows is saved first. The deleted row is excluded so its
                // pending input is not written into an object that is being removed.
                GetFromUI(rowIndex);
                if (realData != null)
                {
                    realData.Remove(Data[rowIndex]);
                }
                else
                {
                    Data.RemoveAt(rowIndex);
                }

            }
            // AfterDelete runs after the rebind, so it sees the list without the removed rows. Its
            // default does nothing.
            DataBind();
            AfterDelete();
        }

        /// <summary>
        /// 添加属性时要掠过editGrid的属性. ReBindData的时候再修改属性
        /// </summary>
        /// <param name="writer"></param>
        protected override void RenderAttributes(HtmlTextWriter writer)
        {
            base.RenderAttributes(writer);
            // Adds DisableMouseTracking="true" to the grid element after the base attributes.
            writer.AddAttribute("DisableMouseTracking", "true");
        }

        /// <summary>
        /// 响应翻页事件的方法. 这里要对所有的数据写回对象, 以保留数据.
        /// </summary>
        /// <param name="page">要跳向的页码</param>
        protected override void TurnToPage(int page)
        {
            // Turning to the page already shown saves and redraws nothing.
            if (page == CurrentPageIndex)
                return;

            // Input on the current page is written into Data before the page index changes and the
            // rows are redrawn for the new page.
            GetFromUI();
            CurrentPageIndex = page;
            DataBind();
        }

        /// <summary>
        /// 所有选中项
        /// </summary>
        /// <returns></returns>
        public IList GetSelectedItems()
        {
            // The selection is read from the band's row controls.
            EnsureChildControls();
            return mDetailBand.GetSelectedItems();
        }

        /// <summary>
        /// 指定使用哪一个DFGridBand
        /// </summary>
        /// <returns></returns>
        internal override DFGridBand CreateDetailBand()
        {
            // Keeps the band so that ApplyToUI, GetFromUI and GetSelectedItems can reach it.
            return mDetailBand = new DetailEditBand();
        }

        /// <summary>
        /// 获取相关参数计算分页信息
        /// </summary>
        internal override PagerInfo PagerInfo
        {
            get
            {
                // Built afresh on each read from the count of all rows in Data, not only the shown
                // page.
                return new PagerInfo(PageSize, Data.Count, CurrentPageIndex);
            }
        }
        /// <summary>
        /// 对IDFGrid的获取器
        /// </summary>
        internal override IDFGridEditor GridEditor
        {
            get { return this; }
        }
        /// <summary>
        /// DFEditGrid中的数据是否允许删除
        /// </summary>
        /// <param name="rowData">行数据</param>
        /// <returns></returns>
        bool IDFGridEditor.CanDelete(object rowData)
        {
            // Uses the editor's rule for that row.
            return Editor.CanDelete(rowData);
        }

        /// <summary>
        /// DFEditGrid中的数据是否允许选择
        /// </summary>
        /// <param name="rowData">行数据</param>
        /// <returns></returns>
        DFGridSelectionType IDFGridEditor.GetDefaultSelection(object rowData)
        {
            // Rows the editor will not let be selected are Disabled. A selectable row starts as
            // Select only when DefaultSelection is set and returns true; otherwise it is None.
            if (Editor.CanSelect(rowData))
            {
                if (DefaultSelection != null && DefaultSelection(rowData))
                    return DFGridSelectionType.Select;
                else
                    return DFGridSelectionType.None;
            }
            else
                return DFGridSelectionType.Disabled;
        }

        /// <summary>
        /// 获取临时数据集合
        /// </summary>
        internal IDictionary Items
        {
            get
            {
                // Created on first use. DFEditGridSumUpColumn stores its running totals here under
                // keys built from the field name.
                if (mItems == null)
                    mItems = new ListDictionary();
                return mItems;
            }
        }
    }
}
