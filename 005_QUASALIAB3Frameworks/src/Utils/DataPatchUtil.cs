/*
 * Applies SQL Server schema and data patches to the tables mapped from domain object types,
 * written so that repeated runs do no harm. Most methods resolve the table name through
 * DmoInfo.MappedDBObject and check the system catalog for the table, column or constraint, running
 * the change only when that check passes. Names placed inside brackets go through EscapeName and
 * names inside quoted literals go through EscapeLiteral, while SQL types and value expressions are
 * inserted exactly as given. ChangeRoleGroup issues a DQUpdateDom over four role types instead of
 * raw SQL.
 */
namespace QUASALIA.B3Frameworks.Utils
{
	using System;
	using System.Linq;
	using System.Text;

	using BO;
	using Forks.EnterpriseServices.DomainObjects2;
	using Forks.EnterpriseServices.DomainObjects2.DQuery;
	using FendaVan.WebPluginFramework;
	using FendaVan.WebPluginFramework.Security;

	/// <summary>
	/// 数据补丁帮助类
	/// </summary>
	/// <remarks>
	/// 许多时,需要根据开发的需求对数据进行修改.在开发阶段数据没有重要价值,所以可以在生产服务器进行数据库结构补丁.
	/// 但等到系统上线后不可能再随意在生产服务器进行数据库补丁,需要生成SQL脚本对数据进行处理.
	/// 本类的方法按以下原则进行设计:
	/// 1 使用SQL脚本对象进行补丁，尽可能不要直接使用SQL字符串
	/// 2 所有操作尽可能地进行条件判断
	/// 这样同样一份代码可在开发服务器和生产服务器上执行
	/// </remarks>
	public static class DataPatchUtil
	{				
		/// <summary>
		/// 转义方括号中的SQL标识符
		/// </summary>
		private static string EscapeName(string name)
		{
			// Doubling ] keeps a name inside its [ ] delimiters; for example, a]b becomes a]]b. A
			// null name is returned as null.
			return name == null ? null : name.Replace("]", "]]");
		}

		/// <summary>
		/// 转义单引号中的SQL字符串常量
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			// Doubling ' keeps a value inside its quotes; for example, O'Neil becomes O''Neil.
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// 安全地修改不可为空的列
		/// </summary>
		/// <param name="dmoType"></param>
		/// <param name="dbColumnName"></param>
		/// <param name="sqlType"></param>		
		/// <param name="session"></param>
		public static void SafeSetNullable(Type dmoType,string dbColumnName,string sqlType, IDmoSession session)
		{
			DmoInfo dmoInfo = DmoInfo.Get(dmoType);

			string mappedDBObjectName = dmoInfo.MappedDBObject;


			IDmoFieldInfo fieldInfo = dmoInfo.Fields[dbColumnName];


			// The select sets @@ROWCOUNT to 1 only when the column exists and is currently NOT
			// NULL, so the alter runs only in that case. Each name is escaped for its position,
			// literal or bracketed, and sqlType is inserted exactly as given.
			string sql = @"
select c.column_id from sys.columns c join sys.objects o

on o.object_id = c.object_id

where o.name ='{TableLiteral}'
and c.name = '{ColumnLiteral}' and c.is_nullable=0

if @@ROWCOUNT =1 
begin

alter table [{Table}]
alter column [{Column}] {SqlType}  null

end"
.Replace("{TableLiteral}",EscapeLiteral(mappedDBObjectName))
.Replace("{ColumnLiteral}",EscapeLiteral(dbColumnName))
.Replace("{Table}",EscapeName(mappedDBObjectName))
.Replace("{Column}",EscapeName(dbColumnName))
.Replace("{SqlType}",sqlType);

			session.ExecuteSqlNonQuery(sql);
		}
		
