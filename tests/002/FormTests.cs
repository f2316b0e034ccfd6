/*
 * Drives framework forms and controls without user input by calling their protected key and focus
 * handlers through small subclasses. The tests cover the base edit form's change tracking and its
 * Ctrl+S save, asking to save on close, the grid field selector, and the numeric text box's limits
 * and formatting.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LANRIVEX.Components;
using Xunit;

namespace Tests.Lanrivex
{
    public class FormTests
    {
        /// <summary>
        /// EditForm registers its button as AcceptButtonForSave; the tests show that the base form
        /// keeps this button disabled until a child control changes, and clicks it on Ctrl+S.
        /// </summary>
        class EditForm : frmLanrivexBaseForm
        {
            public readonly TextBox Name = new TextBox();
            public readonly Button Save = new Button { Text = "Opslaan" };
            public int Saved;

            public EditForm()
            {
                Controls.Add(Name);
                Controls.Add(Save);
                Save.Top = 30;
                Save.Click += delegate { Saved++; };
                AcceptButtonForSave = Save;
            }

            /// <summary>
            /// Press calls OnKeyUp directly, so the shortcut is handled by the form's own key-up
            /// code without focus or a message loop.
            /// </summary>
            public void Press(Keys keys) { OnKeyUp(new KeyEventArgs(keys)); }
        }

        [Fact]
        public void ChangeEnablesSaveAndCtrlSClicksIt()
        {
            using (var form = new EditForm())
            {
                form.Show();
                // Before any edit the save button is disabled, and Ctrl+S does nothing, so the
                // shortcut follows the button's state.
                Assert.False(form.Save.Enabled);
                Assert.False(form.SomethingChanged);
                form.Press(Keys.Control | Keys.S);
                Assert.Equal(0, form.Saved);

                form.Name.Text = "Ann";
                Assert.True(form.SomethingChanged);
                Assert.True(form.Save.Enabled);
                form.Press(Keys.Control | Keys.S);
                Assert.Equal(1, form.Saved);
                // Clearing the flag before disposal keeps the close from asking to save, which
                // would otherwise show a message box.
                form.SomethingChanged = false;
            }
        }

        [Fact]
        public void ASaveThatKeepsTheFormOpenLeavesTheChangesToAskForAgain()
        {
            // Dialogs, from the licensing tests, answers every message box with Yes and records
            // its text.
            using (var dialogs = new Tests.Licensing.Dialogs { Answer = DialogResult.Yes })
            using (var form = new EditForm())
            {
                form.Show();
                form.Name.Text = "Ann";
                // Closing with unsaved changes asks to save and Yes clicks Save. This click
                // handler only counts, so SomethingChanged stays set, and the second close asks
                // and saves again: two saves and two messages.
                form.Close();
                Assert.Equal(1, form.Saved);
                Assert.True(form.SomethingChanged);
                form.Close();
                Assert.Equal(2, form.Saved);
                Assert.Equal(2, dialogs.Messages.Count);
                form.SomethingChanged = false;
            }
        }

        [Fact]
        public void FieldSelectorShowsAndHidesTheTickedColumns()
        {
            Form form;
            var grid = TableConnection.ShowGrid(out form);
            using (form)
            using (var selector = new frmGridFieldSelector(grid, "test"))
            {
                // The selector lists every grid column, the hidden ID included, and each box's
                // tick matches the column's Visible state; ticking or unticking changes Visible at
                // once.
                var fields = (CheckedListBox)selector.Controls.Find("clbFields", true)[0];
                Assert.Equal(new object[] { "ID", "Name", "Amount" }, fields.Items.Cast<object>());
                Assert.False(fields.GetItemChecked(0));
                fields.SetItemChecked(1, false);
                fields.SetItemChecked(0, true);
                Assert.False(grid.Columns[1].Visible);
                Assert.True(grid.Columns[0].Visible);
            }
        }

        class NumberBox : LANRIVEXNumericTextBox
        {
            /// <summary>
            /// Imitates one keystroke: OnKeyPress decides, only an unhandled key is inserted at the
            /// caret, and the caret then moves to the end. The result tells whether the key was
            /// accepted.
            /// </summary>
            public bool Type(char c)
            {
                var e = new KeyPressEventArgs(c);
                OnKeyPress(e);
                if (!e.Handled) { Text = Text.Insert(SelectionStart, c.ToString()); SelectionStart = Text.Length; }
                return !e.Handled;
            }

            public void LeaveBox() { OnLeave(System.EventArgs.Empty); }
        }

        [Fact]
        public void NumericBoxKeepsLimitsAndDecimals()
        {
            // Under the invariant culture the decimal separator is a dot, which the expected texts
            // below rely on.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            using (var box = new NumberBox { DecMaxValue = 100, DecimalPlaces = 2 })
            {
                Assert.True(box.Type('1'));
                Assert.True(box.Type('0'));
                // With 10 typed, a 5 would make 105, over DecMaxValue 100, so it is refused.
                Assert.False(box.Type('5'));
                // The comma is accepted and ends up as the culture's dot.
                Assert.True(box.Type(','));
                Assert.Equal("10.", box.Text);
                Assert.True(box.Type('2'));
                Assert.True(box.Type('5'));
                // Two decimals are already typed, so a third digit is refused, and so is a letter.
                Assert.False(box.Type('7'));
                Assert.False(box.Type('x'));

                // On leave the text is padded to DecimalPlaces, and a leading separator gets a
                // zero: 7 becomes 7.00 and .5 becomes 0.50.
                box.Text = "7";
                box.LeaveBox();
                Assert.Equal("7.00", box.Text);
                box.Text = ".5";
                box.LeaveBox();
                Assert.Equal("0.50", box.Text);

                // A read-only box refuses every key, digits included.
                box.ReadOnly = true;
                Assert.False(box.Type('1'));
                Assert.False(box.Type('x'));
            }
        }
    }
}
