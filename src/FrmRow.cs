/*
 * Turns a line-based results text file into AutoCAD tables, with a small form asking how many
 * tables go in each row. button1_Click checks that count and the layer setup, then GetOutPutCAD
 * finds the results file through wjm.dat beside the assembly, takes an insertion point and reads
 * sections that each open with a "kkkk" line, a row count, a column count and a title. Every
 * section becomes a Table on BaseClass.layerId, appended through BaseClass.megData and placed left
 * to right, wrapping downward after the chosen count. Pipe-segment sections get special handling
 * for a pipe-material column, and GetIsYw, driven by the isYW field, switches their fixed labels
 * to English.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Data.SqlClient;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using System.Linq;
using System.Runtime.InteropServices;
namespace ReportCAD
{
    public partial class FrmRow : System.Windows.Forms.Form
    {
        #region 设置无焦点
        /// <summary>
        /// Win32 SetFocus, called in GetOutPutCAD with the active document window's handle just
        /// before the point prompt, so keyboard focus is on the drawing window rather than on this
        /// form while the user picks.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SetFocus(IntPtr hwnd);//设置此线程的活动窗口
        #endregion
        private Autodesk.AutoCAD.ApplicationServices.DocumentCollection docs =
      Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager;
        /// <summary>
        /// Passed to every GetIsYw call; 1 switches the fixed labels to English. Within this class
        /// it is set to 1 only when a section title is the English pipe-results heading and is
        /// never set back to 0, so every later section in the same run also gets English labels.
        /// </summary>
        int isYW = 0;
        public FrmRow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Reads the tables-per-row count and runs the drawing. The outer catch swallows every
        /// exception, including the one GetOutPutCAD rethrows after its own message box, so a
        /// failure shows one message and leaves the form open, because Application.Exit is skipped.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                // Empty or whitespace-only input stops here, before any parsing.
                if (string.IsNullOrEmpty(this.textBox1.Text.Trim()))
                {
                    System.Windows.Forms.MessageBox.Show("不能为空。");
                    return;
                }
                int count = 0;
                // int.Parse on the trimmed text: letters, decimals such as "2.5" or values beyond
                // the int range throw and are reported as bad input. Zero and negative numbers
                // pass; since the per-row counter is incremented before it is compared, a count of
                // 0 or less never matches and every table lands on one row.
                try
                {
                    count = int.Parse(this.textBox1.Text.Trim());
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show("输入有误。");
                    return;
                }
              
                // BaseClass.TUC must return true before anything is drawn; otherwise a message box
                // about layer setup is shown and nothing changes.
                if (!ReportCAD.BaseClass.TUC())
                {
                    System.Windows.Forms.MessageBox.Show("请先进行消防图层设置", "出错", MessageBoxButtons.OK);
                    return;
                }
                // Application.Exit is reached only when GetOutPutCAD returns normally; on a
                // rethrown exception control goes to the empty catch below.
                this.GetOutPutCAD(count);
                System.Windows.Forms.Application.Exit();
            }
            catch
            { }
        }

        /// <summary>
        /// Translates a fixed label when isY is 1: six exact Chinese strings map to English, for
        /// example "管材" to "Pipe SCH" and "管材代码" to "Pipe Code". Any other string, or any isY other
        /// than 1, comes back unchanged. Matching is exact, so callers trim cell text before
        /// comparing it with the result, and a null str with isY equal to 1 throws on str.Equals.
        /// </summary>
        public string GetIsYw(int isY, string str)
        {
            string newStrng = str;
            if (isY == 1)
            {
                if (str.Equals("管材"))
                {
                    newStrng = "Pipe SCH";
                }
                else if (str.Equals("管 材 数 据 表"))
                {
                    newStrng = "Pipe Data";
                }
                else if (str.Equals("管材名称"))
                {
                    newStrng = "Pipe Type";
                }
                else if (str.Equals("作用范围"))
                {
                    newStrng = "Scope";
                }
                else if (str.Equals("全部管材"))
                {
                    newStrng = "All Pipes";
                }
                else if (str.Equals("管材代码"))
                {
                    newStrng = "Pipe Code";
                }
            }
            return newStrng;
        }
        /// <summary>
        /// 一行几个表
        /// </summary>
        public void GetOutPutCAD(int textCount)
        {
            #region 文件
            // The first line of wjm.dat names the results text file read below and the second a
            // Word file path. A wjm.dat with fewer than two lines makes ReadLine return null, Trim
            // throws, and the catch below shows the message and exits.
            string filePath = null;
            string filePath2 = null;
            // Makes sure the separate pipe-material summary table is drawn at most once per call,
            // beside the first pipe-segment section that has a material column.
            int pipeTableDrawn = 0;
            try
            {
                // A missing wjm.dat ends the whole hosting process through Environment.Exit, not
                // just this form; the return after it never runs.
                if (File.Exists(GetPathNow() + @"\wjm.dat"))
                {
                    // Encoding.Default is the system's ANSI code page on .NET Framework, so
                    // wjm.dat is expected in that encoding rather than UTF-8.
                    System.IO.StreamReader file2 = new System.IO.StreamReader(GetPathNow() + @"\wjm.dat", System.Text.Encoding.Default, false);

                    filePath = file2.ReadLine().Trim();//CAD
                    filePath2 = file2.ReadLine().Trim();//WORD
                    file2.Close();
                    if (!string.IsNullOrEmpty(filePath2))
                    {
                        // Swaps the last three characters of the Word path for "doc", e.g.
                        // "out.txt" (length 7) becomes "out." plus "doc" = "out.doc". A value
                        // shorter than three characters makes Substring throw.
                        filePath2 = filePath2.Substring(0, filePath2.Length - 3) + "doc";
                    }

                }
                else
                {
                    Environment.Exit(0);
                    return;
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                #region 退出
                Environment.Exit(0);

                foreach (Process process in Process.GetProcessesByName("WINWORD"))
                {
                    process.Kill();
                }
                #endregion
                return;
            }
            // Drawing goes ahead only when both lines of wjm.dat are non-empty.
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(filePath2))
            {
                return;

            }
            #endregion
            #region 表格循环
            StreamReader readFile;
            // Holds the last line read at the top level. When a section's inner loop runs into the
            // next "kkkk" marker it stores it here, so the outer loop treats it as the next header
            // instead of reading past it.
            string pipeline = "";

            // 读取该txt文件中每一行        
            try
            {
                readFile = new StreamReader(filePath, Encoding.Default);
                pipeline = "";

                // Sum of the tallest row counts of all finished output rows; with rowTextSum it
                // sets how far down each new output row starts.
                int line = 0;
                // Number of finished output rows, i.e. how many times the table count per row has
                // been reached.
                int rowTextSum = 0;
                // Tables placed so far in the current output row, compared with textCount to
                // decide when to wrap.
                int rowTextCount = 0;

                // Largest rowCount among tables in the current output row, reset to 0 on each
                // wrap; a row holding the summary table counts at least 2.
                int WTotalCount = 0;

                // p keeps the picked point as the left edge and vertical origin for every wrap; p1
                // is where the next table goes.
                Point3d p = new Point3d();
                Point3d p1 = new Point3d();
                // Writing to the drawing from a form, outside a command, needs the document
                // locked. The finally releases the lock and closes the results file even when
                // drawing fails.
                Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.LockDocument();
                try
                {
                    SetFocus(Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Window.Handle);
                    // If the pick is cancelled or fails, Environment.Exit ends the hosting
                    // process; otherwise both points start at the picked location.
                    PromptPointResult result = BaseClass.ed.GetPoint("\n请选择表格插入位置");

                    if (result.Status != PromptStatus.OK)
                    {
                        Environment.Exit(0);
                    }
                    p1 = result.Value;
                    p = result.Value;
                    // Commit happens only after every section has been read; an exception skips
                    // it, and disposing an uncommitted transaction aborts whatever was done under
                    // it.
                    using (Transaction trans = BaseClass.db.TransactionManager.StartTransaction())//开启新事物
                    {
                        // Peek returns -1 at end of file, which ends the loop; the file is read
                        // strictly line by line in one forward pass.
                        while (readFile.Peek() > 0)
                        {
                            #region
                            // A new line is read only if the previous section did not already stop
                            // on the next marker; top-level lines other than "kkkk" are skipped
                            // without effect.
                            if (pipeline != "kkkk")
                            {
                                pipeline = readFile.ReadLine();
                            }
                            if (pipeline == "kkkk")//head
                            {
                                pipeline = "";
                                // Row and column counts are stored as numbers that may carry
                                // decimals; they are parsed as double and floored, so "5" and
                                // "5.7" both give 5. A non-numeric line throws and ends the run
                                // through the outer catch.
                                int rowCount = (int)Math.Floor(double.Parse(readFile.ReadLine()));
                                int colCount = (int)Math.Floor(double.Parse(readFile.ReadLine()));
                                string typearrText = readFile.ReadLine();
                                //管段数据表
                                if (typearrText.Equals("管段数据表") || typearrText.Equals("管 段 数 据 表") || typearrText.Equals("PIPING RESULTS DATA"))
                                {
                                    if (typearrText.Equals("PIPING RESULTS DATA"))
                                    {
                                        this.isYW = 1;
                                    }
                                    // btype receives the section's first row (the column labels)
                                    // and dt the remaining rowCount - 1 rows, in columns named "0"
                                    // to colCount-1 so that they can be reached by index.
                                    List<string> btype = new List<string>();
                                    System.Data.DataTable dt = new System.Data.DataTable();
                                    for (int i = 0; i < colCount; i++)
                                    {
                                        dt.Columns.Add(i.ToString());
                                    }
                                    // Consumes rowCount × colCount lines. If the file ends early,
                                    // the remaining cells stay unset and later print as empty
                                    // text.
                                    for (int j = 1; j <= rowCount; j++)
                                    {
                                        DataRow dr = dt.NewRow();
                                        for (int z = 1; z <= colCount; z++)
                                        {

                                            if (readFile.Peek() > 0)
                                            {
                                                #region
                                                string text = readFile.ReadLine();
                                                try
                                                {
                                                    // Numeric cells are normalised through double, e.g.
                                                    // "1.50" becomes "1.5" and "007" becomes "7"; text
                                                    // that is not a number stays as read.
                                                    text = double.Parse(text).ToString();
                                                }
                                                catch
                                                {
                                                }
                                                // A marker inside the section means the next section
                                                // has begun: it is stored, both loop indices are
                                                // pushed past their ends and the inner loop breaks.
                                                // Because j is then not 1, the partly filled row is
                                                // still added below.
                                                if (text == "kkkk")
                                                {
                                                    pipeline = text;
                                                    z = colCount + 1;
                                                    j = rowCount + 1;
                                                    break;
                                                }
                                                if (j == 1)//head
                                                {
                                                    btype.Add(text);
                                                }
                                                else
                                                {
                                                    dr[z - 1] = text;
                                                }
                                                #endregion
                                            }
                                        }
                                        if (j != 1) { dt.Rows.Add(dr); }

                                    }

                                    // The material column is found by its trimmed label matching
                                    // the current-language text ("Pipe SCH" in English mode);
                                    // without it the section goes to the plain layout further
                                    // down.
                                    bool isBtype = btype.Exists(t => t.Trim().Equals(this.GetIsYw(this.isYW, "管材")));//有管材
                                    if (isBtype)
                                    {

                                        // If several labels match, the first one is used as the
                                        // material column.
                                        int btypeIndex = btype.FindIndex(t => t.Trim().Equals(this.GetIsYw(this.isYW, "管材")));
                                        #region//管材
                                        List<string> OneTypeArr = new List<string>();

                                        // Gathers the non-empty material names from the data rows;
                                        // Distinct then leaves one entry per name.
                                        foreach (DataRow row in dt.Rows)
                                        {
                                            string onetype = row[btypeIndex] == null ? "" : row[btypeIndex].ToString();
                                            if (!string.IsNullOrEmpty(onetype))
                                            {
                                                OneTypeArr.Add(onetype);
                                            }
                                        }
                                        OneTypeArr = OneTypeArr.Distinct().ToList();
                                        // Exactly one distinct material: the column is dropped
                                        // from the data table and the name shown in the summary.
                                        // Any other count, including zero when every material cell
                                        // is empty, takes the letter-code layout.
                                        if (OneTypeArr.Count == 1)
                                        {
                                            #region 表6  第一种表样   有管材 只有一个管材
                                            Table table;
                                            CellRange range;
                                            int count = 0;
                                            //数量计算 start
                                            if (pipeTableDrawn == 0)

                                            {
                                                // First pipe section with a material column: a 3 × 2
                                                // summary table is drawn once, with a merged title
                                                // row, the material name and the scope row, and it
                                                // counts as one table in the current output row.
                                                pipeTableDrawn = 1;
                                                rowTextCount++;

                                                if (WTotalCount < 2)
                                                {
                                                    WTotalCount = 2;
                                                }

                                                // Tables are 4000 units per column and 500 per row,
                                                // with text height 300, centred, matching the
                                                // spacing used when positioning the next table.
                                                table = new Table();
                                                #region
                                                count = 0;
                                                table.LayerId = BaseClass.layerId;
                                                table.Position = p1;
                                                table.SetSize(3, 2);
                                                table.SetRowHeight(500);
                                                table.SetColumnWidth(4000);
                                                #region 表格字体及格式
                                                for (int i = 0; i < 3; i++)
                                                {
                                                    for (int j = 0; j < 2; j++)
                                                    {
                                                        table.SetTextHeight(i, j, 300);
                                                        table.SetAlignment(i, j, CellAlignment.MiddleCenter);
                                                    }
                                                }
                                                #endregion
                                                #region//表头
                                                #region
                                                table.SetTextString(count, 0, this.GetIsYw(this.isYW, "管 材 数 据 表"));
                                                range = new CellRange(0, 0, 0, 1);
                                                table.MergeCells(range);
                                                #endregion
                                                count++;
                                                for (int i = 0; i < 2; i++)
                                                {
                                                    for (int j = 0; j < 2; j++)
                                                    {
                                                        string str = "";

                                                        if (i == 0 && j == 0)
                                                        {
                                                            str = GetIsYw(isYW, "管材名称");
                                                        }
                                                        if (i == 0 && j == 1)
                                                        {
                                                            str = OneTypeArr[0];
                                                        }
                                                        if (i == 1 && j == 0)
                                                        {
                                                            str = GetIsYw(isYW, "作用范围");
                                                        }
                                                        if (i == 1 && j == 1)
                                                        {
                                                            str = GetIsYw(isYW, "全部管材");
                                                        }
                                                        table.SetTextString(count, j, str);
                                                    }

                                                    count++;//新行 
                                                }
                                                #endregion
                                                BaseClass.megData.AppendEntity(table);
                                                // Wrap check shared by every table. With p at (0,0):
                                                // after an output row whose tallest table has 6
                                                // rows, line = 6 and rowTextSum = 1, so the next row
                                                // starts at y = -6×500 - 2000 - 10000 = -15000; if
                                                // the next output row's tallest is 4, line = 10 and
                                                // y = -5000 - 4000 - 10000 = -19000.
                                                if (rowTextCount == textCount)
                                                {
                                                    rowTextSum++;
                                                    line = WTotalCount + line;
                                                    p1 = new Point3d(p.X, p.Y - line * 500 - 2000 * rowTextSum - 10000, p.Z);
                                                    rowTextCount = 0;
                                                    WTotalCount = 0;
                                                }
                                                else
                                                {
                                                    // The summary table is two 4000-wide columns, so the
                                                    // next table starts 8000 plus a 1000 gap to the
                                                    // right.
                                                    p1 = new Point3d(p1.X + 8000 + 1000, p1.Y, p1.Z);
                                                }
                                                #endregion
                                            }
                                            // The data table is counted in the same output row as
                                            // the summary, and its rowCount may raise the height
                                            // that row reserves.
                                            rowTextCount++;
                                            if (WTotalCount < rowCount)
                                            {
                                                WTotalCount = rowCount;
                                            }
                                            //数量计算 end
                                            //表格实体
                                            table = new Table();
                                            #region
                                            count = 0;
                                            table.LayerId = BaseClass.layerId;
                                            table.Position = p1;
                                            // One material means the material column is dropped:
                                            // colCount - 1 columns, and rowCount + 1 rows for the
                                            // merged title, the label row and the rowCount - 1
                                            // data rows.
                                            table.SetSize(rowCount + 1, colCount - 1);
                                            table.SetRowHeight(500);
                                            table.SetColumnWidth(4000);
                                            #region 表格字体及格式
                                            for (int i = 0; i < rowCount + 1; i++)
                                            {
                                                for (int j = 0; j < colCount - 1; j++)
                                                {
                                                    table.SetTextHeight(i, j, 300);
                                                    table.SetAlignment(i, j, CellAlignment.MiddleCenter);
                                                }
                                            }
                                            #endregion
                                            #region//表头
                                            #region
                                            table.SetTextString(count, 0, typearrText);
                                            // Title merge spans every remaining column, whose last
                                            // index is colCount - 2.
                                            range = new CellRange(0, 0, 0, colCount - 1 - 1);
                                            table.MergeCells(range);
                                            #endregion
                                            count++;
                                            int columIndex = 0;
                                            // Labels are packed left with columIndex, skipping the
                                            // material label; btype may hold fewer than colCount
                                            // labels if the section was cut short.
                                            for (int i = 0; i < btype.Count; i++)
                                            {
                                                if (!btype[i].Trim().Equals(this.GetIsYw(this.isYW, "管材")))
                                                {
                                                    table.SetTextString(count, columIndex, btype[i]);
                                                    columIndex++;
                                                }
                                            }
                                            count++;
                                            #endregion
                                            #region//写入数据
                                            // Data cells are packed the same way, skipping
                                            // btypeIndex, so each value stays under its label.
                                            for (int i = 0; i < dt.Rows.Count; i++)
                                            {
                                                columIndex = 0;
                                                for (int j = 0; j < dt.Columns.Count; j++)
                                                {
                                                    if (j != btypeIndex)
                                                    {
                                                        string text = dt.Rows[i][j] == null ? "" : dt.Rows[i][j].ToString();
                                                        table.SetTextString(count, columIndex, text);
                                                        columIndex++;
                                                    }
                                                }
                                                count++;
                                            }
                                            #endregion
                                            #endregion
                                            BaseClass.megData.AppendEntity(table);
                                            if (rowTextCount == textCount)
                                            {
                                                rowTextSum++;
                                                line = WTotalCount + line;
                                                p1 = new Point3d(p.X, p.Y - line * 500 - 2000 * rowTextSum - 10000, p.Z);
                                                rowTextCount = 0;
                                                WTotalCount = 0;

                                            }
                                            else
                                            {
                                                // Advances by the actual width, e.g. colCount 5
                                                // gives 4 × 4000 + 1000 = 17000.
                                                p1 = new Point3d(p1.X + (colCount - 1) * 4000 + 1000, p1.Y, p1.Z);
                                            }
                                            #endregion
                                        }
                                        else
                                        {
                                            #region 表6  第二种表样   有管材  多个管材
                                            // Each distinct material gets a letter by position,
                                            // first to A, second to B; more than 26 distinct
                                            // materials index past the array and throw, ending the
                                            // run through the outer catch.
                                            string[] arr = new string[26] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
                                            Dictionary<string, string> typeCodeDict = new Dictionary<string, string>();
                                            for (int i = 0; i < OneTypeArr.Count; i++)
                                            {
                                                typeCodeDict.Add(OneTypeArr[i], arr[i]);
                                            }
                                            //数量计算 start
                                            Table table;
                                            CellRange range;
                                            int count = 0;
                                            if (pipeTableDrawn == 0)

                                            {
                                                pipeTableDrawn = 1;
                                                rowTextCount++;
                                                if (WTotalCount < 2)
                                                {
                                                    WTotalCount = 2;
                                                }
                                                table = new Table();
                                                #region
                                                count = 0;
                                                table.LayerId = BaseClass.layerId;
                                                table.Position = p1;
                                                // Summary here has a title row, a label row and one
                                                // row per material, so typeCodeDict.Count + 2 rows
                                                // by 2 columns.
                                                table.SetSize(typeCodeDict.Count + 2, 2);
                                                table.SetRowHeight(500);
                                                table.SetColumnWidth(4000);
                                                #region 表格字体及格式
                                                for (int i = 0; i < typeCodeDict.Count + 2; i++)
                                                {
                                                    for (int j = 0; j < 2; j++)
                                                    {
                                                        table.SetTextHeight(i, j, 300);
                                                        table.SetAlignment(i, j, CellAlignment.MiddleCenter);
                                                    }
                                                }
                                                #endregion
                                                #region//表头
                                                #region
                                                table.SetTextString(count, 0, this.GetIsYw(this.isYW, "管 材 数 据 表"));
                                                range = new CellRange(0, 0, 0, 1);
                                                table.MergeCells(range);
                                                #endregion
                                                count++;
                                                for (int i = 0; i < 2; i++)
                                                {
                                                    string str = "";
                                                    if (i == 0)
                                                    {
                                                        str = this.GetIsYw(this.isYW, "管材名称");
                                                    }
                                                    else
                                                    {
                                                        str = this.GetIsYw(this.isYW, "管材代码");
                                                    }


                                                    table.SetTextString(count, i, str);

                                                }

                                                count++;//新行 
                                                #region 管材种类
                                                // One row per material: the name on the left, its
                                                // letter code on the right.
                                                foreach (KeyValuePair<string, string> de in typeCodeDict)
                                                {
                                                    table.SetTextString(count, 0, de.Key);
                                                    table.SetTextString(count, 1, de.Value);
                                                    count++;
                                                }
                                                #endregion
                                                #endregion
                                                BaseClass.megData.AppendEntity(table);
                                                if (rowTextCount == textCount)
                                                {
                                                    rowTextSum++;
                                                    line = WTotalCount + line;
                                                    p1 = new Point3d(p.X, p.Y - line * 500 - 2000 * rowTextSum - 10000, p.Z);
                                                    rowTextCount = 0;
                                                    WTotalCount = 0;
                                                }
                                                else
                                                {
                                                    p1 = new Point3d(p1.X + 8000 + 1000, p1.Y, p1.Z);
                                                }
                                                #endregion
                                            }
                                            rowTextCount++;
                                            if (WTotalCount < rowCount)
                                            {
                                                WTotalCount = rowCount;
                                            }
                                            //数量计算 end
                                            //表格实体
                                            table = new Table();
                                            #region
                                            count = 0;
                                            table.LayerId = BaseClass.layerId;
                                            table.Position = p1;
                                            // The material column is kept here, so the table has
                                            // the full colCount columns and the material cells
                                            // show codes instead of names.
                                            table.SetSize(rowCount + 1, colCount);
                                            table.SetRowHeight(500);
                                            table.SetColumnWidth(4000);
                                            #region 表格字体及格式
                                            for (int i = 0; i < rowCount + 1; i++)
                                            {
                                                for (int j = 0; j < colCount; j++)
                                                {
                                                    table.SetTextHeight(i, j, 300);
                                                    table.SetAlignment(i, j, CellAlignment.MiddleCenter);
                                                }
                                            }
                                            #endregion
                                            #region//表头
                                            #region
                                            table.SetTextString(count, 0, typearrText);
                                            range = new CellRange(0, 0, 0, colCount - 1);
                                            table.MergeCells(range);
                                            #endregion
                                            count++;
                                            for (int i = 0; i < btype.Count; i++)
                                            {
                                                string str = btype[i];
                                                // The material column's label is replaced by the
                                                // code label so it matches the summary table.
                                                if (btype[i].Trim().Equals(this.GetIsYw(this.isYW, "管材")))
                                                {
                                                    str = this.GetIsYw(this.isYW, "管材代码");
                                                }
                                                table.SetTextString(count, i, str);
                                            }
                                            count++;
                                            #endregion
                                            #region//写入数据
                                            for (int i = 0; i < dt.Rows.Count; i++)
                                            {
                                                table.SetTextHeight(300, 13);
                                                for (int j = 0; j < dt.Columns.Count; j++)
                                                {
                                                    string text = dt.Rows[i][j] == null ? "" : dt.Rows[i][j].ToString();
                                                    // Material names become their codes, e.g. with
                                                    // materials "steel" and "PVC" in that order a "PVC"
                                                    // cell prints as "B". Empty material cells stay
                                                    // empty; every non-empty name is in the dictionary
                                                    // because it was built from these same rows.
                                                    if (j == btypeIndex && !string.IsNullOrEmpty(text))
                                                    {
                                                        text = typeCodeDict[text];
                                                    }
                                                    table.SetTextString(count, j, text);
                                                }
                                                count++;
                                            }
                                            #endregion
                                            #endregion
                                            BaseClass.megData.AppendEntity(table);
                                            if (rowTextCount == textCount)
                                            {
                                                rowTextSum++;
                                                line = WTotalCount + line;
                                                p1 = new Point3d(p.X, p.Y - line * 500 - 2000 * rowTextSum - 10000, p.Z);
                                                rowTextCount = 0;
                                                WTotalCount = 0;

                                            }
                                            else
                                            {
                                                p1 = new Point3d(p1.X + colCount * 4000 + 1000, p1.Y, p1.Z);
                                            }
                                            #endregion
                                        }
                                        #endregion
                                    }
                                    else
                                    {
                                        #region 表6  第三种表样   无管材
                                        //数量计算 start
                                        rowTextCount++;
                                        // No material column: a single full-width table with
                                        // title, labels and data rows, and no summary table.
                                        if (WTotalCount < rowCount)
                                        {
                                            WTotalCount = rowCount;
                                        }
                                        Table table = new Table();
                                        //数量计算 end
                                        #region
                                        int count = 0;
                                        table.LayerId = BaseClass.layerId;
                                        table.Position = p1;
                                        table.SetSize(rowCount + 1, colCount);
                                        table.SetRowHeight(500);
                                        table.SetColumnWidth(4000);
                                        #region 表格字体及格式
                                        for (int i = 0; i < rowCount + 1; i++)
                                        {
                                            for (int j = 0; j < colCount; j++)
                                            {
                                                table.SetTextHeight(i, j, 300);
                                                table.SetAlignment(i, j, CellAlignment.MiddleCenter);
                                            }
                                        }
                                        #endregion
                                        #region//表头
                                        #region
                                        table.SetTextString(count, 0, typearrText);
                                        CellRange range = new CellRange(0, 0, 0, colCount - 1);
                                        table.MergeCells(range);
                                        #endregion
                                        count++;
                                        for (int i = 0; i < btype.Count; i++)
                                        {
                                            table.SetTextString(count, i, btype[i]);
                                        }
                                        count++;
                                        #region//列标签
                                        for (int i = 0; i < dt.Rows.Count; i++)
                                        {
                                            for (int j = 0; j < dt.Columns.Count; j++)
                                            {
                                                string text = dt.Rows[i][j] == null ? "" : dt.Rows[i][j].ToString();
                                                table.SetTextString(count, j, text);
                                            }
                                            count++;
                                        }
                                        #endregion
                                        #endregion
                                        #endregion
                                        BaseClass.megData.AppendEntity(table);
                                        if (rowTextCount == textCount)
                                        {
                                            rowTextSum++;
                                            line = WTotalCount + line;
                                            p1 = new Point3d(p.X, p.Y - line * 500 - 2000 * rowTextSum - 10000, p.Z);
                                            rowTextCount = 0;
                                            WTotalCount = 0;

                                        }
                                        else
                                        {
                                            // Next table starts colCount × 4000 plus a 1000 gap to
                                            // the right, e.g. 3 columns gives 13000.
                                            p1 = new Point3d(p1.X + colCount * 4000 + 1000, p1.Y, p1.Z);
                                        }
                                        #endregion
                                    }

                                }
                                else
                                {
                                    //数量计算 start
                                    rowTextCount++;
                                    // Any other title: its cells are read straight from the file
                                    // into rowCount rows under the merged title, with no numeric
                                    // normalising and no label row held apart.
                                    if (WTotalCount < rowCount)
                                    {
                                        WTotalCount = rowCount;
                                    }
                                    Table table = new Table();
                                    //数量计算 end
                                    #region
                                    int count = 0;
                                    table.LayerId = BaseClass.layerId;
                                    table.Position = p1;
                                    table.SetSize(rowCount + 1, colCount);
                                    table.SetRowHeight(500);
                                    table.SetColumnWidth(4000);
                                    #region 表格字体及格式
                                    for (int i = 0; i < rowCount + 1; i++)
                                    {
                                        for (int j = 0; j < colCount; j++)
                                        {
                                            table.SetTextHeight(i, j, 300);
                                            table.SetAlignment(i, j, CellAlignment.MiddleCenter);
                                        }
                                    }
                                    #endregion
                                    #region//表头
                                    #region
                                    table.SetTextString(count, 0, typearrText);
                                    CellRange range = new CellRange(0, 0, 0, colCount - 1);
                                    table.MergeCells(range);
                                    #endregion
                                    count++;
                                    #region//列标签

                                    for (int i = 0; i < rowCount; i++)
                                    {
                                        for (int j = 0; j < colCount; j++)
                                        {
                                            if (readFile.Peek() > 0)
                                            {
                                                string text = readFile.ReadLine();//head
                                                // Same early-marker handling as the pipe sections;
                                                // the row counter still advances once more, but the
                                                // table is already sized and the loop then ends.
                                                if (text == "kkkk")
                                                {
                                                    pipeline = text;
                                                    j = colCount + 1;
                                                    i = rowCount + 1;
                                                    break;
                                                }
                                                // Cells containing ".dat" are cut to the text after
                                                // the last backslash, e.g. "D:\jobs\a.dat" prints as
                                                // "a.dat".
                                                if (text.Contains(".dat"))
                                                {
                                                    string[] arr = text.Split('\\');
                                                    text = arr[arr.Length - 1];
                                                }
                                                table.SetTextString(count, j, text);
                                            }
                                        }
                                        count++;
                                    }
                                    #endregion
                                    #endregion
                                    #endregion
                                    BaseClass.megData.AppendEntity(table);
                                    if (rowTextCount == textCount)
                                    {
                                        rowTextSum++;
                                        line = WTotalCount + line;
                                        p1 = new Point3d(p.X, p.Y - line * 500 - 2000 * rowTextSum - 10000, p.Z);
                                        rowTextCount = 0;
                                        WTotalCount = 0;

                                    }
                                    else
                                    {
                                        p1 = new Point3d(p1.X + colCount * 4000 + 1000, p1.Y, p1.Z);
                                    }
                                }

                            }
                            #endregion
                        }

                        // Commit is reached only after the whole file has been read without an
                        // exception.
                        trans.Commit();
                    }
                }
                finally
                {
                    docLock.Dispose();
                    readFile.Close();
                }

                // The ZOOM All command is queued to the active document and runs after this code
                // returns, so every table drawn is brought into view.
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(
"zoom a ", true, false, false);//缩放到全图
            }
            catch (Exception e)
            {
                // The message is shown here and the exception rethrown; button1_Click catches it,
                // so Application.Exit is not reached.
                System.Windows.Forms.MessageBox.Show(e.Message);
                throw;
            }
            #endregion
        }
        /// <summary>
        /// 获取路径
        /// </summary>
        /// <returns></returns>
        public string GetPathNow()
        {
            // This takes the directory of this assembly's first module, cut at the last backslash
            // or slash, so wjm.dat is looked up beside the add-in file on Windows and under Mono.
            System.Reflection.Module module1 = System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0];
            string pathName1 = module1.FullyQualifiedName;
            // For a module at "C:\Addins\ReportCAD.dll" this returns "C:\Addins", without a
            // trailing separator, which is why callers add "\wjm.dat".
            pathName1 = pathName1.Substring(0, pathName1.LastIndexOfAny(new char[] { '\\', '/' }));
            return pathName1;
        }

        private void FrmRow_Load(object sender, EventArgs e)
        {

        }
    }
}