		/// <summary>
		/// 安全地移除不需要的列
		/// </summary>
		public static void SafeRemoveColumn(Type dmoType, string dbColumName, IDmoSession session, string constraintName = "")
		{
			DmoInfo dmoInfo = DmoInfo.Get(dmoType);
			
			string mappedDBObjectName = dmoInfo.MappedDBObject;


			// The named constraint is dropped before the column because SQL Server will not drop a
			// column that a constraint depends on. The existence check matches the constraint name
			// in sys.objects without tying it to this table.
			if (!string.IsNullOrEmpty(constraintName))
			{
				string removeConstraintSql = @"if exists(select * from sys.objects where name='{0}')
alter table [{1}]
 drop CONSTRAINT  [{2}]";

				removeConstraintSql = string.Format(removeConstraintSql, EscapeLiteral(constraintName), EscapeName(mappedDBObjectName), EscapeName(constraintName));

				session.ExecuteSqlNonQuery(removeConstraintSql);
			}

			
			string removeColumnSql = @"if exists(select * from sys.objects a join 
sys.all_columns b on b.object_id=a.object_id
where a.name like '{0}'
and b.name='{1}')
begin
ALTER TABLE [{2}]
	DROP COLUMN [{3}]
end";
			// Slots 0 and 1 are literal-escaped for the existence check, which matches the table
			// name with LIKE and the column name with =. Slots 2 and 3 are bracket-escaped for the
			// ALTER.
			removeColumnSql = string.Format(removeColumnSql, EscapeLiteral(mappedDBObjectName), EscapeLiteral(dbColumName), EscapeName(mappedDBObjectName), EscapeName(dbColumName));

			session.ExecuteSqlNonQuery(removeColumnSql);
		}

		/// <summary>
		/// 删除唯一约束
		/// </summary>		
		/// <param name="dmoType"></param>
		/// <param name="uQName"></param>
		/// <param name="session"></param>
		public static void SafeRemoveConstraint(Type dmoType, string uQName, IDmoSession session)
		{
			// The check looks only for objects of type UQ, so a constraint of any other kind with
			// this name is not dropped.
			string removeConstraintSql = @"if exists(select * from sys.sysobjects a where a.xtype='UQ' and a.name='{2}')
begin
ALTER TABLE [{0}]
	DROP CONSTRAINT [{1}]
end";
			DmoInfo dmoInfo = DmoInfo.Get(dmoType);

			string mappedDBObjectName = dmoInfo.MappedDBObject;

			// Slot 0 is the table identifier, slot 1 the constraint identifier, and slot 2 the
			// constraint name as a literal.
			removeConstraintSql = string.Format(removeConstraintSql, EscapeName(mappedDBObjectName), EscapeName(uQName), EscapeLiteral(uQName));			

			session.ExecuteSqlNonQuery(removeConstraintSql);

		}

		/// <summary>
		/// 表存在测试
		/// </summary>		
		/// <param name="dmoType">表对应的DmoType</param>
		/// <param name="session">dmo会话</param>
		/// <returns>表不存在返回false，否则返回true</returns>
		public static bool ExistsTable(Type dmoType, IDmoSession session)
		{
			DmoInfo dmoInfo = DmoInfo.Get(dmoType);

			string tableName = dmoInfo.MappedDBObject;

			return ExistsTable(tableName, session);
		}

		/// <summary>
		/// 表存在测试
		/// </summary>		
		/// <param name="tableName">表名</param>
		/// <param name="session">dmo会话</param>
		/// <returns>表不存在返回false，否则返回true</returns>
		public static bool ExistsTable(string tableName, IDmoSession session)
		{
			// The name is first bracket-escaped and then literal-escaped because it sits inside
			// N'[...]'. A missing table makes object_id return SQL NULL, which is compared here as
			// DBNull.Value.
			string sql = string.Format("select object_id(N'[{0}]')", EscapeLiteral(EscapeName(tableName)));

			var objId = session.ExecuteSqlScalar(sql);

			return objId != DBNull.Value;
		}

