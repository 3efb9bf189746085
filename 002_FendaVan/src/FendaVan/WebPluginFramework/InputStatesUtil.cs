/*
 * Stores named snapshots of input state for each user and URL as a tree kept in one table. A
 * node's place in the tree is its Path byte array: each byte is a 1-based position at one depth, a
 * root has a one-byte path, and a child extends its parent's path by one byte, so a node's depth
 * is its path length. Children and subtrees are found by comparing path prefixes with SQL
 * SUBSTRING and by path length with DATALENGTH. Reads are limited to BLContext.User.ID and the
 * URL, and each write opens its own transactional session and commits it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils;
using FendaVan.WebControls2;

namespace FendaVan.WebPluginFramework
{
    static class InputStatesUtil
    {
        public static InputStatesProxy GetProxy(long id)
        {
            return (InputStatesProxy)Dmo.Load(typeof (InputStates), id);
        }

        /// <summary>
        /// Does nothing when no record has the given ID; otherwise overwrites name and state bytes
        /// in one transaction.
        /// </summary>
        public static void Update(long id, string name, byte[] states)
        {
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                InputStates instance = (InputStates)session.Load(typeof(InputStates), id);
                if (instance == null) return;
                instance.Name = name;
                instance.States = states;
                session.AddUpdate(instance);
                session.Commit();
            }
        }

        /// <summary>
        /// Returns one more than the largest one-byte root path for this URL and user, or 1 when no
        /// root exists; for example, roots {1}, {2} and {5} give 6.
        /// </summary>
        static byte NewRootIndex(IDmoSession session, string url)
        {
            DQueryDom dom = new DQueryDom(new JoinAlias(typeof (InputStatesProxy)));
            dom.Columns.Add(DQSelectColumn.Create(DQExpression.Max(DQExpression.Field("Path")), "ID"));
            dom.Where.Conditions.Add(DQCondition.EQ("Url", url));
            // DATALENGTH counts bytes, so this keeps only root rows, whose Path is a single byte.
            dom.Where.Conditions.Add(DQExpression.EQ(DQExpression.Snippet<int>("DATALENGTH([Path])"),
                                                     DQExpression.Value(1)));
            dom.Where.Conditions.Add(DQCondition.EQ("UserID", BLContext.User.ID));
            object result = session.ExecuteScalar(dom);
            if (result == null) return 1;
            return (byte)(((Byte[])result)[0] + 1);
        }

        public static InputStatesProxy CreateRoot(string url, string name, byte[] states)
        {
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                byte[] path = new byte[] { NewRootIndex(session, url)};
                InputStates instance = new InputStates(BLContext.User.ID, url, name, path, states);
                session.AddNew(instance);
                session.Commit();
                return instance;
            }
        }

        /// <summary>
        /// Matches rows whose first node.Path.Length bytes equal the node's path (SUBSTRING counts
        /// from 1) and whose path is exactly one byte longer, i.e. direct children only, sorted by
        /// Path.
        /// </summary>
        static IList<InputStatesProxy> GetDirectChildren(IDmoSession session, InputStatesProxy node)
        {
            DmoQuery dom = new DmoQuery(typeof (InputStatesProxy));
            dom.Where.Conditions.Add(DQCondition.EQ("Url", node.Url));
            dom.Where.Conditions.Add(DQExpression.EQ(DQExpression.SubStr(DQExpression.Field("Path"),
                                                                         DQExpression.Value(1),
                                                                         DQExpression.Value(node.Path.Length)),
                                                     DQExpression.Value(node.Path)));
            dom.Where.Conditions.Add(DQExpression.EQ(DQExpression.Snippet<int>("DATALENGTH([Path])"),
                                                     DQExpression.Value(node.Path.Length + 1)));
            dom.Where.Conditions.Add(DQCondition.EQ("UserID", BLContext.User.ID));
            dom.OrderBy.Expressions.Add(DQOrderByExpression.Create("Path"));
            List<InputStatesProxy>  result = new List<InputStatesProxy>();
            session.Fill(result, dom);
            return result;
        }

        /// <summary>
        /// New child index is one more than the Index of the last child in Path order, or 1 if
        /// there are none; for a parent {2} with children {2,1} and {2,3}, that Index 3 gives the
        /// new path {2,4}.
        /// </summary>
        public static InputStatesProxy AppendChild(InputStatesProxy root, string name, byte[] states)
        {
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                IList<InputStatesProxy> rootChildren = GetDirectChildren(session, root);
                byte index = 1;
                if (rootChildren.Count > 0) index = (byte) (rootChildren[rootChildren.Count - 1].Index + 1);
                byte[] path = new byte[root.Path.Length + 1];
                path[path.Length - 1] = index;
                // Copies the parent prefix into the leading bytes; the last byte, set just before,
                // lies outside the copied range and is kept.
                Buffer.BlockCopy(root.Path, 0, path, 0, root.Path.Length);
                // The child takes the user and URL of the given root, not of the current user.
                InputStates instance = new InputStates(root.UserID, root.Url, name, path, states);
                session.AddNew(instance);
                session.Commit();
                return instance;
            }
        }

        /// <summary>
        /// Builds the next sibling by adding one to the last path byte, e.g. {2,4} becomes {2,5};
        /// an Index of 255 or more is refused with an exception before anything is written.
        /// </summary>
        public static InputStatesProxy AppendNextSibling(InputStatesProxy node, string name, byte[] states)
        {
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                if(!(node.Index < 255)) throw new ForksLibException(string.Format("不能在'{0}'下面添加新的项目", node.Name));
                // Cloned so that incrementing the last byte leaves the given node's own Path
                // unchanged.
                byte[] path = (Byte[])node.Path.Clone();
                path[path.Length - 1]++;
                InputStates instance = new InputStates(node.UserID, node.Url, name, path, states);
                session.AddNew(instance);
                session.Commit();
                return instance;
            }
        }

        /// <summary>
        /// All nodes of one URL for the current user, sorted by Path.
        /// </summary>
        static IList<InputStatesProxy> GetTree(IDmoSession session, string url)
        {
            DmoQuery dom = new DmoQuery(typeof (InputStatesProxy));
            dom.Where.Conditions.Add(DQCondition.EQ("Url", url));
            dom.Where.Conditions.Add(DQCondition.EQ("UserID", BLContext.User.ID));
            dom.OrderBy.Expressions.Add(DQOrderByExpression.Create("Path"));
            List<InputStatesProxy> result = new List<InputStatesProxy>();
            session.Fill(result, dom);
            return result;
        }

        public static IList<InputStatesProxy> GetTree(string url)
        {
            using (IDmoSession session = Dmo.NewSession())
            {
                return GetTree(session, url);
            }
        }

        public static InputStates Get(long id)
        {
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                InputStates instance = (InputStates)Dmo.Load(typeof (InputStates), id);
                session.Commit();
                return instance;
            }
        }

        /// <summary>
        /// Returns the first record for the current user and URL whose Name is "缺省", or null when
        /// there is none.
        /// </summary>
        internal static InputStates GetDefault(string url)
        {
            DmoQuery dom = new DmoQuery(typeof (InputStates));
            dom.Where.Conditions.Add(DQCondition.EQ("UserID", BLContext.User.ID));
            dom.Where.Conditions.Add(DQCondition.EQ("Url", url));
            dom.Where.Conditions.Add(DQCondition.EQ("Name", "缺省"));
            dom.Range = Forks.EnterpriseServices.SqlDoms.SelectRange.Top(1);
            using (IDmoSession session = Dmo.NewSession())
            {
                System.Collections.IList result = session.ExecuteList(dom);
                if (result.Count > 0)
                {
                    return result[0] as InputStates;
                }
            }
            return null;
        }

        /// <summary>
        /// Deletes the node together with its whole subtree: every row of this URL and user whose
        /// path starts with the node's path, e.g. {2} removes {2}, {2,1} and {2,4,1}.
        /// </summary>
        public static void Delete(InputStatesProxy node)
        {
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                DQDeleteDom dom = new DQDeleteDom(typeof (InputStatesProxy));
                dom.Where.Conditions.Add(DQExpression.EQ(DQExpression.SubStr(DQExpression.Field("Path"),
                                                                             DQExpression.Value(1),
                                                                             DQExpression.Value(node.Path.Length)),
                                                         DQExpression.Value(node.Path)));
                dom.Where.Conditions.Add(DQCondition.EQ("Url", node.Url));
                dom.Where.Conditions.Add(DQCondition.EQ("UserID",BLContext.User.ID));
                session.ExecuteNonQuery(dom);
                session.Commit();
            }
        }

        /// <summary>
        /// Turns the tree list into display/value pairs: the name is indented by IndentLevel
        /// full-width spaces (U+3000) and the value is the ID as a string.
        /// </summary>
        public static IEnumerable<WordPair> FormatTreeList(IList<InputStatesProxy> treeList)
        {
            List<WordPair> result = new List<WordPair>();
            for(int i = 0;i< treeList.Count;i++)
            {
                InputStatesProxy item = treeList[i];
                result.Add(new WordPair(new string('　', item.IndentLevel) + item.Name, item.ID.ToString()));
            }
            // For each character position 0 to 254, works upward from the last row and turns '│'
            // at that position into a full-width space, stopping at the first row that lacks it
            // there; if only the last two rows have '│' at position 0, just those two change.
            for(int i =0;i<255;i++)
            {
                for(int index = result.Count - 1; index >= 0;index--)
                {
                    char[] chars = result[index].DisplayName.ToCharArray();
                    if(chars.Length > i && chars[i] == '│')
                    {
                        chars[i] = '　';
                        result[index] = new WordPair(new string(chars), result[index].PhyName);
                    }else
                    {
                        break;
                    }
                }
            }
            return result;
        }
    }
}
