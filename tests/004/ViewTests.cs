/*
 * Shows a vwViewBase on a real form and fills its main grid from a three-row people table. It then
 * checks the row count the view reports, the hidden ID column, the toolbar images and layout, and
 * the ID passed out on a double click.
 */
using System.Reflection;
using System.Windows.Forms;
using LANRIVEX.View;
using Tests.Lanrivex;
using Xunit;

namespace Tests.LanrivexView
{
    public class ViewTests
    {
        [Fact]
        public void ViewReportsRowCountOfItsMainGridAndDoubleClickedID()
        {
            using (var form = new Form())
            {
                var view = new vwViewBase { Dock = DockStyle.Fill };
                form.Controls.Add(view);
                form.Show();
                int reported = -1;
                view.TotalRowCountChanged += (s, e) => reported = e.RowCount;
                long clicked = 0;
                view.mainGrid.LANRIVEXDoubleClicked += id => clicked = id;

                // The width list gives the ID column a width of 0, and the test then expects ID to
                // be hidden.
                view.mainGrid.SetDataSource("SELECT ID, Name, Amount FROM people", null, new TableConnection(TableConnection.People()), new[] { 0, 100, 80 }, false, 1);
                Assert.Equal(3, reported);
                Assert.False(view.mainGrid.Columns["ID"].Visible);
                Assert.Equal(3, view.imgToolbars.Images.Count);
                Assert.True(view.toolbar.Top < view.gpFilter.Top);

                // OnCellDoubleClick is protected on DataGridView, so it is called through
                // reflection. Cell (1, 1) lies in the second row, whose ID the test expects to be
                // 2.
                typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(view.mainGrid, new object[] { new DataGridViewCellEventArgs(1, 1) });
                Assert.Equal(2, clicked);
            }
        }
    }
}
