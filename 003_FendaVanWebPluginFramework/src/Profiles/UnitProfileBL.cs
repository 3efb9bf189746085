/*
 * Saves and loads plugin-level profiles as binary blobs in UnitProfile rows keyed by plugin name.
 */
using System;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using Forks.Utils.Serialization;

namespace FendaVan.WebPluginFramework.Profiles
{
	///<summary> IUnitProfileBL的实现。 </summary>
	public class UnitProfileBL : BusinessClass, IUnitProfileBL
	{
		///<summary> 实现<see cref="IUnitProfileBL.Save(Plugin, UnitProfileBase)"/>方法。 </summary>
		public void Save( Plugin plugin, UnitProfileBase profile )
		{
			PCheck.IsNotNull( plugin.Profiles.Unit, "插件'{0}'没有定义UnitProfile", plugin.Name );
			// The type must match exactly, so a subclass of the declared profile type fails this
			// check.
			PCheck.Assert( plugin.Profiles.Unit.Type == profile.GetType(), "'{0}'不是插件'{1}'的UnitProfile", profile.GetType().Name, plugin.Name );
			// Insert-or-update keyed by Plugin, so saving again replaces the previous blob for
			// that plugin.
			Session.AddUpdateOrInsert(new UnitProfile
			{
				Plugin = plugin.Name,
				Profile = SerializeUtil.BinSerialize(profile)
			});
		}

		///<summary> 实现<see cref="IUnitProfileBL.Get(Plugin)"/>方法。 </summary>
		public UnitProfileBase Get( Plugin plugin )
		{
			DQueryDom dom = new DQueryDom( new JoinAlias( typeof( UnitProfile ) ) );
			dom.Columns.Add( DQSelectColumn.Field( "Profile" ) );
			dom.Where.Conditions.Add( DQCondition.EQ( DQExpression.Field( "Plugin" ), DQExpression.Value( plugin.Name ) ) );
			Byte[] bytes = (Byte[])Session.ExecuteScalar( dom );
			// A null result is passed back as null rather than replaced with a default profile.
			if( bytes == null ) 
				return null;
			return (UnitProfileBase)SerializeUtil.BinDeserialize(bytes);
		}
	}
}
