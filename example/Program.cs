// Does AutoCAD's part for the plug-in: opens a drawing, runs the FRMROW command as if it were
// typed, and prints the drawing once the dialog has closed.
using System;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
namespace Example
{
    public class Program
    {
        /// <summary>
        /// Each argument names a layer of the new drawing, beside layer 0.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // Add makes the new drawing the active document, and BaseClass.TUC binds to
            // MdiActiveDocument, so this has to happen before the command runs.
            Database db = Application.DocumentManager.Add("acad.dwt").Database;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForWrite);
                // Layer names are compared ignoring case, so a repeated name throws at Add. Unless
                // one argument is 消防, the command finds no fire layer and draws nothing.
                foreach (string name in args)
                {
                    LayerTableRecord ltr = new LayerTableRecord();
                    ltr.Name = name;
                    lt.Add(ltr);
                }
                trans.Commit();
            }
            // Scans every public method of every type in ReportCAD for a CommandMethod attribute
            // whose global name is FRMROW; First throws if no method has it.
            MethodInfo command = Assembly.Load("ReportCAD").GetTypes().SelectMany(t => t.GetMethods())
                .First(m => m.GetCustomAttributes(typeof(CommandMethodAttribute), false)
                    .Any(a => ((CommandMethodAttribute)a).GlobalName == "FRMROW"));
            command.Invoke(command.IsStatic ? null : Activator.CreateInstance(command.DeclaringType), null);
            // The command only shows its dialog modeless and returns, so this runs a message loop
            // on that dialog until it closes; OpenForms[0] throws when no form is open.
            System.Windows.Forms.Application.Run(System.Windows.Forms.Application.OpenForms[0]);
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);
                // Every entity in model space is cast to Table, so any other kind of entity throws
                // here.
                foreach (ObjectId id in (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead))
                {
                    Table table = (Table)trans.GetObject(id, OpenMode.ForRead);
                    Console.WriteLine("Table on layer " + table.Layer + " at " + table.Position + ", " + table.NumRows + " rows x " + table.NumColumns + " columns, "
                        + table.Width + " x " + table.Height);
                    for (int i = 0; i < table.NumRows; i++)
                    {
                        Console.WriteLine("  " + string.Join(" | ", Enumerable.Range(0, table.NumColumns).Select(j => table.Cells[i, j].TextString)));
                    }
                }
            }
        }
    }
}
