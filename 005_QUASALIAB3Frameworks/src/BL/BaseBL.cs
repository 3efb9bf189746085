/*
 * Generic base for business logic over one dmo type T. Insert, Update and Delete each run
 * registered hook objects and overridable steps in a fixed order around the session call, and also
 * handle the dmo's ExtObjs. Hooks are looked up by the runtime BL type through TypeIOCCenter and
 * receive this object as the IDmoContext. The save hooks run inside beforeInsert and beforeUpdate,
 * so both paths share the beforeSave validation. Load reads the main row and then attaches
 * whichever extension rows exist for the same ID.
 */
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebControls2;

namespace QUASALIA.B3Frameworks.BL
{
	/// <summary>
    /// BaseBL 使用C#的泛型类
 	/// 泛型是指参数的类型可以定义，简单的说，就是实现了参数的类型化过程
	/// </summary>
	public abstract class BaseBL<T>:BusinessClass,IBaseBL<T> where T : BO.Base
	{
		protected static readonly IDFInfo mDFInfo=DFInfo.Get(typeof (T));
		/// <summary>
		/// Computed once per closed type. It is null when T has no DmoTypeID attribute, and
		/// EntityBL then skips its internal log.
		/// </summary>
		protected static readonly short? mDmoTypeID=getDmoTypeID();

		private static short? getDmoTypeID()
		{
			short id;
			if (DmoTypeIDAttribute.TryGetID(typeof (T), out id))
			{
				return id;
			}
			return null;
		}

		/// <summary>
		/// Hook interfaces. Implementations registered with TypeIOCCenter for a BL type are invoked
		/// in list order by Insert, Update and Delete.
		/// </summary>
		public class BaseBLIOCs
		{
			public interface AfterDelete
			{
				void Invoke(IDmoContext context,T dmo);
			}
			public interface AfterInsert
			{
				void Invoke(IDmoContext context,T dmo);
			}
			public interface AfterSave
			{
				void Invoke(IDmoContext context,T dmo);
			}
			public interface AfterUpdate
			{
				void Invoke(IDmoContext context,T dmo);
			}
			public interface BeforeDelete
			{
				void Invoke(IDmoContext context,T dmo);
			}
			public interface BeforeInsert
			{
				void Invoke(IDmoContext context,T dmo);
			}
			public interface BeforeSave
			{
				void Invoke(IDmoContext context,T dmo);
			}
			public interface BeforeUpdate
			{
				void Invoke(IDmoContext context,T dmo);
			}
		}

		protected virtual void beforeSave(T dmo)
		{
		}

		#region Insert 新建

		public void Insert(T dmo)
		{
			//省略了参数检查

			foreach (BaseBLIOCs.BeforeInsert invoker in TypeIOCCenter.GetIOCList<BaseBLIOCs.BeforeInsert>(GetType()))
			{
				invoker.Invoke(this, dmo);
			}
			// beforeInsert runs the BeforeSave hooks, then beforeSave, then the AfterSave hooks,
			// all before doInsert writes the row.
			beforeInsert(dmo);
			doInsert(dmo);
			afterInsert(dmo);
			foreach (BaseBLIOCs.AfterInsert invoker in TypeIOCCenter.GetIOCList<BaseBLIOCs.AfterInsert>(GetType()))
			{
				invoker.Invoke(this, dmo);
			}
		}

		protected virtual void afterInsert(T dmo)
		{

		}

		protected virtual void beforeInsert(T dmo)
		{
			foreach (BaseBLIOCs.BeforeSave invoker in TypeIOCCenter.GetIOCList<BaseBLIOCs.BeforeSave>(GetType()))
			{
				invoker.Invoke(this, dmo);
			}
			beforeSave(dmo);
			foreach (BaseBLIOCs.AfterSave invoker in TypeIOCCenter.GetIOCList<BaseBLIOCs.AfterSave>(GetType()))
			{
				invoker.Invoke(this, dmo);
			}
		}

		protected virtual void doInsert(T dmo)
		{
			Session.Insert(dmo);
		    Session.Go();
		    // Ext objects copy dmo.ID only after Go has run the queued insert, and are then queued
		    // with AddNew.
		    foreach (var eo in dmo.ExtObjs.Values)
		    {
		        eo.ID = dmo.ID;
		        Session.AddNew(eo);
		    }
		}
		#endregion Insert

