/*
 * Builds and runs the lookup queries behind a choice box, turning a domain object type and the
 * user's typed input into rows of WordPair values. GetQueryDom assembles a DQueryDom from the
 * chosen columns, tree ordering, the code and text filters, the row limit and the Stopped flag,
 * then hands it to the FilterAction and BeforeQuery hooks. The static GetData runs that query in a
 * new session and maps each row to a WordPair according to the column count. The generic subclass
 * takes the type from T, and the domain subclass adds a Domain_ID filter and, optionally, an
 * organization limit. ClipboardUtil keeps one ViewState handle per user tag so that Copy and
 * Paste<T> can move an object between pages, and it runs registered source-to-target actions after
 * a paste.
 */
namespace QUASALIA.B3Frameworks.Utils
{
	using System;
	using System.Collections.Generic;

	using Forks.EnterpriseServices.DomainObjects2;
	using Forks.EnterpriseServices.DomainObjects2.DQuery;
	using Forks.EnterpriseServices.SqlDoms;
	using Forks.Utils;

	using FendaVan.WebControls2;
	using FendaVan.WebPluginFramework;
	using FendaVan.WebPluginFramework.Pages;

	public class ChoiceBoxQueryHelper
	{
		/// <summary>
		/// 构造函数
		/// </summary>		
		public ChoiceBoxQueryHelper(ChoiceBoxArgument argument, Type type)
		{
			// This constructor leaves OnlyAvailable at its initializer value of true.
			this.Argument = argument;
			this.DmoType = type;
		}

		/// <summary>
		/// 构造函数
		/// </summary>		
		public ChoiceBoxQueryHelper(ChoiceBoxArgument argument, Type type, bool onlyAvailable)
		{
			this.Argument = argument;
			this.DmoType = type;
			this.OnlyAvailable = onlyAvailable;
		}

		/// <summary>
		/// 添加的检索列
		/// </summary>
		/// <param name="field">列名称,必须处于DmoType定义的范围内</param>
		/// <returns>ChoiceBoxQueryHelper</returns>
		public ChoiceBoxQueryHelper AddSelectedField(string field)
		{						
			// Adding any field replaces the default ID/Name columns in GetQueryDom. The order of
			// the calls fixes the column order that GetData reads by position. The method returns
			// this so that calls can be chained.
			this.SelectedFields.Add(field);

			return this;
		}

		private static SelectRange DefaultSelectRange = SelectRange.Top(50);

		/// <summary>
		/// 表示是否只检索可用的记录
		/// </summary>
		public bool OnlyAvailable
		{
			// When true, GetQueryDom adds the condition Stopped = false, so the queried type needs
			// a Stopped field.
			get;
			set;
		} = true;

		/// <summary>
		/// 要查询出的列
		/// </summary>
		public List<string> SelectedFields
		{
			get
			{
				return this.mSelectedFields;
			}
		}

		/// <summary>
		/// 相应的列名,使用
		/// </summary>
		public List<string> SearchFields
		{
			get
			{
				// These extra fields are matched with Like against InputArgument and joined by OR
				// with Name, Spell and Code, each of which is used only if the type has it.
				return this.mSearchFields;
			}
		}

		/// <summary>
		/// 用于一些查询之前的修改。
		/// </summary>
		public Action<DQueryDom> BeforeQuery
		{
			get
			{
				// This runs last in GetQueryDom, after every built-in condition and after the
				// range, so it sees and can change the finished query.
				return this.mbeforeQuery;
			}

			set
			{
				this.mbeforeQuery = value;
			}
		}

		/// <summary>
		/// 主动计算 FilterAction
		/// </summary>
		public Action<DQConditionedDom> FilterAction
		{
			// This receives query.Where after the code filter and before the input-text filter is
			// added.
			get { return this.mFilterAction; }
			set { this.mFilterAction = value; }
		}

		/// <summary>
		/// 输入值对象
		/// </summary>
		public ChoiceBoxArgument Argument
		{
			get;
			private set;
		}

		/// <summary>
		/// 被查的BO类型
		/// </summary>
		public Type DmoType
		{
			get;
			protected set;
		}

		/// <summary>
		/// 最大检索出来的记录数
		/// </summary>
		/// <remarks>
		/// 如果为null,那么取全部结果,但不推荐这么做,特别是当用户当主动修改列表的内容时
		/// </remarks>
		public int? TopNum
		{
			// A null value leaves query.Range untouched.
			get;
			set;
		}

