/*
 * HTTP handler that takes a serialized query, a direction and a current ID, and answers as plain
 * text with the ID of the next or previous row matching that query. ProcessRequest reads the form
 * fields q, d and id, passes them to GetResponse and writes the result. The text "undefined"
 * stands both for no neighbouring row and for any failure while parsing or querying.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;

namespace FendaVan.WebControls2
{
    public sealed class EntityIDService : IHttpHandler
    {
        public bool IsReusable
        {
            // The handler keeps no instance state, so one instance may serve many requests.
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            context.Response.ContentEncoding = Encoding.UTF8;
            // Responses are not cached, because the answer depends on data that can change between
            // calls.
            context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            try
            {
                context.Response.Write(GetResponse(ParseQuery(context), ParseDir(context), ParseID(context)));
            }
            catch
            {
                // Any exception, such as a missing or malformed form field, gives the same answer
                // as finding no row.
                context.Response.Write("undefined");
            }
        }

        internal static string GetResponse(DQueryDom dquery, bool next, long curID)
        {
            DQueryDom query = (DQueryDom)dquery.Clone();
            // From the incoming query only the filter is kept. Columns and ordering are replaced,
            // the result is limited to one ID, and the ID bound is added to the filter.
            query.Columns.Clear();
            query.OrderBy.Expressions.Clear();
            query.Columns.Add(DQSelectColumn.Field("ID"));
            query.Range = SelectRange.Top(1L);
            // Where must already be a DQGroupCondition, or the cast throws. Example with IDs 5, 8
            // and 12 and curID 8: next adds ID > 8, orders by ID and returns 12. The previous case
            // uses ID < curID with the order flag set to true instead.
            if (next)
            {
                ((DQGroupCondition)query.Where).Conditions.Add(DQCondition.GreaterThan("ID", curID));
                query.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID"));
            }
            else
            {
                ((DQGroupCondition)query.Where).Conditions.Add(DQCondition.LessThan("ID", curID));
                query.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID", true));
            }
            object result;
            // Uses a read-uncommitted session, which is disposed before the result is turned into
            // text.
            using (IDmoSession session = Dmo.NewSession(0, SessionBehaviors.None, IsolationLevel.ReadUncommitted))
            {
                result = session.ExecuteScalar(query);
            }
            if (result == null)
                return "undefined";
            else
                return result.ToString();
        }

        private static DQueryDom ParseQuery(HttpContext context)
        {
            return (DQueryDom)new LosFormatter().Deserialize(context.Request.Form["q"]);
        }

        private static bool ParseDir(HttpContext context)
        {
            // Only the first character counts: 'n' means next and 'p' means previous. An empty or
            // absent field throws.
            char dir = context.Request.Form["d"][0];
            if (dir == 'n')
                return true;
            else if (dir == 'p')
                return false;
            else
                throw new ApplicationException("Bad dir parameter: " + dir);
        }

        private static long ParseID(HttpContext context)
        {
            return long.Parse(context.Request.Form["id"]);
        }
    }
}
