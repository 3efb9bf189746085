/*
 * Keeps tree-shaped base info consistent. Inserts and updates treat a negative ParentID as root
 * and attach the loaded parent. Updates reject a move under the node itself or under one of its
 * descendants. Starting needs an active parent, and stopping also stops every descendant.
 */
using System;
using System.Collections.Generic;
using QUASALIA.B3Frameworks.Utils;
using Forks.EnterpriseServices;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System.Collections; 


namespace QUASALIA.B3Frameworks.BL
{
	/// <summary>
	/// 树形类基础信息BL
	/// </summary>
	public abstract class TreeBaseInfoBL< T > : BaseInfoBL< T >
        where T : TreeBaseInfo, new()
	{


		private T LoadParent( T dmo )
		{
			if( dmo.ParentID == 0 )
			{
				// ParentID 0 means root, so there is no parent to load.
				return null;
			}

			T parent = this.Load( dmo.ParentID );

			if( parent == null )
				throw new ApplicationException( "父节点不存在，已经被其他用户删除？" );

			return parent;
		}


		protected override void doInsert(T dmo)
		{
            bool isNotBack = dmo.ParentID >= 0;

			// 根分类不用填充父分类
			if (!isNotBack)
			{
				dmo.ParentID = 0;
			}
            

            // The parent is set after the base insert and then saved with a second Update.
            base.doInsert(dmo); //基类调用
            dmo.SetParent(LoadParent(dmo)); //填充父类


            //保存父类设置后的节点
            Session.Update(dmo);
			
			
		}

		private IList<T> LoadChildTree(T obj)
		{
			// Descendants are rows whose PlaceField column equals this node's ID and whose Depth
			// is greater than its own.
			DmoQuery dq = new DmoQuery(typeof(T));
            ((DQGroupCondition)dq.Where).Conditions.Add(DQCondition.EQ(obj.PlaceField, obj.ID));
            ((DQGroupCondition)dq.Where).Conditions.Add(DQCondition.GreaterThan("Depth", obj.Depth));
			
			TreeUtil.AddTreeOrderBy(dq.OrderBy);

			List<T> list = new List<T>();
			this.Session.Fill(list, dq);

			return list;
		}

		protected override void doUpdate(T dmo)
		{
			bool isNotBack = dmo.ParentID >= 0;

			// 根分类不用填充父分类
			if (!isNotBack)
			{
				dmo.ParentID = 0;
			}

			if (dmo.ParentID == dmo.ID)
			{
				throw new ApplicationException("分类的父分类不能是自身");
			}
			
			//父分类修改――检查是否是自己的子孙节点

			T stored = this.Load(dmo.ID);

			if (stored == null)
			{
				throw new ApplicationException("当前分类不存在。被其他操作员删除？");
			}

			// The subtree is checked only when the parent changes; for example, moving node 5
			// under its child 8 throws, because 8 is among 5's descendants.
			if (stored.ParentID != dmo.ParentID)
			{
				IList<T> childs = LoadChildTree(dmo);

                foreach (T c in childs)
				{
					if (dmo.ParentID == c.ID)
					{
						throw new ApplicationException("分类的父分类不能是自身的子分类");
					}
				}
			}

			dmo.SetParent(LoadParent(dmo));
			base.doUpdate(dmo);
		}

		protected override void doStart(T dmo)
		{
			T parent = this.LoadParent(dmo);

			if (parent != null && parent.Stopped)
				throw new ApplicationException("父节点尚未启用");

			base.doStart(dmo);
		}

		protected override void doStop(T dmo)
		{
			IList<T> childs = LoadChildTree(dmo);

			foreach (var child in childs)
			{
				// Children are queued on the session with AddUpdate rather than saved one by one.
				child.Stopped = true;
				Session.AddUpdate(child);
			}

			base.doStop(dmo);
		}
	}
}
