/*
 * Radio-button editor for an int setting tied to an enum. The constructor rejects types that are
 * not enums or whose underlying type is not int, then adds one radio per enum name in a single
 * group. Reading returns the checked name parsed back to its int value, or null when none is
 * checked. Writing ignores null and checks the button whose text is the name Enum.GetName gives
 * for the value; it does not uncheck the others.
 */
namespace Quasalia.Web.Pages.OnlineConfiguration.Editors
{
    using System;
    using System.Web.UI.WebControls;
    using FendaVan.WebControls2;

    internal sealed class IntChooseEditor : VLayoutPanel, IItemEditor
    {
        private readonly Type _enumType;

        public IntChooseEditor(Type enumType)
        {
            if (!enumType.IsEnum) throw new ArgumentException("请确认ConfigurationItemAttribute中是否正确指定了枚举类型");
            if (Enum.GetUnderlyingType(enumType) != typeof(int)) throw new ArgumentException("请确认ConfigurationItemAttribute中指定的枚举类型是int型");

            _enumType = enumType;

            foreach (var name in Enum.GetNames(_enumType)) Add(new RadioButton { Text = name, GroupName = "IntChooseEditor" });
        }

        public bool HasValue
        {
            get
            {
                // The foreach casts each child to RadioButton, which holds because the constructor
                // adds only radio buttons.
                foreach (RadioButton rdo in Controls)
                {
                    if (rdo.Checked) return true;
                }
                return false;
            }
        }

        public object Value
        {
            get
            {
                foreach (RadioButton rdo in Controls)
                {
                    if (rdo.Checked) return (int)Enum.Parse(_enumType, rdo.Text);
                }
                return null;
            }
            set
            {
                if (value == null) return;

                foreach (RadioButton rdo in Controls)
                {
                    if (rdo.Text == Enum.GetName(_enumType, value)) rdo.Checked = true;
                }
            }
        }
    }
}