		/// <summary>
		/// 代码对应的列名
		/// </summary>
		public string CodeInputArguemntInt64Field
		{
			// This is used only when CodeArgument is non-empty. It is compared for equality with
			// long.Parse(CodeArgument), so non-numeric code input throws a FormatException.
			get;
			set;
		}


		/// <summary>
		/// GetQuery 			
		/// </summary>		
		/// <returns>IDataQuery</returns>
		protected virtual DQueryDom GetQueryDom()
		{						
			var typeInfo = DmoInfo.Get(this.DmoType);

			var query = new DQueryDom(new JoinAlias(this.DmoType));
			// With no selected fields, a base-info type gets Name then ID, and any other type gets
			// only ID. The order matters because GetData treats column 0 as the text and column 1
			// as the value.
			if (this.SelectedFields.Count == 0)
			{
				PCheck.Assert(typeInfo.Fields.Contains("ID"), "BO对象必须有ID字段");

				if (TypeUtil.IsBaseInfo(this.DmoType))
				{
					query.Columns.Add(DQSelectColumn.Field("Name"));
				}

				query.Columns.Add(DQSelectColumn.Field("ID"));
			}
			else
			{
				foreach (var each in this.SelectedFields)
				{																					
					query.Columns.Add(DQSelectColumn.Field(each));					
				}							
			}									

			// Depth is appended last. For a tree base-info type with default columns the query
			// becomes Name, ID, Depth, which is the three-column layout that GetData indents by
			// depth.
			if (TypeUtil.IsTreeBaseInfo(this.DmoType))
			{
				query.Columns.Add(DQSelectColumn.Field("Depth"));

				TreeUtil.AddTreeOrderByWithSort(this.DmoType, query);				
			}


			if (!string.IsNullOrEmpty(this.Argument.CodeArgument) && !string.IsNullOrEmpty(this.CodeInputArguemntInt64Field))
			{											
				query.Where.Conditions.Add(DQCondition.EQ(this.CodeInputArguemntInt64Field, long.Parse(this.Argument.CodeArgument)));
			}
			
			if (this.FilterAction != null)
			{
				this.FilterAction(query.Where);
			}
						
			if (!string.IsNullOrEmpty(this.Argument.InputArgument))
			{
				// A lone ID column means the input is treated as an object ID. Input that does not
				// parse as a long adds no condition at all.
				if (query.Columns.Count == 1 && query.Columns[0].Name == "ID")
				{
					//只有一列,那么说明客户端需要的只是对象ID
					long id;
					if (long.TryParse(this.Argument.InputArgument, out id))
						query.Where.Conditions.Add(DQCondition.EQ("ID", id));
				}
				else
				{
					// Each available text field is Like-matched against the input, and the matches
					// are joined by OR, so a row qualifies if any one field matches.
					var searchExprs = new List<IDQExpression>();

					if (typeInfo.Fields.Contains("Name"))
						searchExprs.Add(DQCondition.Like("Name", this.Argument.InputArgument));				

					if (typeInfo.Fields.Contains("Spell"))
						searchExprs.Add(DQCondition.Like("Spell", this.Argument.InputArgument));	

					if (typeInfo.Fields.Contains("Code"))
						searchExprs.Add(DQCondition.Like("Code", this.Argument.InputArgument));

					foreach (var each in this.SearchFields)
					{
						searchExprs.Add(DQCondition.Like(each, this.Argument.InputArgument));
					}


					query.Where.Conditions.Add(DQCondition.Or(searchExprs));
				}
			}									

			if(this.TopNum.HasValue)
			{
				query.Range = SelectRange.Top(this.TopNum.Value);
			}

			// This is added after FilterAction and the text filter, so every row must also satisfy
			// Stopped = false.
			if (this.OnlyAvailable)
				query.Where.Conditions.Add(DQCondition.EQ("Stopped", false));

			if(this.BeforeQuery != null)
			{
				this.BeforeQuery(query);
			}

			return query;
		}

		/// <summary>
		/// 得到检索数据
		/// </summary>		
		/// <returns>IEnumerable</returns>
		public IEnumerable<WordPair> GetData()
		{
			var q = this.GetQueryDom();

			return GetData(q);			
		}

