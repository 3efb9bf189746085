/*
 * Emits a DFFormatStringDisplayFormatterAttribute on a generated property, passing Format as the
 * sole constructor argument when Create is called like any other IDboAttribute.
 */
namespace Quasalia.Dbo
{
	using Forks.Utils;
	using Forks.EnterpriseServices.DataForm;
	using System.Reflection.Emit;

	public class DFFormatStringDisplayFormatter : IDboAttribute
	{
		string mFormat;
		public string Format
		{
			get { return mFormat; }
			set { mFormat = value; }
		}

		public CustomAttributeBuilder Create()
		{
			var ctor = ReflectionUtil.EGetConstructor<string>(typeof(DFFormatStringDisplayFormatterAttribute));
			return new CustomAttributeBuilder(ctor, (object[])new[] {this.Format});
		}
	}
}
