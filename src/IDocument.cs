/*
 * Joins the action, cached data and designer integration interfaces into one document type, and
 * adds view registration, active view selection, main form access and GUI visibility.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PSoC_Programmer;
using ProgrammerLibrary;
using JTAG_BUS_CONTROL;

namespace PSoC_Programmer
{
    [ComVisible(false)]
    public interface IDocument : IActions, IDocumentData, ICyDesignerIntegration
    {
        void AddView(IView view);

        void SetActiveView(enumViews whatView);
        enumViews GetActiveViewName();
        IView GetActiveView();

        void SetMainForm(FormMain frmMain);
        FormMain GetMainForm();

        void ShowGUI(bool state);

        bool IsDocActive();
    }
}