		/// <summary>
		/// 得到检索数据
		/// </summary>		
		/// <returns>IEnumerable</returns>
		public static IEnumerable<WordPair> GetData(DQueryDom query)
		{
			// Because this is an iterator, the session and reader open only when enumeration
			// starts. They stay open until enumeration ends or the enumerator is disposed, and
			// Commit runs only after the last row is read.
			using (IDmoSessionWithTransaction session = Dmo.NewSession())
			using (IDQDataReader reader = session.ExecuteReader(query))
			{
				var columnCount = query.Columns.Count;

				while (reader.Read())
				{
					// A three-column row becomes a prefix built from the depth in column 2 plus
					// the text in column 0, with column 1 as the value. Queries with four or more
					// columns yield no pairs.
					if (columnCount == 3)	//树状菜单
					{
						yield return new WordPair(TreeUtil.GetTreePrefix(Convert.ToInt32(reader[2])) + reader[0], reader[1].ToString());
					}
					else if (columnCount == 2)
					{
						yield return new WordPair(reader[0].ToString(), reader[1].ToString());
					}
					else if (columnCount == 1)
					{
						yield return new WordPair(reader[0].ToString());
					}
				}
				session.Commit();
			}
		}

		private Action<DQueryDom> mbeforeQuery;

		private Action<DQConditionedDom> mFilterAction;
		private List<string> mSelectedFields = new List<string>(2);
		private List<string> mSearchFields = new List<string>(3);
	}