		/// <summary>
		/// 安全地Drop Table,表存在时才Drop 
		/// </summary>
		public static void SafeDropTable(Type dmoType, IDmoSession session)
		{
			DmoInfo dmoInfo = DmoInfo.Get(dmoType);

			string tableName = dmoInfo.MappedDBObject;

			// The type U filter limits the drop to user tables, so another object with the same
			// name is left alone.
			string sql = @"IF  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[{0}]') AND type in (N'U'))
DROP TABLE [{1}]";

			session.ExecuteSqlNonQuery(string.Format(sql, EscapeLiteral(EscapeName(tableName)), EscapeName(tableName)));
		}
		
		/// <summary>
		/// 时间重命名到日期
		/// </summary>
		/// <param name="dmoType"></param>
		/// <param name="timeField"></param>
		/// <param name="dateField"></param>
		/// <param name="session"></param>
		/// <remarks>
		/// 对于mssql,时间精度太高了,抹掉多余的部分后会搜索更精确
		/// </remarks>

		public static void TimeRenameToDateField(Type dmoType, string timeField,string dateField, IDmoSession session)
		{
			DmoInfo dmoInfo = DmoInfo.Get(dmoType);

			string tableName = dmoInfo.MappedDBObject;

			var checkSql = @"select top 1 c.column_id from sys.columns c
join sys.objects o
on o.object_id = c.object_id

where o.type='U' and o.Name='{TableName}'
and c.Name='{TimeField}'
";

			checkSql = checkSql.Replace("{TableName}", EscapeLiteral(tableName)).Replace("{TimeField}",EscapeLiteral(timeField));

			// The method returns quietly when the time column is not found in a user table with
			// this name.
			if (session.ExecuteSqlScalar(checkSql) == null)
			{
				return;
			}

			// Style 112 renders only the year, month and day digits, so casting back to
			// smalldatetime lands each value at midnight. The update has no WHERE clause and
			// rewrites every row, so dateField must already exist.
			var sql = "update [{TableName}] set [{DateField}]=cast(convert(varchar,[{TimeField}],112) as smalldatetime)";

			sql = sql.Replace("{TableName}", EscapeName(tableName)).Replace("{TimeField}", EscapeName(timeField)).Replace("{DateField}", EscapeName(dateField));

			session.ExecuteSqlNonQuery(sql);
		}

		/// <summary>
		/// 修改角色Group
		/// </summary>
		/// <param name="pluginName"></param>
		/// <param name="oldGroupName"></param>
		/// <param name="newGroupName"></param>
		/// <param name="session"></param>
		public static void ChangeRoleGroup(string pluginName, string oldGroupName, string newGroupName, IDmoSession session)
		{
			// These are the four role tables that store a Plugin and RoleGroup pair.
			Type[] roleTypes = new[] {
				typeof(UserRole),
				typeof(GroupRole),
				typeof(DomainUserRole),
				typeof(DomainUserGroupRole),
			};

			foreach(var type in roleTypes)
			{
				var update = new DQUpdateDom(type);

				// Only rows of this plugin whose group equals oldGroupName are renamed; other rows
				// are not touched.
				update.Where.Conditions.Add(DQCondition.EQ("Plugin", pluginName));

				update.Where.Conditions.Add(DQCondition.EQ("RoleGroup",oldGroupName));

				update.Columns.Add(new DQUpdateColumn("RoleGroup",newGroupName));

				session.ExecuteNonQuery(update);
			}
		}

		private static bool ExistsColumn(string tableName, string columnName, IDmoSession session)
		{
			// The table and column names are passed as parameters, so no escaping is needed here.
			// A match on any object type with that name counts as found.
			string sql = @"select top 1 a.Name from sys.objects a join 
sys.all_columns b on b.object_id=a.object_id
where a.name = @tableName
and b.name=@columnName";

			var result =  session.ExecuteSqlScalar(sql, "@tableName;@columnName", new object[]{tableName,columnName});

			return result != null;
		}

