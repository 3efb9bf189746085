/*
 * Emits a runtime type for a DboClass into the shared dynamic module "Wpf.Dbo". Gen defines a
 * public sealed type derived from the class's BaseType or, when null, the manager's, stamps
 * class-level attributes, then for each field GenProperty adds a private backing field, a getter
 * and setter over it, and the property's attributes. Field attribute objects are validated where
 * needed and converted through their Create methods. CreateType is called last, so all members and
 * attributes must be defined before it.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;

using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
using FendaVan.WebControls2;

namespace Quasalia.Dbo
{
	using TypeAttributes = System.Reflection.TypeAttributes;
	using MethodAttributes = System.Reflection.MethodAttributes;
	using FieldAttributes = System.Reflection.FieldAttributes;
	using PropertyAttributes = System.Reflection.PropertyAttributes;
	using Type=System.Type;
	using FendaVan.WebPluginFramework;

	internal static class DboGen
	{
		public static Type Gen(DboManager man, DboClass dboClass)
		{
			var module = DynamicAssemblyManager.GetOrCreate("Wpf.Dbo");
			// For namespace "Sales" and class "Order" the type is named "Dbo.Sales.Order" and,
			// below, mapped to table "Sales_Order".
			var result = module.DefineType(String.Format("Dbo.{0}.{1}", man.Namespace, dboClass.Name),
				TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.BeforeFieldInit, 
				dboClass.BaseType ?? man.BaseType);

			result.SetCustomAttribute(NoArgAttr(typeof(BOClassAttribute)));
			result.SetCustomAttribute(NoArgAttr(typeof(SerializableAttribute)));
			result.SetCustomAttribute(NoArgAttr(typeof(DFClassAttribute)));
			// The type ID is formed from the manager's TypeIDBase and the class's TypeIDOffset,
			// passed as ushort and byte.
			result.SetCustomAttribute(TwoArgAttr<DmoTypeIDAttribute, ushort, byte>(man.TypeIDBase, dboClass.TypeIDOffset));
			result.SetCustomAttribute(OneArgAttr<MapToTableAttribute, string>(man.Namespace + "_" + dboClass.Name));

			SetLogicName(result, dboClass);

			foreach (var field in dboClass.Fields)
				GenProperty(man, result, dboClass, field);
	
			return result.CreateType();
		}

		private static void SetLogicName(TypeBuilder result, DboClass dboClass)
		{
			if (dboClass.LogicName != null)
				result.SetCustomAttribute(OneArgAttr<LogicNameAttribute, string>(dboClass.LogicName));
		}

		private static void GenProperty(DboManager man, TypeBuilder result, DboClass cls, DboField field)
		{
			//产生属性
			var realType = field.RealType;
			var prop = result.DefineProperty(
				field.Name, PropertyAttributes.None, realType, Array<Type>.Empty);

			SetControlType(prop, field.ControlType);

			prop.SetCustomAttribute(OneArgAttr<LogicNameAttribute, string>(field.Prompt));

			//产生字段，使用字段存取器
			var @var = result.DefineField("m" + field.Name, realType, FieldAttributes.Private);
			prop.SetSetMethod(GenSetter(result, field, @var));
			prop.SetGetMethod(GenGetter(result, field, @var));

			if (field.DataKind != null)
				prop.SetCustomAttribute(OneArgAttr<DFDataKindAttribute, string>(field.DataKind));
			if (field.Attributes != null)
				foreach (var attribute in field.Attributes)
				{
					// Lookup type IDs are checked before their attribute is emitted, so an
					// out-of-range ID stops generation with a WpfException.
					attribute.IfType<DFLookupTypeID>(x => x.Valid(man, cls, field));
					prop.SetCustomAttribute(attribute.Create());
				}
		}

		private static void SetControlType(PropertyBuilder prop, DFEditControl controlType)
		{
			// Auto adds nothing; any other value is stored as a boxed enum under the
			// WebControlType key of DFExtPropertyAttribute.
			if (controlType == DFEditControl.Auto)
				return;

			prop.SetCustomAttribute(TwoArgAttr<DFExtPropertyAttribute, string, object>("WebControlType", controlType));
		}

		private static MethodBuilder GenGetter(TypeBuilder result, DboField field, FieldBuilder var)
		{
			var getter = result.DefineMethod("g_" + field.Name,
				MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.SpecialName, 
				field.RealType, Array<Type>.Empty);
			var il = getter.GetILGenerator();
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldfld, @var);
			il.Emit(OpCodes.Ret);
			return getter;
		}

		private static MethodBuilder GenSetter(TypeBuilder result, DboField field, FieldBuilder var)
		{
			var setter = result.DefineMethod("s_" + field.Name,
				MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.SpecialName, typeof(void),
				new[] { field.RealType });
			var il = setter.GetILGenerator();
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldarg_1);
			il.Emit(OpCodes.Stfld, @var);
			il.Emit(OpCodes.Ret);
			return setter;
		}

		private static CustomAttributeBuilder NoArgAttr(Type attrType)
		{
			return new CustomAttributeBuilder(ReflectionUtil.EGetConstructor(attrType), Array<object>.Empty);
		}

		public static CustomAttributeBuilder OneArgAttr<TAttr, TArg>(TArg arg)
		{
			// The constructor is located with TArg, the static type of the argument, not the
			// runtime type of the value.
			var ctor = ReflectionUtil.EGetConstructor<TArg>(typeof(TAttr));
			return new CustomAttributeBuilder(ctor, new object[] { arg });
		}

		private static CustomAttributeBuilder TwoArgAttr<TAttr, U, V>(U v1, V v2)
		{
			var ctor = ReflectionUtil.EGetConstructor<U, V>(typeof(TAttr));
			return new CustomAttributeBuilder(ctor, new object[] { v1, v2 });
		}		
	}
}
