/*
 * Defines a Revit external command that reads the active application and document, then returns
 * success without changing anything; Ts shows text in a Windows Forms message box.
 */
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace REStartup
{
    [TransactionAttribute(TransactionMode.Manual), RegenerationAttribute(RegenerationOption.Manual)]
    public class Test : IExternalCommand
    {
        /// <inheritdoc />
        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            UIApplication uiapp = commandData.Application;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            // Throws when no document is open, since ActiveUIDocument is then null.
            Document doc = uidoc.Document;

            return Result.Succeeded;
        }

       


        private static void Ts(object obj)
        {
            System.Windows.Forms.MessageBox.Show(obj.ToString());
        }
    }
}
