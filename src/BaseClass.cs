/*
 * Binds shared static state to the active drawing. TUC takes the editor and database of
 * MdiActiveDocument, keeps model space open for write as the place where tables are appended, and
 * records the ObjectId of the 消防 layer. The fields hold meaningful values only after TUC has
 * returned true. When the layer is missing, ed, db and megData have already been replaced, but
 * layerId keeps its earlier value.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
namespace ReportCAD
{
    public class BaseClass
    {
        public static Editor ed;
        public static Database db;
        /// <summary>
        /// 模型空间，表格追加到这里
        /// </summary>
        public static BlockTableRecord megData;
        /// <summary>
        /// 消防图层
        /// </summary>
        public static ObjectId layerId;
        /// <summary>
        /// 图层：绑定当前图纸，查找消防图层。没有消防图层时返回 false。
        /// </summary>
        public static bool TUC()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            ed = doc.Editor;
            db = doc.Database;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);
                megData = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                LayerTable lt = (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForRead);
                if (!lt.Has("消防"))
                {
                    return false;
                }
                layerId = lt["消防"];
                trans.Commit();
            }
            return true;
        }
    }
}
