/*
 * Fakes a database connection for the grid, export and form tests: every query returns a copy of
 * one fixed table and every command reports failure. People builds that three-row table, and
 * ShowGrid puts a grid filled from it on a shown form.
 */
using System.Data;
using System.Windows.Forms;
using LANRIVEX.Components;
using LANRIVEX.Database;

namespace Tests.Lanrivex
{
    /// <summary>A connection whose every query returns a copy of one table.</summary>
    class TableConnection : DBConnection
    {
        private readonly DataTable table;
        public TableConnection(DataTable table) { this.table = table; }
        /// <summary>
        /// Copy gives each caller its own table, so changes a grid makes to its data never reach
        /// later queries.
        /// </summary>
        public override DataTable GetRecordSet(string sQuery) { return table.Copy(); }
        public override bool ExecuteQuery(string sQuery) { return false; }

        public static DataTable People()
        {
            var t = new DataTable();
            t.Columns.Add("ID", typeof(long));
            t.Columns.Add("Name", typeof(string));
            t.Columns.Add("Amount", typeof(decimal));
            // The first name contains double quotes so that the exports' quote handling shows in
            // their output.
            t.Rows.Add(1L, "Ann \"A\"", 1.5m);
            t.Rows.Add(2L, "Bob", 2.25m);
            t.Rows.Add(3L, "Cees", 3m);
            return t;
        }

        /// <summary>A LANRIVEXGrid on a shown form, filled from People() with the ID column hidden.</summary>
        public static LANRIVEXGrid ShowGrid(out Form form)
        {
            // The caller owns the form and disposes it; disposing the form also disposes the grid
            // it contains.
            form = new Form();
            var grid = new LANRIVEXGrid { Dock = DockStyle.Fill };
            form.Controls.Add(grid);
            form.Show();
            // The widths go with ID, Name and Amount in that order, and ID, given 0, is the column
            // the tests then find hidden.
            grid.SetDataSource("SELECT ID, Name, Amount FROM people", null, new TableConnection(People()), new[] { 0, 100, 80 }, false);
            return grid;
        }
    }
}
