/*
 * Declares the contract every view implements on top of IActions. It covers the
 * Initialize/Finalize lifecycle, binding to an IDocument, hosting inside a Form, size limits and
 * status-bar repainting. The enumViews values identify which view is in use.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;


namespace PSoC_Programmer
{
    [ComVisible(false)]
    public enum enumViews { CLASSIC = 0, MODERN, SIMPLE, NONE };

    /// <summary>
    /// Defines what a generic view interface should have...
    /// </summary>
    [ComVisible(false)]
    public interface IView : IActions
    {
        int Initialize();
        int Finalize();
        void SetDoc(IDocument doc);
        bool IsViewActive();
        enumViews GetViewName();
        void ConnectViewToForm(Form container);
        Form GetNativeForm();
        bool IsSizeable();
        Size GetMinSize();
        void RepaintStatusBar();

    }
}
