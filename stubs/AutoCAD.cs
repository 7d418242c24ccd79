// Stand-in for the AutoCAD .NET API, which no registry serves: only the types and members that
// ReportCAD and its example call, under the real namespaces, names and signatures. It keeps a
// drawing in memory; it is not AutoCAD.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.Runtime
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName)
        {
            this.GlobalName = globalName;
        }
        public string GlobalName { get; private set; }
    }
}

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z)
            : this()
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }
        public override string ToString()
        {
            return "(" + this.X + "," + this.Y + "," + this.Z + ")";
        }
    }
}

namespace Autodesk.AutoCAD.Windows
{
    public class Window
    {
        internal Window(IntPtr handle)
        {
            this.Handle = handle;
        }
        public IntPtr Handle { get; private set; }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class Application
    {
        private static DocumentCollection documentManager = new DocumentCollection();
        public static DocumentCollection DocumentManager
        {
            get { return documentManager; }
        }
        public static void ShowModelessDialog(System.Windows.Forms.Form formToShow)
        {
            // This stub only calls Show, so the form gets no owner, while AutoCAD shows it owned
            // by its main window.
            formToShow.Show();
        }
    }

    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; set; }
        /// <summary>
        /// Opens a new, empty drawing and makes it the active document. The template is not read.
        /// </summary>
        public Document Add(string templateFileName)
        {
            this.MdiActiveDocument = new Document();
            return this.MdiActiveDocument;
        }
    }

    public class Document
    {
        private static int windowCount = 0;
        internal int locks = 0;
        internal Document()
        {
            this.Database = new Database();
            this.Editor = new Editor();
            this.Window = new Autodesk.AutoCAD.Windows.Window(new IntPtr(++windowCount));
        }
        public Database Database { get; private set; }
        public Editor Editor { get; private set; }
        public Autodesk.AutoCAD.Windows.Window Window { get; private set; }
        public DocumentLock LockDocument()
        {
            this.locks++;
            return new DocumentLock(this);
        }
        /// <summary>
        /// Echoes the command to the console, as the command line would show it.
        /// </summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            // Nothing is run here, unlike AutoCAD, which queues the string on the command line and
            // executes it as if typed; the three flags are ignored.
            Console.WriteLine("Command: " + command);
        }
    }

    public class DocumentLock : IDisposable
    {
        private Document document;
        internal DocumentLock(Document document)
        {
            this.document = document;
        }
        public void Dispose()
        {
            if (this.document != null)
            {
                this.document.locks--;
                this.document = null;
            }
        }
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus
    {
        Cancel = -5002,
        OK = 5100
    }

    public class PromptPointResult
    {
        internal PromptPointResult(PromptStatus status, Point3d value)
        {
            this.Status = status;
            this.Value = value;
        }
        public PromptStatus Status { get; private set; }
        public Point3d Value { get; private set; }
    }

    public class Editor
    {
        internal Editor()
        {
        }
        /// <summary>
        /// Shows the message on the console and reads "x,y" or "x,y,z" from standard input. An empty
        /// line, the end of input or text that is not a point cancels.
        /// </summary>
        public PromptPointResult GetPoint(string message)
        {
            Console.Write(message + ": ");
            string line = Console.In.ReadLine();
            string[] parts = (line ?? "").Split(',');
            double[] xyz = new double[3];
            bool ok = parts.Length == 2 || parts.Length == 3;
            for (int i = 0; ok && i < parts.Length; i++)
            {
                ok = double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out xyz[i]);
            }
            return new PromptPointResult(ok ? PromptStatus.OK : PromptStatus.Cancel, new Point3d(xyz[0], xyz[1], xyz[2]));
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode
    {
        ForRead = 0,
        ForWrite = 1
    }

    public struct ObjectId
    {
        internal readonly DBObject target;
        internal ObjectId(DBObject target)
        {
            this.target = target;
        }
    }

    public abstract class DBObject
    {
        public ObjectId ObjectId
        {
            get { return new ObjectId(this); }
        }
    }

    public class Database
    {
        private BlockTable blockTable = new BlockTable();
        private LayerTable layerTable = new LayerTable();
        internal Database()
        {
            BlockTableRecord modelSpace = new BlockTableRecord();
            modelSpace.Name = BlockTableRecord.ModelSpace;
            modelSpace.database = this;
            this.blockTable.Add(modelSpace);
            LayerTableRecord layer0 = new LayerTableRecord();
            layer0.Name = "0";
            this.layerTable.Add(layer0);
            this.TransactionManager = new TransactionManager();
        }
        public ObjectId BlockTableId
        {
            get { return this.blockTable.ObjectId; }
        }
        public ObjectId LayerTableId
        {
            get { return this.layerTable.ObjectId; }
        }
        public TransactionManager TransactionManager { get; private set; }
    }

    public class TransactionManager
    {
        internal Stack<Transaction> transactions = new Stack<Transaction>();
        public Transaction TopTransaction
        {
            get { return this.transactions.Count == 0 ? null : this.transactions.Peek(); }
        }
        public Transaction StartTransaction()
        {
            Transaction trans = new Transaction(this);
            this.transactions.Push(trans);
            return trans;
        }
    }

    /// <summary>
    /// Entities appended while this is the top transaction reach their block when it commits, and
    /// are dropped when it is disposed uncommitted.
    /// </summary>
    public class Transaction : IDisposable
    {
        private TransactionManager manager;
        internal List<Action> appends = new List<Action>();
        internal Transaction(TransactionManager manager)
        {
            this.manager = manager;
        }
        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            // The mode is ignored, so an object opened ForRead can still be changed here, while
            // AutoCAD throws when a read-opened object is modified; a null ObjectId gives null
            // here, where AutoCAD throws.
            return id.target;
        }
        public void Commit()
        {
            foreach (Action append in this.appends)
            {
                append();
            }
            this.appends.Clear();
        }
        public void Dispose()
        {
            // Only the appends still pending are dropped, and added layers and other changes stay,
            // while AutoCAD aborts an uncommitted transaction and undoes all of its changes.
            this.appends.Clear();
            if (this.manager.TopTransaction == this)
            {
                this.manager.transactions.Pop();
            }
        }
    }

    public abstract class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public abstract class SymbolTable : DBObject
    {
        private Dictionary<string, SymbolTableRecord> records = new Dictionary<string, SymbolTableRecord>(StringComparer.OrdinalIgnoreCase);
        public ObjectId this[string key]
        {
            get { return this.records[key].ObjectId; }
        }
        public bool Has(string key)
        {
            return this.records.ContainsKey(key);
        }
        public ObjectId Add(SymbolTableRecord value)
        {
            // Records are added even when the table was opened ForRead. A duplicate name throws
            // the dictionary's ArgumentException rather than AutoCAD's own runtime exception.
            this.records.Add(value.Name, value);
            return value.ObjectId;
        }
    }

    public class BlockTable : SymbolTable
    {
    }

    public class LayerTable : SymbolTable
    {
    }

    public class LayerTableRecord : SymbolTableRecord
    {
    }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        internal Database database;
        private List<Entity> entities = new List<Entity>();
        public ObjectId AppendEntity(Entity entity)
        {
            Transaction trans = this.database.TransactionManager.TopTransaction;
            if (trans == null)
            {
                this.entities.Add(entity);
            }
            else
            {
                trans.appends.Add(() => this.entities.Add(entity));
            }
            return entity.ObjectId;
        }
        public IEnumerator<ObjectId> GetEnumerator()
        {
            foreach (Entity entity in this.entities)
            {
                yield return entity.ObjectId;
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    public abstract class Entity : DBObject
    {
        public ObjectId LayerId { get; set; }
        public string Layer
        {
            get { return ((LayerTableRecord)this.LayerId.target).Name; }
        }
    }

    public enum CellAlignment
    {
        MiddleCenter = 5
    }

    public class CellRange
    {
        public CellRange(int topRow, int leftColumn, int bottomRow, int rightColumn)
        {
            this.TopRow = topRow;
            this.LeftColumn = leftColumn;
            this.BottomRow = bottomRow;
            this.RightColumn = rightColumn;
        }
        public int TopRow { get; private set; }
        public int LeftColumn { get; private set; }
        public int BottomRow { get; private set; }
        public int RightColumn { get; private set; }
    }

    public class Cell
    {
        internal Table table;
        internal int row;
        internal int column;
        public string TextString { get; set; }
        public double TextHeight { get; set; }
        public CellAlignment Alignment { get; set; }
        public bool IsMerged
        {
            get
            {
                return this.table.merged.Exists(r => r.TopRow <= this.row && this.row <= r.BottomRow
                    && r.LeftColumn <= this.column && this.column <= r.RightColumn);
            }
        }
    }

    /// <summary>
    /// Row 0 is the title row, row 1 the header row, the rest data rows.
    /// </summary>
    public class Table : Entity
    {
        private double rowHeight;
        private double columnWidth;
        internal List<CellRange> merged = new List<CellRange>();
        public Cell[,] Cells { get; private set; }
        public Point3d Position { get; set; }
        public int NumRows
        {
            get { return this.Cells.GetLength(0); }
        }
        public int NumColumns
        {
            get { return this.Cells.GetLength(1); }
        }
        public double Height
        {
            // Height is the row count times one set row height and never grows for text, while
            // AutoCAD rows grow to fit their contents.
            get { return this.NumRows * this.rowHeight; }
        }
        public double Width
        {
            get { return this.NumColumns * this.columnWidth; }
        }
        public void SetSize(int rows, int columns)
        {
            this.Cells = new Cell[rows, columns];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    this.Cells[i, j] = new Cell { table = this, row = i, column = j, TextString = "" };
                }
            }
        }
        public void SetRowHeight(double height)
        {
            this.rowHeight = height;
        }
        public void SetColumnWidth(double width)
        {
            this.columnWidth = width;
        }
        public void SetTextHeight(int row, int column, double height)
        {
            this.Cells[row, column].TextHeight = height;
        }
        /// <summary>
        /// rowTypes holds the flags of RowType: 1 data rows, 2 the title row, 4 the header row.
        /// </summary>
        public void SetTextHeight(double height, int rowTypes)
        {
            for (int i = 0; i < this.NumRows; i++)
            {
                int rowType = i == 0 ? 2 : i == 1 ? 4 : 1;
                for (int j = 0; (rowTypes & rowType) != 0 && j < this.NumColumns; j++)
                {
                    this.Cells[i, j].TextHeight = height;
                }
            }
        }
        public void SetAlignment(int row, int column, CellAlignment alignment)
        {
            this.Cells[row, column].Alignment = alignment;
        }
        public void SetTextString(int row, int column, string value)
        {
            this.Cells[row, column].TextString = value;
        }
        public void MergeCells(CellRange range)
        {
            this.merged.Add(range);
        }
    }
}