		/// <summary>
		/// 安全地添加列,自动检查同名列的存在与否
		/// </summary>
		/// <param name="session">数据库会话</param>
		/// <param name="dmoType">DMO类型</param>		
		/// <param name="columnName"></param>
		/// <param name="columnType"></param>
		/// <param name="nullable"></param>
		/// <param name="defaultValueSqlExpression"></param>
		/// <param name="currentValueSqlExpression">如果不为空会使用该参数的值来更新现有值 </param>
		public static void SafeAddColumn(IDmoSession session, Type dmoType, string columnName, string columnType, bool nullable = true, string defaultValueSqlExpression = null,string currentValueSqlExpression = null)
		{
			// The method returns quietly when the table is missing or, further down, when the
			// column already exists, so repeated calls add the column at most once.
			if (!ExistsTable(dmoType, session))
			{
				return;
			}
			
			DmoInfo dmoInfo = DmoInfo.Get(dmoType);

			var tableName = dmoInfo.MappedDBObject;

			if(ExistsColumn(tableName, columnName, session))
			{
				return;
			}


			StringBuilder sql = new StringBuilder("alter table [{TableName}] add [{ColumnName}] {ColumnType} "
				.Replace("{TableName}",EscapeName(tableName))
				.Replace("{ColumnName}",EscapeName(columnName))
				.Replace("{ColumnType}",columnType));

			if (nullable)
			{
				sql.Append(" null");
			}
			else
			{
				sql.Append(" not null");

				// A NOT NULL column gets a named default so that existing rows receive a value.
				// For example, table Orders and column Qty produce DF_Orders_Qty.
				string constraintName = "DF_" + tableName + "_" + columnName;


				sql.Append(" CONSTRAINT ");
				sql.Append("[" + EscapeName(constraintName) + "]");
				sql.Append(" DEFAULT ");
				sql.Append(defaultValueSqlExpression);
			}

			session.ExecuteSqlNonQuery(sql.ToString());

			// This runs after the column is added and overwrites the value in every row with the
			// given expression.
			if(!string.IsNullOrEmpty(currentValueSqlExpression))
			{
				var updateSql = "update [{TableName}] set [{ColumnName}]={CurrentValue}"
					.Replace("{TableName}", EscapeName(tableName))
					.Replace("{ColumnName}", EscapeName(columnName))
					.Replace("{CurrentValue}",currentValueSqlExpression);

				session.ExecuteSqlNonQuery(updateSql);
			}
		}

		/// <summary>
		/// 安全地改变列的类型,(如果存在该列的话)
		/// </summary>
		/// <param name="session"></param>
		/// <param name="dmoType"></param>
		/// <param name="column"></param>
		/// <param name="columnType"></param>
		/// <param name="nullable"></param>
		public static void SafeChangeColumnType(IDmoSession session, Type dmoType,string column, string columnType, bool nullable)
		{
			// The method returns quietly when the table or the column is missing, so nothing is
			// created here.
			if (!ExistsTable(dmoType, session))
			{
				return;
			}

			DmoInfo dmoInfo = DmoInfo.Get(dmoType);

			var tableName = dmoInfo.MappedDBObject;

			if (!ExistsColumn(tableName, column, session))
			{
				return;
			}

			var sql = new StringBuilder("alter table [{TableName}] alter column [{ColumnName}] {ColumnType}"
				.Replace("{TableName}",EscapeName(tableName))
				.Replace("{ColumnName}",EscapeName(column))
				.Replace("{ColumnType}", columnType));


			// The nullability is always restated, because ALTER COLUMN otherwise falls back to the
			// server's default nullability.
			if (nullable)
			{
				sql.Append(" null");
			}
			else
			{
				sql.Append(" not null");
			}

			session.ExecuteSqlNonQuery(sql.ToString());
		}
	}
}
