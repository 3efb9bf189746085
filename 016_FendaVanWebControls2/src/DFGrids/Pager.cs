/*
 * Works out paging for a result set and renders the pager bar. The constructor turns a total row
 * count and a requested page into a page count, a clamped zero-based current page and the
 * half-open row range of that page. A total of int.MaxValue stands for an unknown count; the
 * counts then show as '?' links that raise a QueryTotalCount command. CreateChildControls builds
 * the previous and next links, the 'page x / y' text, the record total when not on mobile, and a
 * jump-to link with its text box. OnBubbleEvent turns a click on the jump link into a Page command
 * carrying the typed page number.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils;
using System.Web.UI.HtmlControls;

namespace FendaVan.WebControls2.DFGrids
{
    /// <summary>
    /// 分页翻页控件
    /// </summary>
    internal class Pager : GridInfoBase, INamingContainer
    {
        private readonly int mPages;
        private readonly int mCurrent;
        private readonly Range mRowsRange;

        //构造
        public Pager(int total, int currentPage)
        {
            //保存数据
            TotalRows = total;

            //计算页数
            if (TotalRowsIsMax)
                mPages = int.MaxValue;
            else 
                mPages = (total + RowsPerPage - 1) / RowsPerPage;

            //调整当前页
            if (currentPage >= Pages)
            {
                // Pages reads mPages, so mPages must be assigned above. With 65 rows at 30 per
                // page, Pages is (65 + 29) / 30 = 3, and a request for page 5 becomes 2.
                currentPage = Pages - 1;
            }
            // With zero rows Pages is 0, so the step above yields -1 and this resets it to 0.
            if (currentPage < 0)
            {
                currentPage = 0;
            }
            mCurrent = currentPage;

            //确定结果范围
            int start = currentPage * RowsPerPage;
            // Page 2 of the 65-row example gives [60, 65); the Min stops the last page at the
            // total, and zero rows give [0, 0).
            mRowsRange = new Range(start, Math.Min(start + RowsPerPage, total));
        }

        public int TotalRows { get; private set; }

        /// <summary>
        /// 获取该记录结果集的总页数
        /// </summary>
        public int Pages
        {
            get { return mPages; }
        }
        /// <summary>
        /// 获取当前页数
        /// </summary>
        public int Current
        {
            get { return mCurrent; }
        }

        /// <summary>
        /// 当前页数数据对应数据库中的行范围
        /// </summary>
        public override Range RowRange
        {
            get { return mRowsRange; }
        }

        //每页多少行
        public static int RowsPerPage
        {
            get 
            {
                // Read on every access: mobile browsers get 10 rows, others the
                // DFDataGrid_PageSize setting with 30 as fallback.
                if (BrowserContext.Current.IsMobile) 
                    return 10;
                else
                    return Forks.Utils.Config.GetConfig<int>("DFDataGrid_PageSize", 30);
            }
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            //上页
            Controls.Add(CreatePrevButton());
            Controls.Add(new LiteralControl("&nbsp;"));
            //下页
            Controls.Add(CreateNextButton());
            Controls.Add(new LiteralControl("&nbsp;"));

            //第 x / y页
            Controls.Add(new LiteralControl("第" + (Current + 1) + "/"));
            Controls.Add(CreatePageCount());
            Controls.Add(new LiteralControl("页 "));

            if (!BrowserContext.Current.IsMobile)
            {
                //共xxx行
                Controls.Add(new LiteralControl("共"));
                Controls.Add(CreateTotalCount());
                Controls.Add(new LiteralControl("条记录 "));
            }
            //转到第几页
            Controls.Add(CreateTurnTo());
            Controls.Add(new LiteralControl("第"));
            // Kept in a field because OnBubbleEvent reads its text; it exists only after the child
            // controls have been created.
            txtPage = CreateTextBox();
            Controls.Add(txtPage);
            Controls.Add(new LiteralControl("页"));
        }

        private bool TotalRowsIsMax
        {
            get { return TotalRows == int.MaxValue; }
        }

        private static LinkButton CreateLink(string text, string cmd, string arg)
        {
            LinkButton link = new LinkButton { Text = text, CommandName = cmd, CommandArgument = arg, CausesValidation = false };
            return link;
        }

        private Control CreatePageCount()
        {
            if (TotalRowsIsMax)
                return CreateLink("?", "QueryTotalCount", "");
            else
                return new LiteralControl(Pages.ToString());
        }

        private Control CreateTotalCount()
        {
            if (TotalRowsIsMax)
                return CreateLink("?", "QueryTotalCount", "");
            else
                return new LiteralControl(TotalRows.ToString());
        }

        private static Control CreateNextPrevButton(string text, string cmdArg)
        {
            return new LinkButton { Text = text, CommandName = "Page", CommandArgument = cmdArg };
        }
        private Control CreatePrevButton()
        {
            // On the first page 'previous' is plain text, so no Prev command can be raised.
            if (Current != 0)
            {
                return CreateNextPrevButton("上页", "Prev");
            }
            else
            {
                return new LiteralControl("上页");
            }
        }
        private Control CreateNextButton()
        {
            // Next stays a link while a later page exists; with an unknown total Pages is
            // int.MaxValue, so it stays a link.
            if (Current < Pages - 1)
            {
                return CreateNextPrevButton("下页", "Next");
            }
            else
            {
                return new LiteralControl("下页");
            }
        }

        private static LinkButton CreateTurnTo()
        {
            // No CommandArgument is set, so it stays empty; OnBubbleEvent uses that empty argument
            // to tell this link apart from Prev and Next.
            return new LinkButton { Text = "转到", CommandName = "Page" };
        }

        private TextBox CreateTextBox()
        {
            return new TextBox { Width=new Unit(3.5, UnitType.Ex), Text=(Current+1).ToString(), ID="NewPageNo" };
        }


        TextBox txtPage;

        protected override bool OnBubbleEvent(object source, EventArgs args)
        {        
            CommandEventArgs e = args as CommandEventArgs;

            if (e != null && e.CommandName == "Page")
            {
                string cmd = e.CommandArgument as string;
                // Only the jump link arrives with an empty argument. Its event is replaced by a
                // new Page command whose argument is the typed text, and returning true stops the
                // original from bubbling further. Prev and Next fall through to the base with
                // their own arguments.
                if (cmd != null && cmd.Length == 0)
                {
                    RaiseBubbleEvent(this, new CommandEventArgs("Page", txtPage.Text));
                    return true;
                }    
            }

            return base.OnBubbleEvent(source, args);        
        }

    }
}
