/*
 * Drives FrmRow end to end through Draw and checks the tables it leaves in model space. A results
 * block is a kkkk marker, a row count that includes the header row, a column count, a title, and
 * then the cells row by row. The count typed in the dialog is how many tables stand side by side
 * before a new row starts. A timer closes each message box and keeps its text in message, while
 * console and formOpen keep the output and whether the dialog stayed open. Draw works through
 * process-wide state: the Console streams, the active document and the files beside the plug-in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using ReportCAD;
using Xunit;
using Acad = Autodesk.AutoCAD.ApplicationServices.Application;

namespace ReportCAD.Tests
{
    /// <summary>
    /// Each test opens a new stand-in drawing, writes wjm.dat and a results file beside the plug-in,
    /// starts FRMROW, types the count, presses 确定, answers the point prompt with 0,0 and reads the
    /// tables back from model space.
    /// </summary>
    public class FrmRowTests
    {
        /// <summary>
        /// Text of the last message box the timer closed during a Draw, or null when none appeared.
        /// </summary>
        private string message;
        /// <summary>
        /// Everything written to Console during the Draw, including the commands the document
        /// echoes.
        /// </summary>
        private string console;
        /// <summary>
        /// Whether the dialog was still open after 确定 was pressed, as it is when drawing fails.
        /// </summary>
        private bool formOpen;

        /// <summary>
        /// count is typed into the dialog as it is, fireLayer decides whether the drawing gets the
        /// 消防 layer, and results become the lines of the results file; the tables come back in the
        /// order they reached model space.
        /// </summary>
        private List<Table> Draw(string count, bool fireLayer, params string[] results)
        {
            Database db = Acad.DocumentManager.Add("acad.dwt").Database;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                if (fireLayer)
                {
                    LayerTableRecord ltr = new LayerTableRecord();
                    ltr.Name = "消防";
                    ((LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForWrite)).Add(ltr);
                }
                trans.Commit();
            }
            string dir = Path.GetDirectoryName(typeof(FrmRow).Assembly.Location);
            File.WriteAllLines(Path.Combine(dir, "results.txt"), results);
            File.WriteAllLines(Path.Combine(dir, "wjm.dat"), new[] { Path.Combine(dir, "results.txt"), "report.txt" });
            // GetPoint reads its answer from standard input, so 0,0 puts the first table at the
            // origin.
            Console.SetIn(new StringReader("0,0\n"));
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            this.message = null;
            // Message boxes are modal and would block PerformClick, so the timer ticks inside
            // their own message loop. It finds them by the type name MessageBoxForm and a private
            // msgbox_text field; on a WinForms without these, message stays null. The list is
            // copied first because closing a box changes OpenForms.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    this.message = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                    box.Close();
                }
            };
            timer.Start();
            new Commands().ShowFrmRow();
            FrmRow form = Application.OpenForms.OfType<FrmRow>().Last();
            form.Controls["textBox1"].Text = count;
            ((Button)form.Controls["button1"]).PerformClick();
            // This takes the quit that Application.Exit posts, so it cannot end the next message box.
            Application.DoEvents();
            // The timer is stopped only after the click, so boxes shown during the click are still
            // closed.
            timer.Dispose();
            this.formOpen = Application.OpenForms.Cast<Form>().Contains(form);
            form.Dispose();
            this.console = output.ToString();
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord modelSpace = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                // ToList reads the tables while the transaction is still open.
                return modelSpace.Select(id => (Table)trans.GetObject(id, OpenMode.ForRead)).ToList();
            }
        }

        private static string[] Row(Table table, int row)
        {
            return Enumerable.Range(0, table.NumColumns).Select(j => table.Cells[row, j].TextString).ToArray();
        }

        [Fact]
        public void DrawsEveryTableOfTheResultsFileOnTheFireLayerNTablesARow()
        {
            List<Table> tables = this.Draw("2", true,
                "kkkk", "2", "2", "计算参数", "项目", "数值", "计算文件", "45",
                "kkkk", "3", "2", "管段数据表", "管段", "管材", "1", "钢管", "2", "PE管",
                "kkkk", "1", "2", "水泵", "XBD", "45");
            // The material legend comes just before the pipe table it belongs to, so three blocks
            // give four tables.
            Assert.Equal(new[] { "计算参数", "管 材 数 据 表", "管段数据表", "水泵" }, tables.Select(t => t.Cells[0, 0].TextString));
            Assert.All(tables, t => Assert.Equal("消防", t.Layer));
            // Legend 8000 wide + 1000; the second row starts 2 * 500 + 2000 + 10000 below; the pipe
            // table is 2 * 4000 wide + 1000.
            Assert.Equal(new[] { new Point3d(0, 0, 0), new Point3d(9000, 0, 0), new Point3d(0, -13000, 0), new Point3d(9000, -13000, 0) },
                tables.Select(t => t.Position));
            // Commands sent to the document are echoed to the console, so this checks that a zoom
            // a was sent.
            Assert.Contains("zoom a ", this.console);
        }

        [Fact]
        public void PlainTableKeepsItsCellsEndsAtAMarkerAndShowsDatFileNames()
        {
            List<Table> tables = this.Draw("5", true,
                "kkkk", "3", "2", "参数", "a", "1.500", @"C:\calc\run.dat",
                "kkkk", "1", "1", "水泵", "XBD");
            Assert.Equal(2, tables.Count);
            Assert.True(tables[0].Cells[0, 1].IsMerged);
            Assert.False(tables[0].Cells[1, 0].IsMerged);
            Assert.Equal(new[] { "a", "1.500" }, Row(tables[0], 1));
            // Only the file name of a path is shown, and the cells left over once the block ends
            // at the next kkkk stay empty.
            Assert.Equal(new[] { "run.dat", "" }, Row(tables[0], 2));
            Assert.Equal(new[] { "", "" }, Row(tables[0], 3));
            Assert.Equal(new[] { "XBD" }, Row(tables[1], 1));
            // Two columns of 4000 make 8000, and the 1000 gap puts the next table at x 9000.
            Assert.Equal(new Point3d(9000, 0, 0), tables[1].Position);
        }

        [Fact]
        public void OneMaterialGetsALegendAndItsColumnIsDropped()
        {
            List<Table> tables = this.Draw("5", true,
                "kkkk", "3", "3", "管段数据表", "管段", "管材", "管径", "1", "钢管", "1.500", "2", "钢管", "80",
                "kkkk", "1", "1", "水泵", "XBD");
            Assert.Equal(3, tables.Count);
            // With one material, the legend has three rows of two columns: title, name and scope.
            Assert.Equal(new[] { "管 材 数 据 表", "" }, Row(tables[0], 0));
            Assert.Equal(new[] { "管材名称", "钢管" }, Row(tables[0], 1));
            Assert.Equal(new[] { "作用范围", "全部管材" }, Row(tables[0], 2));
            Assert.Equal(new[] { "管段", "管径" }, Row(tables[1], 1));
            // Pipe table cells are rewritten as numbers, so 1.500 becomes 1.5, while the plain
            // table above kept 1.500.
            Assert.Equal(new[] { "1", "1.5" }, Row(tables[1], 2));
            Assert.Equal(new[] { "2", "80" }, Row(tables[1], 3));
            Assert.True(tables[1].Cells[0, 1].IsMerged);
            Assert.Equal(new Point3d(9000, 0, 0), tables[1].Position);
            Assert.Equal(tables[1].Position.X + tables[1].Width + 1000, tables[2].Position.X);
            // Padding around the material header in the file still drops that column's label.
            tables = this.Draw("5", true, "kkkk", "2", "3", "管段数据表", "管段", " 管材 ", "管径", "1", "钢管", "80");
            Assert.Equal(new[] { "管段", "管径" }, Row(tables[1], 1));
        }

        [Fact]
        public void SeveralMaterialsAreLetteredInFirstSeenOrderWithOneLegendPerFile()
        {
            List<Table> tables = this.Draw("5", true,
                "kkkk", "4", "2", "管段数据表", "管材", "管径", "PE管", "80", "钢管", "100", "PE管", "90",
                "kkkk", "3", "2", "管 段 数 据 表", "管段", "管材", "1", "铜管", "2", "铝管");
            Assert.Equal(3, tables.Count);
            Assert.Equal(new[] { "管材名称", "管材代码" }, Row(tables[0], 1));
            Assert.Equal(new[] { "PE管", "A" }, Row(tables[0], 2));
            Assert.Equal(new[] { "钢管", "B" }, Row(tables[0], 3));
            Assert.Equal(new[] { "管材代码", "管径" }, Row(tables[1], 1));
            // Letters follow first appearance: PE管 gets A, 钢管 gets B, and PE管 again gets A.
            Assert.Equal(new[] { "A", "B", "A" }, new[] { 2, 3, 4 }.Select(i => tables[1].Cells[i, 0].TextString));
            // The legend and the pipe table are each 8000 wide plus the 1000 gap, so the third
            // table starts at 9000 + 9000 = 18000.
            Assert.Equal(new Point3d(18000, 0, 0), tables[2].Position);
        }

        [Fact]
        public void PipeTableWithoutMaterialColumnHasItsHeaderAndNoLegend()
        {
            List<Table> tables = this.Draw("5", true,
                "kkkk", "3", "2", "管段数据表", "管段", "管径", "1", "100", "2", "80");
            // Without a 管材 column no legend is drawn, so only the pipe table comes back.
            Assert.Single(tables);
            Assert.Equal(new[] { "管段", "管径" }, Row(tables[0], 1));
            Assert.Equal(new[] { "1", "100" }, Row(tables[0], 2));
            Assert.Equal(new[] { "2", "80" }, Row(tables[0], 3));
        }

        [Fact]
        public void EnglishTitleGivesEnglishLabels()
        {
            List<Table> tables = this.Draw("5", true,
                "kkkk", "2", "2", "PIPING RESULTS DATA", "Pipe SCH", "DN", "STD", "100");
            // The English title switches the legend labels to English, and with one material its
            // column is again dropped.
            Assert.Equal(new[] { "Pipe Data", "" }, Row(tables[0], 0));
            Assert.Equal(new[] { "Pipe Type", "STD" }, Row(tables[0], 1));
            Assert.Equal(new[] { "Scope", "All Pipes" }, Row(tables[0], 2));
            Assert.Equal(new[] { "DN" }, Row(tables[1], 1));
            tables = this.Draw("5", true,
                "kkkk", "3", "2", "PIPING RESULTS DATA", "Pipe SCH", "DN", "STD", "100", "XS", "50");
            Assert.Equal(new[] { "Pipe Type", "Pipe Code" }, Row(tables[0], 1));
            Assert.Equal(new[] { "Pipe Code", "DN" }, Row(tables[1], 1));
        }

        [Fact]
        public void TwentySevenMaterialsDrawNothingShowTheErrorAndKeepTheDialog()
        {
            // The header row plus 27 material rows give the row count of 28; lettering the 27
            // materials fails with IndexOutOfRangeException.
            List<string> results = new List<string> { "kkkk", "1", "1", "水泵", "XBD", "kkkk", "28", "2", "管段数据表", "管材", "管径" };
            for (int i = 1; i <= 27; i++)
            {
                results.AddRange(new[] { "管" + i, "100" });
            }
            // Nothing is drawn, not even the pump table from the earlier block, and the dialog
            // stays open.
            Assert.Empty(this.Draw("5", true, results.ToArray()));
            Assert.Equal(new IndexOutOfRangeException().Message, this.message);
            Assert.True(this.formOpen);
        }

        [Fact]
        public void BadCountOrMissingFireLayerShowsAMessageAndDrawsNothing()
        {
            string[] results = { "kkkk", "1", "1", "水泵", "XBD" };
            // An empty count, a count that is not a number and a drawing without 消防 each stop
            // before drawing, each with its own message.
            Assert.Empty(this.Draw("", true, results));
            Assert.Equal("不能为空。", this.message);
            Assert.Empty(this.Draw("x", true, results));
            Assert.Equal("输入有误。", this.message);
            Assert.Empty(this.Draw("2", false, results));
            Assert.Equal("请先进行消防图层设置", this.message);
        }
    }
}
