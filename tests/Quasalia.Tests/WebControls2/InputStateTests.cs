/*
 * Round-trips the values of search inputs in a control tree through InputStateFormatter's byte
 * form. Inputs builds the same tree for both the saving and the restoring side, including a nested
 * HLayoutPanel and a Label that holds no value. The test therefore covers walking into containers
 * and passing over controls that have no input. Data altered from outside, and a control the
 * formatter does not handle, are both rejected.
 */
using System;
using System.Web.UI.WebControls;
using FendaVan.WebControls2;
using Forks.Utils;
using Xunit;

namespace Quasalia.Tests.WebControls2 {

    public class InputStateTests {

        private sealed class Inputs {
            public readonly Panel Panel = new Panel();
            public readonly TextBox Text = new TextBox();
            public readonly CheckBox Check = new CheckBox();
            public readonly DateInput Date = new DateInput();
            public readonly CheckBoxList Kinds = new CheckBoxList();
            public readonly RadioButtonList Grade = new RadioButtonList();

            public Inputs() {
                var inner = new HLayoutPanel();
                Panel.Controls.Add(Text);
                Panel.Controls.Add(new Label());
                Panel.Controls.Add(inner);
                inner.Add(Date);
                inner.Add(Kinds);
                Panel.Controls.Add(Check);
                Panel.Controls.Add(Grade);
                foreach (var v in new[] { "猪", "牛", "羊" }) {
                    Kinds.Items.Add(v);
                    Grade.Items.Add(v);
                }
            }
        }

        [Fact]
        public void SavedSearchInputsAreRestoredIntoTheSameForm() {
            var saved = new Inputs();
            saved.Text.Text = "白条";
            saved.Check.Checked = true;
            saved.Date.Value = new DateTime(2024, 3, 5);
            // Items 0 and 2 of Kinds and item 1 of Grade are chosen.
            saved.Kinds.Items[0].Selected = saved.Kinds.Items[2].Selected = true;
            saved.Grade.Items[1].Selected = true;
            var data = InputStateFormatter.Serialize(saved.Panel);

            var restored = new Inputs();
            // The target starts with other values the restore must overwrite: a date, item 1
            // ticked, and item 2 removed, so the saved list is longer than the target's.
            restored.Date.Text = "2000-1-1";
            restored.Kinds.Items[1].Selected = true;
            restored.Kinds.Items.RemoveAt(2);
            InputStateFormatter.Deserialize(restored.Panel, data);

            Assert.Equal("白条", restored.Text.Text);
            Assert.True(restored.Check.Checked);
            Assert.Equal(new DateTime(2024, 3, 5), restored.Date.Value);
            // Saved item 0 is ticked again and item 1's earlier tick is cleared. The saved third
            // item has no place in the shorter list.
            Assert.Equal(new[] { true, false }, new[] { restored.Kinds.Items[0].Selected, restored.Kinds.Items[1].Selected });
            Assert.Equal(1, restored.Grade.SelectedIndex);

            var empty = new Inputs();
            // Restoring the state of an untouched form leaves the date null.
            InputStateFormatter.Deserialize(empty.Panel, InputStateFormatter.Serialize(new Inputs().Panel));
            Assert.Null(empty.Date.Value);
        }

        [Fact]
        public void ForeignDataAndUnsupportedControlsAreRejected() {
            var data = InputStateFormatter.Serialize(new TextBox { Text = "x" });
            // Overwriting the third byte with 'S' makes Deserialize refuse the data with
            // ForksLibException. A Label on its own is refused when serializing.
            data[2] = (byte)'S';
            Assert.Throws<ForksLibException>(() => InputStateFormatter.Deserialize(new TextBox(), data));
            Assert.Throws<ParameterCheckException>(() => InputStateFormatter.Serialize(new Label()));
        }
    }
}
