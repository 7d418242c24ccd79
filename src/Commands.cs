/*
 * Registers FRMROW, which opens a new FrmRow dialog modeless and returns at once.
 */
using Autodesk.AutoCAD.Runtime;
namespace ReportCAD
{
    public class Commands
    {
        /// <summary>
        /// 一行多表
        /// </summary>
        [CommandMethod("FRMROW")]
        public void ShowFrmRow()
        {
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(new FrmRow());
        }
    }
}