		#region Update 保存

		public void Update(T dmo)
		{
			//省略了参数检查

			foreach (BaseBLIOCs.BeforeUpdate invoker in TypeIOCCenter.GetIOCList<BaseBLIOCs.BeforeUpdate>(GetType()))
			{
				invoker.Invoke(this, dmo);
			}
			beforeUpdate(dmo);
			doUpdate(dmo);

			// Ext objects take the main ID and go through AddUpdateOrInsert, so one attached since
			// the last save is inserted rather than updated.
			foreach (var extObj in dmo.ExtObjs.Values)
			{
				extObj.ID = dmo.ID;
				Session.AddUpdateOrInsert(extObj);
			}

			afterUpdate(dmo);
			foreach (BaseBLIOCs.AfterUpdate invoker in TypeIOCCenter.GetIOCList<BaseBLIOCs.AfterUpdate>(GetType()))
			{
				invoker.Invoke(this, dmo);
			}
		}


		protected virtual void afterUpdate(T dmo)
		{

		}

		protected virtual void beforeUpdate(T dmo)
		{
			foreach (BaseBLIOCs.BeforeSave invoker in TypeIOCCenter.GetIOCList<BaseBLIOCs.BeforeSave>(GetType()))
			{
				invoker.Invoke(this, dmo);
			}
			beforeSave(dmo);
			foreach (BaseBLIOCs.AfterSave invoker in TypeIOCCenter.GetIOCList<BaseBLIOCs.AfterSave>(GetType()))
			{
				invoker.Invoke(this, dmo);
			}
		}

		protected virtual void doUpdate(T dmo)
		{
            Session.Update(dmo);
		}
		#endregion Update

		#region Delete 删除

		public void Delete(T dmo)
		{
			foreach (BaseBLIOCs.BeforeDelete invoker in TypeIOCCenter.GetIOCList<BaseBLIOCs.BeforeDelete>(GetType()))
			{
				invoker.Invoke(this, dmo);
			}
			beforeDelete(dmo);
			doDelete(dmo);
			afterDelete(dmo);

			foreach (var extObj in dmo.ExtObjs.Values)
			{
				Session.AddDelete(extObj);
			}

			foreach (BaseBLIOCs.AfterDelete invoker in TypeIOCCenter.GetIOCList<BaseBLIOCs.AfterDelete>(GetType()))
			{
				invoker.Invoke(this, dmo);
			}
		}



		protected virtual void afterDelete(T dmo)
		{

		}

		protected virtual void beforeDelete(T dmo)
		{

		}

		protected virtual void doDelete(T dmo)
		{
			Session.Delete(dmo);
			foreach (var extObj in dmo.ExtObjs.Values)
			{
				Session.Delete(extObj);
			}
		}

		#endregion Delete

		#region Load 加载对象

		public virtual T Load(long id)
		{
			var dmo=(T)Session.Load(new DmoIdentity(typeof(T),id));
			FillExtDmos(dmo);
			return dmo;
		}
		//查找ExtDmo
		private void FillExtDmos(T result)
		{
			// Runs one query per extension type registered for T, matched on the same ID. A type
			// with no row leaves ExtObjs without that key.
			foreach (var type in ExtDmoCenter.GetExtTypes(typeof(T)))
			{
				var query = new DmoQuery(type);
				query.Where.Conditions.Add(DQCondition.EQ("ID", result.ID));
				var value = (ExtDmo)Session.ExecuteScalar(query);
				if (value != null)
				{
					result.ExtObjs.Add(type, (IExtDmo)value);
				}
			}
		}
		#endregion Load

		#region Delete DFDataRow 删除

		/// <summary>
		/// 删除调用此方法
		/// </summary>
		/// <param name="row">删除传入的表信息字段及ID的表格信息</param>
		public virtual void Delete(DFDataRow row)
		{
			// Deletes by identity only, with no hooks, no before or after steps and no ext
			// objects. The unboxing cast needs row["ID"] to hold a boxed long; any other numeric
			// type throws InvalidCastException.
			Session.Delete(new DmoIdentity(typeof(T), ((long)row["ID"])));
		}


		#endregion Delete DFDataRow

	}
}