	/// <summary>
	/// 指定BO类型的ChoiceBoxQueryHelper
	/// </summary>
	/// <typeparam name="T">被查的BO类型</typeparam>
	public class ChoiceBoxQueryHelper<T> : ChoiceBoxQueryHelper
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="argument"></param>
		public ChoiceBoxQueryHelper(ChoiceBoxArgument argument) : base(argument, typeof(T))
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="argument"></param>
		/// <param name="onlyAvailable"></param>
		public ChoiceBoxQueryHelper(ChoiceBoxArgument argument, bool onlyAvailable) : base(argument, typeof(T), onlyAvailable)
		{
		}
	}



	/// <summary>
	/// 剪切板工具类
	/// </summary>
	/// <remarks>主要是为了解决超级管理员从A组织到B组织之间的剪切板问题,它们的VS机会不同</remarks>
	public static class ClipboardUtil
	{
		/// <summary>
		/// This maps a pair of (copy source type, paste target type) to an action that is already
		/// wrapped to take plain objects.
		/// </summary>
		private static System.Collections.Concurrent.ConcurrentDictionary<System.Tuple<Type, Type>, Action<object, object>> mPasteActions
			= new System.Collections.Concurrent.ConcurrentDictionary<System.Tuple<Type, Type>, Action<object, object>>();

		/// <summary>
		/// 注册一个Paste Action
		/// </summary>
		/// <typeparam name="TSource"></typeparam>
		/// <typeparam name="TTarget"></typeparam>
		/// <param name="action"></param>
		public static void RegisterPasteAction<TSource, TTarget>(Action<TSource, TTarget> action)
		{
			var key = new Tuple<Type, Type>(typeof(TSource), typeof(TTarget));
			Action<object, object> actionObj = (source, target) =>
			{
				action((TSource)source, (TTarget)target);
			};

			// Registering the same type pair again replaces the earlier action.
			mPasteActions.AddOrUpdate(key, actionObj, (arg1, arg2) => actionObj);
		}

		/// <summary>
		/// 它在Paste动作之后立即调用
		/// </summary>
		/// <typeparam name="TTarget"></typeparam>
		/// <param name="commonDmo"></param>
		/// <param name="target"></param>
		/// <remarks>一般不需要使用BL调用它,因为BL的Paste方法会调用它.</remarks>
		public static void AfterPaste<TTarget>(object commonDmo, TTarget target)
		{
			var dmoWithCopySource = commonDmo as IDmoCopyExtInfo;

			// Nothing happens unless commonDmo implements IDmoCopyExtInfo with both the source
			// type and the source set. The lookup uses the exact source type and the static
			// TTarget.
			if (dmoWithCopySource != null && dmoWithCopySource.CopySourceType != null && dmoWithCopySource.CopySource != null)
			{
				var key = new Tuple<Type, Type>(dmoWithCopySource.CopySourceType, typeof(TTarget));

				Action<object, object> action;

				if (mPasteActions.TryGetValue(key, out action))
				{
					action(dmoWithCopySource.CopySource, target);
				}
			}
		}

		/// <summary>
		/// 此接口包含了普通DMO和它的原始拷贝源的信息
		/// </summary>
		/// <remarks>在执行剪贴时,对于管理人员来说一般是针对不同的组织和领域,同一个DMO对应的具体类型信息不同,目标类型不能用DMO来指定.</remarks>
		public interface IDmoCopyExtInfo
		{
			/// <summary>
			/// 原始拷贝源类型
			/// </summary>
			Type CopySourceType { get; }


			/// <summary>
			/// 实际上拷贝的源对象
			/// </summary>
			object CopySource { get; }
		}


		/// <summary>
		/// 拷贝数据
		/// </summary>
		/// <param name="obj">如果是DMO,可实现<see cref="IDmoCopyExtInfo"/>来提供原始拷贝源的信息</param>
		/// <remarks>该拷贝的设计最初目的是为了不同的组织同时点击克隆而进行数据隔离</remarks> 
		public static void Copy(object obj)
		{
			// Each user tag has a single clipboard slot, so a later Copy by the same user replaces
			// the earlier entry.
			var userTag = BLContext.User.UserTag;

			var tag = ViewStateUtil.Current.SaveToPersistenceMedium(obj);

			UserTagDic[userTag] = tag;
		}

		/// <summary>
		/// This maps a user tag to the persistence tag returned by ViewStateUtil. It is static and
		/// therefore shared by every request in the process.
		/// </summary>
		private static System.Collections.Concurrent.ConcurrentDictionary<Guid, uint> UserTagDic
			= new System.Collections.Concurrent.ConcurrentDictionary<Guid, uint>();

		/// <summary>
		/// 粘贴数据
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		/// <remarks> 通过UserTag 来判断粘贴的人，因为VS是针对角色的，B组织的角色不能访问A组织的VS</remarks>
		public static T Paste<T>() where T : class
		{
			var userTag = BLContext.User.UserTag;

			uint tag;

			if (!UserTagDic.TryGetValue(userTag, out tag))
			{
				throw new Exception("您的剪贴板中没有任何内容");
			}

			var obj = ViewStateUtil.Current.LoadFromPersistenceMedium(tag, false);

			if (obj == null)
			{
				throw new Exception("您的剪贴板中的内容已失效");
			}

			var objT = obj as T;

			if (objT != null)
			{
				// The slot is cleared and the stored state removed only after a successful type
				// match, so one paste consumes the clipboard. A type mismatch throws and leaves
				// the content in place.
				if (UserTagDic.TryRemove(userTag, out tag))
				{
					ViewStateUtil.Current.Remove(tag);
				}

				return objT;
			}
			else
			{
				throw new Exception(string.Format(
					"期望从剪贴板中得到{0}类型,实际剪贴板中的内容是{1}",
					typeof(T).Name,
					obj.GetType().Name));
			}
		}
	}

	/// <summary>
	/// DomainChoiceboxQueryHelper
	/// </summary>
	public class DomainChoiceBoxQueryHelper<T> : ChoiceBoxQueryHelper<T> where T : BO.IWithinDomain
	{
		/// <summary>
		/// 是否要增加组织限制
		/// </summary>
		public bool AddOrganizationLimit
		{
			get;
			set;
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="argument"></param>		
		public DomainChoiceBoxQueryHelper(ChoiceBoxArgument argument) : base(argument)
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="argument"></param>
		/// <param name="onlyAvailable"></param>
		public DomainChoiceBoxQueryHelper(ChoiceBoxArgument argument, bool onlyAvailable) : base(argument, onlyAvailable)
		{
		}		

		/// <summary>
		/// GetQuery
		/// </summary>
		/// <returns></returns>
		protected override DQueryDom GetQueryDom()
		{
			// The base query, including its hooks, is built first, so BeforeQuery runs before the
			// conditions added below.
			DQueryDom dom = base.GetQueryDom();

			//不增加组织限制的时候以相当于超级管理员的身份获取，避免切换KeepCurrentDomain后造成问题
			if(this.AddOrganizationLimit)
			{
				OrganizationUtil.AddOrganizationLimit(dom, this.DmoType, null, false);
			}

			// The current Domain_ID filter is added whether or not AddOrganizationLimit is set.
			dom.Where.Conditions.Add(DQCondition.EQ("Domain_ID", DomainContext.Current.ID));

			return dom;
		}
	}

}
